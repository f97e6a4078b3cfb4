/*
 * Computes Spine 2D bone transforms as a 2x2 matrix (a, b in the first row, c, d in the second)
 * plus a translation x, y. The constructors build a bone's local matrix. CalculateSetupWorld
 * recurses up the parent chain and combines each level with GetInheritedInternal according to the
 * bone's transform mode. TransformMatrix combines a known world matrix with a local one.
 */
using System;

namespace Spine
{
	/// <summary>
	/// Internal structure that encapsulates Bone matrix information, along with position.
	/// </summary>
	public struct BoneMatrix
	{
		/// <summary>
		/// The transformation matrix.
		/// </summary>
		public float a, b, c, d;
		/// <summary>
		/// The X and Y components used in transform matrix multiplication.
		/// </summary>
		public float x, y;

		/// <summary>
		/// The columns are the x axis at rotation + shearX scaled by scaleX and the y axis at
		/// rotation + 90 + shearY scaled by scaleY. With rotation 0, no shear and scale 1 this
		/// gives the identity, a=1, b=0, c=0, d=1. Rotation 90 gives a=0, b=-1, c=1, d=0.
		/// </summary>
		public BoneMatrix(BoneData boneData)
		{
			x = boneData.x;
			y = boneData.y;

			float rotationY = boneData.rotation + 90 + boneData.shearY;
			float la = MathUtils.CosDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
			float lb = MathUtils.CosDeg(rotationY) * boneData.scaleY;
			float lc = MathUtils.SinDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
			float ld = MathUtils.SinDeg(rotationY) * boneData.scaleY;

			a = la;
			c = lc;
			b = lb;
			d = ld;
		}

		/// <summary>
		/// Same local matrix, taken from a Bone's current values instead of setup data.
		/// </summary>
		public BoneMatrix(Bone bone)
		{
			x = bone.x;
			y = bone.y;

			float rotationY = bone.rotation + 90 + bone.shearY;
			float la = MathUtils.CosDeg(bone.rotation + bone.shearX) * bone.scaleX;
			float lb = MathUtils.CosDeg(rotationY) * bone.scaleY;
			float lc = MathUtils.SinDeg(bone.rotation + bone.shearX) * bone.scaleX;
			float ld = MathUtils.SinDeg(rotationY) * bone.scaleY;

			a = la;
			c = lc;
			b = lb;
			d = ld;
		}

		/// <summary>
		/// A null bone yields the all-zero default. The parent's world matrix is rebuilt on every
		/// call, so the cost grows with chain depth.
		/// </summary>
		public static BoneMatrix CalculateSetupWorld(BoneData boneData)
		{
			if (boneData == null)
				return default(BoneMatrix);
			
			if (boneData.parent == null)
				return GetInheritedInternal(boneData, default(BoneMatrix));

			BoneMatrix boneMatrix = CalculateSetupWorld(boneData.parent);
			return GetInheritedInternal(boneData, boneMatrix);
		}

