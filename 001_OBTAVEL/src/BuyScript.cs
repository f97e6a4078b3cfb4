/*
 * Shows this purchase button only while the saved FullVersion preference is not 1. A click starts
 * the SKU_ADMOB purchase, and each OnAdsEnabled event received while enabled hides the button.
 */
using OBTAVEL;
using OBTAVEL.IAP;
using UnityEngine;

public class BuyScript : OBTAVEL.ButtonClickHandler
{
    private void Start()
    {
        gameObject.SetActive(PlayerPrefs.GetInt("FullVersion", 0) != 1);
    }

    private void OnEnable()
    {
        ManagerGoogle.OnAdsEnabled += OnAdsEnabled;
    }

    private void OnDisable()
    {
        ManagerGoogle.OnAdsEnabled -= OnAdsEnabled;
    }

    /// <summary>
    /// The bool argument is ignored, so the button hides whatever value arrives.
    /// </summary>
    private void OnAdsEnabled(bool enabled)
    {
        DisableButton();
    }

    private void Action()
    {
        BillingManager.Purchase(Products.SKU_ADMOB);
    }

    private void DisableButton()
    {
        gameObject.SetActive(false);
    }

    protected override void OnButtonClick()
    {
        Action();
    }
}
