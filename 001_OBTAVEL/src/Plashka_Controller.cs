/*
 * Holds a singleton that survives scene loads and shows or hides an Image. Get_Size_Banner logs
 * camera, display and banner sizes, then resizes the Image from screen DPI. The nested
 * DisplayMetricsAndroid exposes static pixel sizes whose setters are protected.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Plashka_Controller : MonoBehaviour
{
	public static Plashka_Controller Instance { get; private set; }

	public void Awake()
	{
		Instance = this;
	}

	[SerializeField]
	private Image Plashka;

	private void Start()
	{
		// The Image starts hidden until Show_Plashka(true) is called.
		Plashka.GetComponent<Image>().enabled = false;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public void Show_Plashka(bool stat)
	{
		if (stat)
		{
			Plashka.GetComponent<Image>().enabled = true;
		}
		else
		{
			Plashka.GetComponent<Image>().enabled = false;
		}
	}

	private void Update()
	{
		Debug.Log(Screen.dpi);
	}

	public void Get_Size_Banner()
	{
		Vector2 bannerSizeInPX = ManagerGoogle.GetBannerSizeInPX();
		float cameraWidth = Camera.main.pixelWidth;
		float cameraHeight = Camera.main.pixelHeight;
		float displayWidth = Plashka_Controller.DisplayMetricsAndroid.WidthPixels;
		float displayHeight = Plashka_Controller.DisplayMetricsAndroid.HeightPixels;
		Debug.Log("Size Wight  = " + cameraWidth.ToString());
		Debug.Log("Size Height  = " + cameraHeight.ToString());
		Debug.Log("Size WightN  = " + displayWidth.ToString());
		Debug.Log("Size HeightN  = " + displayHeight.ToString());
		Debug.Log("Size plashka   111  = " + Plashka.transform.localScale);
		Debug.Log("Size plashka   222  = " + Plashka.GetComponent<RectTransform>().localScale);
		Debug.Log("Size banner  = " + bannerSizeInPX.ToString());
		Debug.Log("works");
		// The base 320 by 50 size is scaled by dpi / 100 / 1.4. At 280 dpi the factor is 2.8 / 1.4
		// = 2, which gives 640 by 100. At 140 dpi the factor is 1, which gives 320 by 50.
		Plashka.GetComponent<RectTransform>().sizeDelta = new Vector2(320f, 50f) * (Screen.dpi / 100f) / 1.4f;
		Debug.Log(Plashka.GetComponent<RectTransform>().rect.height + " " + Plashka.GetComponent<RectTransform>().rect.width);
	}

	public class DisplayMetricsAndroid
	{
		public static int HeightPixels { get; protected set; }

		public static int WidthPixels { get; protected set; }

		static DisplayMetricsAndroid()
		{
		}
	}
}
