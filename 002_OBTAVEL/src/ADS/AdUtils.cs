/*
 * Sizes banner ads in screen pixels, places them on screen, and can draw the result as a
 * translucent debug button. A size comes from the banner_aspects entry nearest the screen's aspect
 * ratio. The ad's dp size is scaled by that entry's banner scale and by the screen's longer side
 * over the entry's longer side. GetBannerTopLeftCorner then places that size in GUI coordinates
 * with the origin at the top left, and GetBannerRect joins the two steps.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBTAVEL.ADS
{
	public enum AdPosition
	{
		Top_Centered,
		Top_Left,
		Top_Right,
		Bottom_Centered,
		Bottom_Left,
		Bottom_Right,
		Middle_Centered,
		Middle_Left,
		Middle_Right,
		Undefined,
		BottomVerticalRight,

		// The same positions under the other names the files use.
		Top = Top_Centered, TOP = Top_Centered, TopCenter = Top_Centered, TOP_CENTERED = Top_Centered,
		TopLeft = Top_Left, TOP_LEFT = Top_Left,
		TopRight = Top_Right, TOP_RIGHT = Top_Right,
		Bottom = Bottom_Centered, BOTTOM = Bottom_Centered, BottomCenter = Bottom_Centered, BOTTOM_CENTERED = Bottom_Centered,
		BottomLeft = Bottom_Left, BOTTOM_LEFT = Bottom_Left, BottomHorizontal = Bottom_Left,
		BottomRight = Bottom_Right, BOTTOM_RIGHT = Bottom_Right, BottomHorizontalRight = Bottom_Right,
		MidCenter = Middle_Centered,
		MidLeft = Middle_Left, Left = Middle_Left,
		MidRight = Middle_Right, Right = Middle_Right,
		/// <summary>
		/// No position: nothing loaded yet (NONE), not a banner (NA), any (ANY), leave the current
		/// one (Keep, AUTO).
		/// </summary>
		NONE = Undefined, NA = Undefined, ANY = Undefined, Keep = Undefined, AUTO = Undefined
	};

	public static class AdUtils
	{
		/// <summary>
		/// Returns the top-left corner for a banner of the given pixel size, with y growing
		/// downward. For example, a 640x100 banner at Bottom_Centered on a 1280x720 screen gets
		/// (320, 620). Undefined, BottomVerticalRight and their aliases match no case, so they get
		/// (0, 0).
		/// </summary>
		public static Vector2 GetBannerTopLeftCorner(this AdPosition ad_position, Vector2 ad_size_px)
		{
			Vector2 banner_cornerUI = Vector2.zero;

			switch (ad_position)
			{
				case AdPosition.Bottom_Centered:
					{
						banner_cornerUI.y = Screen.height - ad_size_px.y;
						banner_cornerUI.x = (Screen.width * 0.5f) - (ad_size_px.x * 0.5f);
						break;
					}
				case AdPosition.Top_Centered:
					{
						banner_cornerUI.y = 0;
						banner_cornerUI.x = (Screen.width * 0.5f) - (ad_size_px.x * 0.5f);
						break;
					}
				case AdPosition.Bottom_Left:
					{
						banner_cornerUI.y = Screen.height - ad_size_px.y;
						banner_cornerUI.x = 0;
						break;
					}
				case AdPosition.Bottom_Right:
					{
						banner_cornerUI.y = Screen.height - ad_size_px.y;
						banner_cornerUI.x = Screen.width - ad_size_px.x;
						break;
					}
				case AdPosition.Top_Left:
					{
						banner_cornerUI.y = 0;
						banner_cornerUI.x = 0;
						break;
					}
				case AdPosition.Top_Right:
					{
						banner_cornerUI.y = 0;
						banner_cornerUI.x = Screen.width - ad_size_px.x;
						break;
					}
				case AdPosition.Middle_Centered:
					{
						banner_cornerUI.y = (Screen.height * 0.5f) - (ad_size_px.y * 0.5f);
						banner_cornerUI.x = (Screen.width * 0.5f) - (ad_size_px.x * 0.5f);
						break;
					}
				case AdPosition.Middle_Left:
					{
						banner_cornerUI.y = (Screen.height * 0.5f) - (ad_size_px.y * 0.5f);
						banner_cornerUI.x = 0;
						break;
					}
				case AdPosition.Middle_Right:
					{
						banner_cornerUI.y = (Screen.height * 0.5f) - (ad_size_px.y * 0.5f);
						banner_cornerUI.x = Screen.width - ad_size_px.x;
						break;
					}
			}
			return banner_cornerUI;
		}

		/// <summary>
		/// A reference layout. banner_scale is the reference banner's width divided by 320, the
		/// width of the standard dp banner.
		/// </summary>
		class BannerProp
		{
			public float aspect;
			public Vector2 resolution;
			public float banner_scale;

			public BannerProp(Vector2 banner_size, Vector2 resolution)
			{
				this.aspect = resolution.x / resolution.y;
				this.resolution = resolution;
				this.banner_scale = banner_size.x / 320f;
			}

			/// <summary>
			/// Divides the screen's longer side by the reference's longer side, so orientation does
			/// not matter. For example, 1280x720 against 1920x1080 gives about 0.667.
			/// </summary>
			public float GetScreenScale(float width, float height)
			{
				return Mathf.Max(width, height) / 
						Mathf.Max(resolution.x, resolution.y);
			}

			public Vector2 GetAdSizeOnScreen(AdSize ad_size, float screen_width, float screen_height)
			{
				float screen_scale = GetScreenScale(screen_width, screen_height);
				float scale = banner_scale * screen_scale;
				// The overloaded == makes any 1x1 AdSize count as smart and also handles null. A
				// smart or null size spans the current Screen.width, not screen_width, and is 40
				// scaled units tall.
				if (ad_size == AdSize.Smart_banner || ad_size == null)
				{
					return new Vector2(Screen.width, 40 * scale);
				}
				else
				{
					return (ad_size.ToVector2() * scale);
				}
			}
		}

		/// <summary>
		/// The list must stay sorted by ascending aspect, because GetBannerProp stops at the first
		/// entry not below the target. The aspects are about 1.333, 1.667, 1.778, 2.0 and 2.056.
		/// </summary>
		static readonly List<BannerProp> banner_aspects = new List<BannerProp>()
		{
			//tablet
			new BannerProp(new Vector2(640f, 100f), new Vector2(2048f, 1536f)),
			//800x480
			new BannerProp(new Vector2(480f, 75f), new Vector2(800f, 480f)), 
			//xperia
			new BannerProp(new Vector2(960f, 150f) * 1.1f, new Vector2(1920f, 1080f)),
			//Standart size
			new BannerProp(new Vector2(640f, 100f), new Vector2(1280f, 640f)),
			//1110x540
			new BannerProp(new Vector2(480f, 75f) * 1.1f, new Vector2(1110f, 540f)),
		};

		/// <summary>
		/// Steps back one entry when the previous one is strictly closer, so ties go to the larger
		/// entry. For example, aspect 1.4 stops at 1.667 and then takes index 0. An aspect above
		/// every entry ends on the last one. The method returns null only for an empty list.
		/// </summary>
		private static BannerProp GetBannerProp(float aspect)
		{
			int nearestAspct = -1;
			for (int i = 0; i < banner_aspects.Count; i++)
			{
				nearestAspct = i;
				if (aspect <= banner_aspects[nearestAspct].aspect)
				{
					if ((nearestAspct > 0) && 
						(aspect - banner_aspects[nearestAspct - 1].aspect) < (banner_aspects[nearestAspct].aspect - aspect))
						nearestAspct -= 1;
					break;
				}
			}
			if (nearestAspct < 0) return null;

			return banner_aspects[nearestAspct];
		}

		public static Vector2 GetAdSizeForScreen(this AdSize ad_size, float screen_width, float screen_height)
		{
			// Divides the longer side by the shorter side, so the ratio is at least 1. For
			// example, 320x50 on 1280x720 picks the 1920x1080 entry with scale about 3.3 × 0.667,
			// giving about 704x110.
			BannerProp banner = GetBannerProp(Mathf.Max(screen_width, screen_height) / Mathf.Min(screen_width, screen_height));
			if (banner != null) return banner.GetAdSizeOnScreen(ad_size, screen_width, screen_height);
		
			return Vector2.zero;
		}

		public static Vector2 GetAdSizeForCurrentScreen(this AdSize ad_size)
		{
			return GetAdSizeForScreen(ad_size, Screen.width, Screen.height);
		}

		public static void DrawBannerRectGUI(AdSize banner_size, AdPosition banner_pos, 
			float aspect = 0f,
			Color color = default(Color),
			string label = "")
		{
			if (banner_size == null) banner_size = AdSize.Standard_banner_320x50;

			GUI.Button(GetBannerRect(banner_size, banner_pos, aspect, color), 
				label +
				banner_size.ToString() + "\nDebug content overlap at\n800x480 and 2960x1440 resolutions");
		}

		public static Rect GetBannerRect(AdSize banner_size, AdPosition banner_pos, 
			int width, int height)
		{
			// The size follows the given width and height, but the corner is still placed against
			// the current Screen.
			Vector2 size = GetAdSizeForScreen(banner_size, width, height);
			Vector2 corner = banner_pos.GetBannerTopLeftCorner(size);
			return new Rect(corner.x, corner.y, size.x, size.y);
		}

		/// <summary>
		/// Get aspect-dependent rect on screen
		/// </summary>
		public static Rect GetBannerRect(AdSize banner_size, AdPosition banner_pos, float aspect)
		{
			Vector2 banner_sizeUI = Vector2.zero;
			// Zero uses the current screen's aspect. Any other value only chooses the reference
			// entry, while scaling still uses the current Screen size.
			if (aspect == 0f)
			{
				banner_sizeUI = GetAdSizeForCurrentScreen(banner_size);
			}
			else
			{
				BannerProp banner = GetBannerProp(aspect);
				if (banner != null) banner_sizeUI = banner.GetAdSizeOnScreen(banner_size, 
					Screen.width, Screen.height);
			}

			Vector2 banner_cornerUI = banner_pos.GetBannerTopLeftCorner(banner_sizeUI);
			return new Rect(banner_cornerUI.x, banner_cornerUI.y,
				banner_sizeUI.x, banner_sizeUI.y);
		}

		/// <summary>
		/// Get aspect-dependent rect on screen + draw rect
		/// </summary>
		public static Rect GetBannerRect(AdSize banner_size, AdPosition banner_pos, float aspect, Color color)
		{
			// default(Color) is transparent black, so it is treated as white. GUI.color stays set
			// for later GUI drawing after this method returns.
			if (color == default(Color)) color = Color.white;
			color.a = 0.5f;
			GUI.color = color;

			return GetBannerRect(banner_size, banner_pos, aspect);
		}
	}
}
