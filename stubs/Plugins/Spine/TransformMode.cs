// Small working replacement of spine-csharp's TransformMode: how a bone inherits its parent's transform (the runtime's values).
namespace Spine
{
	public enum TransformMode
	{
		Normal = 0,
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6,
	}
}
