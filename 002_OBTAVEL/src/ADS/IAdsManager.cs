namespace OBTAVEL.ADS
{
	/// <summary>
	/// Types of ads
	/// </summary>
	public enum AdType
	{
		Small,    //@oldname BANNER; left for compability
		Interstitial, ///< Interstitial
		Rewarded,
		Native,
		/// <summary>
		/// Kept at 255 apart from the others, outside the range of real ad types.
		/// </summary>
		None = 255
	};

	public interface IAdsManager
	{
		/**
		 * @param ads_enabled - enable ads
		 */
		void InitAds(bool ads_enabled);
		/**
		* Show banner
		* @param type - types of ads 
		* @return true on banner show
		*/
		bool ShowAd(AdType type);

		/**
		* Hide banner (non-rewarded)
		* @return true on close
		*/
		bool HideAd(AdType type);
		/**
		* Check if ads by type is loaded
		 * @param type - kind of ad type
		*/
		bool IsAdLoaded(AdType type);

		/**
		* This method need to call if you know user consent 
		*/
		void SetConsent(bool consent);

		/// <summary>
		/// Fills both out values with the details of the last ad of this type.
		/// </summary>
		void GetLastInfo(AdType type, out string label, out string mediation);
		/// <summary>
		/// May hold more than one status per type, one for each ad instance.
		/// </summary>
		IAdStatus[] GetStatus(AdType type);
	}

	public interface IAdStatus
	{
		string GetIdentifier();
		string GetMediationName();

		/**
		* Get description status as string.
		*/
		string GetError();
		bool IsReady();
		Core.AdStatus status { get; }
		/// <summary>
		/// Toggles ignore mode for this instance; compare with the Ignored status.
		/// </summary>
		void ToggleIgnoreMode();
	}
}
