// Stand-in for DOTween's RotateMode: Fast turns each Euler angle the short way (at most 180 degrees).
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast
    }
}
