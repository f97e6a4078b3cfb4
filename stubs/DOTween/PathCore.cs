// Small working replacement of DOTween: the path namespace ECamera.cs imports (it uses nothing from it).
namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
    }
}
