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
		None = 255,

		// The same types under the other names the files use.
		Banner = Small, BANNER = Small, banner = Small,
		interstitial = Interstitial, INTERSTITIAL = Interstitial,
		Reward = Rewarded, REWARDED = Rewarded, rewarded = Rewarded,
		native = Native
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
		/// The details of the last ad of this type: "identifier(mediation)" while it shows, else the
		/// stored record.
		/// </summary>
		string GetLastInfo(AdType type);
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