		/// <summary>
		/// The translation always passes through the full parent matrix; the mode changes only how
		/// the axes are inherited. A root ignores parentMatrix, and a mode not handled below leaves
		/// a, b, c and d at zero.
		/// </summary>
		private static BoneMatrix GetInheritedInternal(BoneData boneData, BoneMatrix parentMatrix)
		{
			if (boneData.parent == null) // Root bone.
			{
				return new BoneMatrix(boneData);
			}
			float pa = parentMatrix.a, pb = parentMatrix.b, pc = parentMatrix.c, pd = parentMatrix.d;
			BoneMatrix result = default(BoneMatrix);
			result.x = pa * boneData.x + pb * boneData.y + parentMatrix.x;
			result.y = pc * boneData.x + pd * boneData.y + parentMatrix.y;
			switch (boneData.transformMode)
			{
				case TransformMode.Normal:
					{
						float rotationY = boneData.rotation + 90 + boneData.shearY;
						float la = MathUtils.CosDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
						float lb = MathUtils.CosDeg(rotationY) * boneData.scaleY;
						float lc = MathUtils.SinDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
						float ld = MathUtils.SinDeg(rotationY) * boneData.scaleY;
						result.a = pa * la + pb * lc;
						result.b = pa * lb + pb * ld;
						result.c = pc * la + pd * lc;
						result.d = pc * lb + pd * ld;
						return result;
					}
				case TransformMode.NoRotationOrReflection:
					{
						// s is the squared length of the parent's x axis. When it is not near
						// zero, the y axis is rebuilt perpendicular to it with length |det|
						// divided by the x axis length, and the minus signs below turn it
						// counterclockwise, so a mirrored parent is not inherited. Subtracting
						// prx, the parent's x-axis angle, offsets the parent's rotation.
						float s = pa * pa + pc * pc;
						float prx;
						if (s > 0.0001f)
						{
							s = Math.Abs(pa * pd - pb * pc) / s;
							pb = pc * s;
							pd = pa * s;
							prx = MathUtils.Atan2(pc, pa) * MathUtils.radDeg;
						}
						else
						{
							pa = 0;
							pc = 0;
							prx = 90 - MathUtils.Atan2(pd, pb) * MathUtils.radDeg;
						}
						float rx = boneData.rotation + boneData.shearX - prx;
						float ry = boneData.rotation + boneData.shearY - prx + 90;
						float la = MathUtils.CosDeg(rx) * boneData.scaleX;
						float lb = MathUtils.CosDeg(ry) * boneData.scaleY;
						float lc = MathUtils.SinDeg(rx) * boneData.scaleX;
						float ld = MathUtils.SinDeg(ry) * boneData.scaleY;
						result.a = pa * la - pb * lc;
						result.b = pa * lb - pb * ld;
						result.c = pc * la + pd * lc;
						result.d = pc * lb + pd * ld;
						return result;
					}
				case TransformMode.NoScale:
				case TransformMode.NoScaleOrReflection:
					{
						// The bone's direction goes through the parent, is normalized, and gets a
						// perpendicular y axis, which drops the parent's scale. For a parent
						// scaled by 2 and rotation 0: za=2, zc=0 normalize to 1 and 0, so zb is
						// about 0 and zd=1. NoScale flips the y axis for a negative parent
						// determinant; NoScaleOrReflection never does.
						float cos = MathUtils.CosDeg(boneData.rotation), sin = MathUtils.SinDeg(boneData.rotation);
						float za = pa * cos + pb * sin;
						float zc = pc * cos + pd * sin;
						float s = (float)System.Math.Sqrt(za * za + zc * zc);
						if (s > 0.00001f)
							s = 1 / s;
						za *= s;
						zc *= s;
						s = (float)System.Math.Sqrt(za * za + zc * zc);
						float r = MathUtils.PI / 2 + MathUtils.Atan2(zc, za);
						float zb = MathUtils.Cos(r) * s;
						float zd = MathUtils.Sin(r) * s;
						float la = MathUtils.CosDeg(boneData.shearX) * boneData.scaleX;
						float lb = MathUtils.CosDeg(90 + boneData.shearY) * boneData.scaleY;
						float lc = MathUtils.SinDeg(boneData.shearX) * boneData.scaleX;
						float ld = MathUtils.SinDeg(90 + boneData.shearY) * boneData.scaleY;
						if (boneData.transformMode != TransformMode.NoScaleOrReflection ? pa * pd - pb * pc < 0 : false)
						{
							zb = -zb;
							zd = -zd;
						}
						result.a = za * la + zb * lc;
						result.b = za * lb + zb * ld;
						result.c = zc * la + zd * lc;
						result.d = zc * lb + zd * ld;
						return result;
					}
				// Only the position depends on the parent; the axes are the bone's local ones.
				case TransformMode.OnlyTranslation:
					{
						float rotationY = boneData.rotation + 90 + boneData.shearY;
						result.a = MathUtils.CosDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
						result.b = MathUtils.CosDeg(rotationY) * boneData.scaleY;
						result.c = MathUtils.SinDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
						result.d = MathUtils.SinDeg(rotationY) * boneData.scaleY;
						return result;
					}
			}
			return result;
		}

		/// <summary>
		/// Takes a local-space <see cref="Spine.BoneMatrix"/> and transforms it into a world-space instance based on the current values of this instance.
		/// Basically equivalent to multiplying matrix "cross" localMatrix, where 'cross' is the matrix cross product.
		/// </summary>
		public BoneMatrix TransformMatrix(BoneMatrix local)
		{
			Spine.BoneMatrix result = new Spine.BoneMatrix();
			result.a = this.a * local.a + this.b * local.c;
			result.b = this.a * local.b + this.b * local.d;
			result.c = this.c * local.a + this.d * local.c;
			result.d = this.c * local.b + this.d * local.d;
			// With an identity matrix at (10, 0) and local x=1, y=0, the result x is 11.
			result.x = this.a * local.x + this.b * local.y + this.x;
			result.y = this.c * local.x + this.d * local.y + this.y;
			return result;
		}
	}
}
