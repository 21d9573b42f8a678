// Stand-in for DOTween's Ease: the eases the game uses, and Linear (the default here).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutBack
    }
}
