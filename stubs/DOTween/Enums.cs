// Small working replacement of DOTween: the enums and the callback delegate the game uses.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    // OutQuad is DOTween's default ease; the others are the ones the game sets.
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InCubic,
        OutCubic,
        OutBack,
        OutElastic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
