// Stand-in for DOTween's LoopType: how a tween starts its next loop.
namespace DG.Tweening
{
    public enum LoopType
    {
        /// <summary>From the start value again.</summary>
        Restart,

        /// <summary>Back and forth.</summary>
        Yoyo,

        /// <summary>On from where the last loop ended, by the same change.</summary>
        Incremental
    }
}
