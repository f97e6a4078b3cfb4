// Plain stand-in of the Audience Network banner AdView: a load answers on the next frame; Show places it on or off screen.
using System;
using UnityEngine;
using UnityHost;

namespace AudienceNetwork
{
    public class AdView
    {
        private bool loaded, disposed, onScreen;

        public Action AdViewDidLoad { get; set; }
        public Action<string> AdViewDidFailWithError { get; set; }
        public Action AdViewDidClick { get; set; }

        public AdView(string placementId, AdSize size) { }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            AdSdkSwitches.AnswerLoad(Fan.Sdk, () => { if (!disposed) AdViewDidFailWithError?.Invoke(Fan.NoFill); }, () =>
            {
                if (disposed) return;
                loaded = true;
                AdViewDidLoad?.Invoke();
            });
        }

        public bool IsValid()
        {
            return loaded && !disposed;
        }

        public bool Show(double x, double y)
        {
            return Place(x, y);
        }

        public bool Show(double x, double y, double width, double height)
        {
            return Place(x, y);
        }

        // A negative position puts the view off screen (the way the game hides it).
        private bool Place(double x, double y)
        {
            if (!IsValid()) return false;
            bool wasOnScreen = onScreen;
            onScreen = x >= 0 && y >= 0;
            if (onScreen && !wasOnScreen) AdSdkSwitches.Shown(Fan.Sdk, "banner");
            return true;
        }

        public void Dispose()
        {
            disposed = true;
            loaded = onScreen = false;
        }
    }
}
