namespace OBTAVEL.ADS.Core
{
    /// <summary>
    /// One ad network as the managers see it. Requests answer null when accepted, else an error
    /// text.
    /// </summary>
    public interface IAdProvider
    {
        void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families);
        void SetLocation(string location);
        void SetConsent(bool consent);
        void SetNativeDebug(bool debug);
        string RequestAd(AdType type, bool position_changed, bool size_changed);
        bool IsAdReady(AdType type);
        void ShowAd(AdType type);
        void HideAd(AdType type);
        void DisposeAd(AdType type);
        string GetMediationName(AdType type);
    }

    /// <summary>
    /// Hears the end of a provider's Init; the factory binds the per-type listeners afterwards.
    /// </summary>
    public interface IAdProviderListener : ILogReceiver
    {
        void OnInitialized(bool success, IAdAgentFactory factory, string message);
    }

    /// <summary>
    /// Each call answers false when the provider has no ad of that type.
    /// </summary>
    public interface IAdAgentFactory
    {
        bool TrySetBannerListener(IBannerListener listener);
        bool TrySetInterListener(IInterstitialListener listener);
        bool TrySetRewardedListener(IRewardedListener listener);
    }

    /// <summary>
    /// Callbacks of one ad; SDKs may call them from their own threads. A delay below zero leaves the
    /// retry time to the manager.
    /// </summary>
    public interface IBannerListener : ILogReceiver
    {
        void OnClick();
        void OnLoaded();
        void OnFailedToLoad(string message, float delay = -1f);
        AdPosition GetPosition();
        AdSize GetSize();
    }

    public interface IInterstitialListener : IBannerListener
    {
        void OnShown();
        void OnClosed();
    }

    public interface IRewardedListener : IInterstitialListener
    {
        void OnCompleted();
    }
}
