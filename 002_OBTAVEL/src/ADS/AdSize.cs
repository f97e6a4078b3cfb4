using System;
using UnityEngine;

namespace OBTAVEL.ADS
{
	/// <summary>
	/// Immutable width/height pair in density-independent pixels; equality compares the two values,
	/// not the reference, so two instances with the same size are equal.
	/// </summary>
	public class AdSize
	{
		/** Smart banner - size adapt to the device */
		public static readonly AdSize Smart_banner = new AdSize(1, 1);
		/** Mobile Marketing Association (MMA) banner ad size (320x50 density-independent pixels). */
		public static readonly AdSize Standard_banner_320x50 = new AdSize(320, 50);
		/** Large Mobile Marketing Association (MMA) banner ad size (320x100 density-independent pixels). */
		public static readonly AdSize Large_banner_320x100 = new AdSize(320, 100);
		/** Interactive Advertising Bureau (IAB) medium rectangle ad size (300x250 density-independent pixels). */
		public static readonly AdSize IAB_medium_rectangle_300x250 = new AdSize(300, 250);
		/**  Interactive Advertising Bureau (IAB) full-size banner ad size (468x60 density-independent pixels).*/
		public static readonly AdSize IAB_fullsize_banner_468x60 = new AdSize(468, 60);
		/** Interactive Advertising Bureau (IAB) leaderboard ad size (728x90 density-independent pixels). */
		public static readonly AdSize IAB_leaderboard_728x90 = new AdSize(728, 90);
		/** Interactive Advertising Bureau (IAB) full-size banner ad size (160x600 density-independent pixels). */
		public static readonly AdSize IAB_SkyScraper_160x600 = new AdSize(160, 600);
		/** Native box like regular banner but allow load native assets http://www.appodeal.com/code#Native */
		public static readonly AdSize Native_banner_minimal_320x80 = new AdSize(320, 80);

		public readonly int w;
		public readonly int h;

		public AdSize(int w, int h)
		{
			this.w = w;
			this.h = h;
		}

		public static bool operator ==(AdSize s1, AdSize s2)
		{
			// Reference check first also makes two nulls equal without touching a field.
			if (System.Object.ReferenceEquals(s1, s2))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object)s1 == null) || ((object)s2 == null))
			{
				return false;
			}

			return s1.w == s2.w && s1.h == s2.h;
		}

		public static bool operator !=(AdSize s1, AdSize s2)
		{
			return !(s1 == s2);
		}

		/// <summary>
		/// Convert size from <b>dps</b> to pixels with <b>Unity.Screen.dpi</b>: <seealso cref="https://en.wikipedia.org/wiki/Dots_per_inch"/> 
		/// YOU SHOULD USE AdUtils.GetAdSizeForCurrentScreen or AdUtils.GetAdSizeForScreen
		/// </summary>
		public Vector2 ConvertToPixels()
		{
			Vector2 size = new Vector2(w, h);

			float deviceDPI = Screen.dpi;
			// 160 dpi is the dp baseline, so at 320 dpi a 320x50 banner becomes 640x100 pixels.
			// Screen.dpi can report 0, which makes the result zero.
			float sDpFactor = deviceDPI / 160;
			return size * sDpFactor;
		}

		/// <summary>
		/// Convert size from <b>dps</b> to pixels with <b>Unity.Screen.dpi</b>: <seealso cref="https://en.wikipedia.org/wiki/Dots_per_inch"/>
		/// YOU SHOULD USE AdUtils.GetAdSizeForCurrentScreen or AdUtils.GetAdSizeForScreen
		/// </summary>
		public static Vector2 ConvertToPixels(AdSize size)
		{
			if (size == null) return Vector2.zero;
			return size.ConvertToPixels();
		}

		public Vector2 ToVector2()
		{
			return new Vector2(this.w, this.h);
		}

		/// <summary>
		/// No null check here, unlike the static ConvertToPixels; a null size throws.
		/// </summary>
		public static explicit operator Vector2(AdSize size)
		{
			return new Vector2(size.w, size.h);
		}

		public override string ToString()
		{
			return "(" + this.w + " : " + this.h + ")";
		}

		/// <summary>
		/// Matches operator == so the type behaves the same in collections and comparisons.
		/// </summary>
		public override bool Equals(object obj)
		{
			AdSize objSize = obj as AdSize;
			if (objSize != null)
			{
				return this.w == objSize.w && this.h == objSize.h;
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			int hashCode = -1930607363;
			// Multiplying by large primes is meant to overflow; unchecked keeps it from throwing
			// inside a checked build.
			unchecked // Overflow is fine, just wrap
			{
				hashCode = hashCode * -1521134295 + this.w.GetHashCode();
				hashCode = hashCode * -1521134295 + this.h.GetHashCode();
			}
			return hashCode;
		}
	}
}
