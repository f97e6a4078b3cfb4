// Small working replacement of spine-csharp's BoneData: a bone's setup pose, the fields Spine.BoneMatrix reads (public here, as BoneMatrix is in another assembly).
namespace Spine
{
	public class BoneData
	{
		public BoneData parent;
		public float x, y, rotation, scaleX = 1, scaleY = 1, shearX, shearY;
		public TransformMode transformMode = TransformMode.Normal;
	}
}
