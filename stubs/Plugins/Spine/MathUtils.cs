// Small working replacement of spine-csharp's MathUtils: the trigonometry Spine.BoneMatrix uses, computed exactly.
using System;

namespace Spine
{
	public static class MathUtils
	{
		public const float PI = 3.1415927f;
		public const float radDeg = 180f / PI;
		const float degRad = PI / 180f;

		public static float Sin(float radians) { return (float)Math.Sin(radians); }
		public static float Cos(float radians) { return (float)Math.Cos(radians); }
		public static float SinDeg(float degrees) { return (float)Math.Sin(degrees * degRad); }
		public static float CosDeg(float degrees) { return (float)Math.Cos(degrees * degRad); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}
}
