namespace OBTAVEL.ADS.Core.Mediation.Agents {

    /// <summary>
    /// One ad of one type inside a provider. LoadAd answers null when the request is accepted.
    /// </summary>
    public interface IAdAgent {
        void ShowAd();
        void HideAd();
        void DisposeAd();
        string LoadAd(bool position_changed, bool size_changed);
        bool IsAdReady();
    }
}
