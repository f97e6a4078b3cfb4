// Small working replacement of spine-csharp's Bone: a bone's current local pose, the fields Spine.BoneMatrix reads.
namespace Spine
{
	public class Bone
	{
		public float x, y, rotation, scaleX = 1, scaleY = 1, shearX, shearY;
	}
}
