/*
 * Shows the bottom banner once on Start; Settinginterstitial shows an interstitial through the
 * SochoSdk singleton whenever it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class BannerLoad : MonoBehaviour
{
    void Start()
    {
        SochoSdk.Instance.ShowBannerBottom();
    }
    public void Settinginterstitial()
    {
        SochoSdk.Instance.ShowInterstitial();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
