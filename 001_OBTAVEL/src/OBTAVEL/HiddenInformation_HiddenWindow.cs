/*
 * Builds a scrollable debug panel from code and keeps its ad section in step with the ad manager.
 * The constructor starts CreateGUI as a coroutine, which lays out app info, action buttons,
 * several toggles, last-ad labels and a header for paging through ad types. Each ad type with
 * statuses gets a MediationView starting at mediationPosition. These views overlap, and only the
 * one for currentAdsType is active, with (AdType)0xff meaning none. UpdateAdStatus every five
 * seconds and OnAdStatusChanged on each ad event refresh or rebuild views, and CloseWindow
 * unsubscribes and switches back to the saved scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core;
using OBTAVEL.Audio;
using OBTAVEL.IAP;
using OBTAVEL.SceneManagement;

namespace OBTAVEL
{
    public partial class HiddenInformation
    {
        public class HiddenWindow : CanvasConstructor
        {
            /// <summary>
            /// One panel per ad type with a row for each status; elements[i] is the text for
            /// status[i], so both arrays share length and order.
            /// </summary>
            private class MediationView
            {
                public readonly AdType type;
                public readonly GameObject container;
                public readonly RectTransform transform;
                public Text[] elements;
                public IAdStatus[] status;

                public MediationView(AdType type, RectTransform parent)
                {
                    this.type = type;
                    // Anchored to the top edge of parent with zero size; CreateView places the
                    // rows inside it.
                    container = AddObject("Ads" + type.ToString(), parent, out transform, new Vector4(0, 1, 1, 1), Rect.zero);
                }
                /// <summary>
                /// Adds one row per status, starting position units below the top, and returns the
                /// position below the last row. Each row is 60 tall with a 4 unit gap. For example,
                /// position 500 with three statuses puts rows at 500, 564 and 628 and returns 692.
                /// </summary>
                public float CreateView(float position, IAdStatus[] status)
                {
                    MediationInfo[] providerSettings = AdsSettings.settings.providers;
                    this.status = status;
                    elements = new Text[status.Length];
                    for (int i = 0; i < status.Length; i++)
                    {
                        // Declared inside the loop, so each click handler captures its own row's
                        // status rather than the last one.
                        IAdStatus tempStatus = status[i];
                        // A null status still gets a row; it shows Pending and can only match
                        // provider settings under the identifier "empty".
                        string tempProvider = tempStatus != null ? tempStatus.GetIdentifier() : "empty";

                        RectTransform mediationTran;
                        GameObject megiationSettingObject = AddObject("NetworkOne", transform, out mediationTran, new Vector4(0, 1, 1, 1), new Rect(0, -position, 0, 60));

                        // Clicking a row toggles ignore mode; the row text only changes on the
                        // next refresh.
                        megiationSettingObject.gameObject.AddComponent<PointerClickHandler>().OnClick((pointer) =>
                        {
                            if (tempStatus != null)
                            {
                                tempStatus.ToggleIgnoreMode();
                            }
                        });
                        megiationSettingObject.AddComponent<RawImage>().color = new Color(0.8f, 1, 1, 1);

                        Text header = AddText(mediationTran, new Vector4(0, 0.5f, 1, 1), new Rect(0, 0, 0, 0), 0.5f, 0.5f);
                        header.text = GetStatusInfo(tempStatus, i);
                        elements[i] = header;

                        Text settings = AddText(mediationTran, new Vector4(0, 0, 1, 0.5f), new Rect(0, 0, 0, 0), 0.5f, 0.5f);
                        settings.resizeTextMinSize = 7;
                        settings.resizeTextMaxSize = 20;
                        // Uses the settings string of the first provider whose identifier matches;
                        // with no match the lower text is never assigned.
                        for (int s = 0; s < providerSettings.Length; s++)
                        {
                            if (providerSettings[s].identifier == tempProvider)
                            {
                                settings.text = providerSettings[s].settings;
                                break;
                            }
                        }
                        position += 64;
                    }
                    return position;
                }
                /// <summary>
                /// Assumes status is no longer than elements, since both come from the same
                /// CreateView call.
                /// </summary>
                public void RefreshStatus(IAdStatus[] status)
                {
                    for (int i = 0; i < status.Length; i++)
                    {
                        elements[i].text = GetStatusInfo(status[i], i);
                    }
                }
                public void ToggleElement(int index)
                {
                    // Indices past the end and null entries are skipped.
                    if (index < status.Length && status[index] != null)
                    {
                        status[index].ToggleIgnoreMode();
                    }
                }
                /// <summary>
                /// Flips ignore mode on each non-null status separately, so a mix of states stays
                /// mixed but inverted.
                /// </summary>
                public void ToggleAll()
                {
                    for (int i = 0; i < status.Length; i++)
                    {
                        if (status[i] != null)
                        {
                            status[i].ToggleIgnoreMode();
                        }
                    }
                }
            }
            /// <summary>
            /// Keyed by ad type; the dictionary's enumeration order drives the &lt; and &gt;
            /// paging.
            /// </summary>
            private Dictionary<AdType, MediationView> mediationViews = new Dictionary<AdType, MediationView>();
            /// <summary>
            /// 0xff is the "nothing selected" value, and it is checked before mediationViews is
            /// indexed by the current type.
            /// </summary>
            private AdType currentAdsType = (AdType)0xff;

            private RectTransform mainContentTran;
            /// <summary>
            /// Vertical offset below the fixed sections where every MediationView starts; CreateGUI
            /// sets it once.
            /// </summary>
            private float mediationPosition;

            public Toggle debugToggle;
            public Toggle bannerDownToggle;
            public Text adsEnabledInfo;
            private Text lastInterstitialInfo;
            private Text lastRewardedInfo;
            public string backToSceneName;
            private Text adsHeaderType;

            public HiddenWindow(string backToSceneName) : base(sceneName, CreateCanvas())
            {
                this.backToSceneName = backToSceneName;
                // The GUI is built over several frames, so fields such as adsHeaderType stay null
                // until the coroutine reaches them.
                CoroutineHandler.Start(CreateGUI());
            }

            private static RectTransform CreateCanvas()
            {
                Canvas canvas = CanvasConstructor.CreateCanvas(sceneName, RenderMode.ScreenSpaceOverlay, out RectTransform transform);
                canvas.sortingOrder = -500;
                return transform;
            }

            private IEnumerator CreateGUI()
            {
                // Running height from the top of the content; each section is placed at
                // -contentHeight and then adds its own height.
                float contentHeight = 5f;
                // Create solid background and add components
                baseObject.AddComponent<Image>().color = new Color(0f, 0.208f, 0.208f, 255f);

                RectTransform mainContentViewRect;
                // The scroll viewport leaves the bottom 17% of the screen free; MoveBannerTopBot
                // moves that gap to the top when the banner moves up.
                mainContentTran = AddRectView(baseTran, 1000f, out mainContentViewRect);
                mainContentViewRect.anchorMin = new Vector2(0f, 0.17f);
                mainContentViewRect.anchorMax = Vector2.one;
                mainContentViewRect.sizeDelta = Vector2.zero;

                Text info_text = AddText(mainContentTran, Vector2.up, Vector2.one, 0);
                info_text.alignment = TextAnchor.UpperCenter;
                info_text.color = Color.white;
                info_text.resizeTextMaxSize = 30;
                info_text.rectTransform.pivot = new Vector2(0.5f, 1f);
                info_text.rectTransform.anchoredPosition = new Vector2(0f, -contentHeight);
                info_text.gameObject.AddComponent<Outline>();
                StringBuilder infoBuilder = new StringBuilder();
                // Collects the app and Unity versions, the alias, the analytics ID and the
                // saved-notifications string returned by the native call.
                infoBuilder.Append("Game v: <b>").Append(Application.version).Append("</b>")
                    .AppendLine().Append(ConstSettings.GetApplicationAlias())
                    .Append("\nUnity v: <b>").Append(Application.unityVersion).Append("</b> Prototype v: <b>").Append("5.2.8c")
                    .Append("</b>\nGoogle Analytics ID: <b>").Append(OBTAVELSettings.settings.analytics_id).Append("</b>")
                    .AppendLine().Append(NativeNotifications.CallNative<string>("getAllSavedNotificationsString"))
                               ;
                info_text.text = infoBuilder.ToString();
                // Allows 30 units per text line, so five lines give 5 + 150 = 155.
                contentHeight += info_text.text.Split('\n').Length * 30f;
                info_text.rectTransform.sizeDelta = new Vector2(0f, contentHeight);
                // Yielding between sections spreads the construction over several frames.
                yield return null;
                RectTransform secondContentTran = AddVertical(mainContentTran);
                secondContentTran.pivot = Vector2.up;
                secondContentTran.sizeDelta = new Vector2(0f, 400f);
                secondContentTran.anchorMin = Vector2.up;
                secondContentTran.anchorMax = Vector2.one;
                secondContentTran.anchoredPosition = new Vector2(0f, -contentHeight);

                RectTransform parent = AddHorizontal(secondContentTran);
                AddButton(parent, "Rate app", OnRateMe);
                AddButton(parent, "Test Push", CallNotification);
                AddButton(parent, "Close", CloseWindow);

                // One toggle per configured product, initially on when that SKU is already
                // purchased.
                RectTransform parent2 = AddHorizontal(secondContentTran);
                {
                    ProductProperties[] props = OBTAVELSettings.settings.products_SKU;
                    foreach (ProductProperties prop in props)
                    {
                        // The SKU is also the toggle label, which ToggleIAPProduct reads to find
                        // the product again.
                        string sku = prop.product;
                        AddToggle(parent2, sku, BillingManagerBase.IsProductPurchased(sku), ToggleIAPProduct);
                    }
                }

                RectTransform parent3 = AddHorizontal(secondContentTran);
                AddToggle(parent3, "Enable Music", !AudioController.GetGroup(StreamGroup.MUSIC).IsMuted(), ToggleMusic);
                debugToggle = AddToggle(parent3, "Debug Ads", OBTAVELSettings.settings.ads_manager_debug, ToggleAdsDebug);
                AddToggle(parent3, "Unlock progress", OBTAVELSettings.isUnlockedProgress, OnUnlockProgress);

                RectTransform parent4 = AddHorizontal(secondContentTran);
                AddButton(parent4, "Interstitial", OnShowInterstitial);
                AddButton(parent4, "Rewarded", OnShowRewarded);
                AddToggle(parent4, "Small Banner", true, OnToggledBanner);

                RectTransform parent5 = AddHorizontal(secondContentTran);
                // isOn means the banner sits at the bottom; the Left, Center and Right buttons
                // read it to choose the row.
                bannerDownToggle = AddToggle(parent5, "Bot|Top", true, MoveBannerTopBot);
                AddButton(parent5, "Left", MoveBannerLeft);
                AddButton(parent5, "Center", MoveBannerCenter);
                AddButton(parent5, "Right", MoveBannerRight);
                // Reserves the fixed 400 units given to secondContentTran, whatever its rows
                // actually need.
                contentHeight += 400f;

                yield return null;

                RectTransform lastInterstitialHeaderView;
                AddObject("Last Ad Info", mainContentTran, out lastInterstitialHeaderView, new Vector4(0, 1, 1, 1), new Rect(0, -contentHeight, 0, 32), 0.5f);
                adsEnabledInfo = AddText(lastInterstitialHeaderView, Vector2.zero, new Vector2(0.25f, 1f));
                adsEnabledInfo.color = Color.white;
                // Ads show as enabled unless the FullVersion preference is 1;
                // ManagerGoogle.OnAdsEnabled updates the label afterwards.
                SetEnableADSIndicator(!(PlayerPrefs.GetInt("FullVersion", 0) == 1));
                lastInterstitialInfo = AddText(lastInterstitialHeaderView, new Vector2(0.25f, 0), Vector2.one);
                lastInterstitialInfo.color = Color.white;
                lastInterstitialInfo.alignment = TextAnchor.MiddleLeft;
                UpdateLastInterInfo();
                contentHeight += 32;

                RectTransform lastRewardedView;
                AddObject("Last rewarded Info", mainContentTran, out lastRewardedView, new Vector4(0, 1, 1, 1), new Rect(0, -contentHeight, 0, 32), 0.5f);
                lastRewardedInfo = AddText(lastRewardedView, new Vector2(0.25f, 0), Vector2.one);
                lastRewardedInfo.color = Color.white;
                lastRewardedInfo.alignment = TextAnchor.MiddleLeft;
                // An empty result writes just the label prefix.
                OnRewardedrResult(string.Empty);
                contentHeight += 32;

                yield return null;

                RectTransform headerView;
                AddObject("AdsHeader", mainContentTran, out headerView, new Vector4(0, 1, 1, 1), new Rect(0, -contentHeight, 0, 50), 0.5f);
                Vector2 buttonMargin = new Vector2(-6f, -6f);

                RectTransform leftTran = AddButton(headerView, "<", OnSwapAdsLeft).GetComponent<RectTransform>();
                leftTran.anchorMin = Vector2.zero;
                leftTran.anchorMax = new Vector2(0.15f, 1f);
                leftTran.sizeDelta = buttonMargin;

                adsHeaderType = AddText(headerView, new Vector4(0.3f, 0f, 0.7f, 1f), Rect.zero, 0.5f, 0.5f);
                adsHeaderType.color = Color.white;
                adsHeaderType.gameObject.AddComponent<Outline>();
                RectTransform toggleTran = AddButton(headerView, "Toggle All", OnToggleAllAds).GetComponent<RectTransform>();
                toggleTran.anchorMin = new Vector2(0.7f, 0);
                toggleTran.anchorMax = new Vector2(0.85f, 1);
                toggleTran.sizeDelta = buttonMargin;

                RectTransform rightTran = AddButton(headerView, ">", OnSwapAdsRight).GetComponent<RectTransform>();
                rightTran.anchorMin = new Vector2(0.85f, 0f);
                rightTran.anchorMax = new Vector2(1f, 1f);
                rightTran.sizeDelta = buttonMargin;

                contentHeight += 50f;
                // Continuing the 155 example, 155 + 400 + 32 + 32 + 50 gives 669 as the top of the
                // mediation views.
                mediationPosition = contentHeight;
                CreateAllMediation();
                // The repeating refresh and the event subscriptions start only after all labels
                // exist, since both write to them.
                DelayedCallHandler.InvokeRepeating(this, UpdateAdStatus, 5.0f);
                SubscribeEvents();
            }
            /// <summary>
            /// Rebuilds every view when nothing is selected, otherwise only the view for the
            /// current type.
            /// </summary>
            private void OnRecreateMediationView()
            {
                if (currentAdsType == (AdType)0xff)
                {
                    CreateAllMediation();
                }
                else
                {
                    CreateMediationView(currentAdsType);
                }
            }

            /// <summary>
            /// Replaces the view for one type, or removes it when the manager reports no statuses.
            /// </summary>
            private void CreateMediationView(AdType type)
            {
                if (mediationViews.TryGetValue(type, out MediationView view))
                {
                    // The old view's objects are destroyed here, and its dictionary entry is
                    // overwritten or removed below.
                    UnityEngine.Object.Destroy(view.container);
                }
                IAdStatus[] status = AdsInterop.manager.GetStatus(type);
                if (status == null || status.Length == 0)
                {
                    mediationViews.Remove(type);
                    if (mediationViews.Count == 0)
                    {
                        currentAdsType = (AdType)0xff;
                        UpdateAdsHeaderLabel();
                    }
                    else if (currentAdsType == type)
                    {
                        // Because type was already removed, the loop never meets prev. last
                        // therefore ends on the final remaining key, and that key becomes the
                        // selection.
                        AdType last = (AdType)0xff;
                        AdType prev = currentAdsType;
                        foreach (AdType adtyp in mediationViews.Keys)
                        {
                            if (adtyp == prev && last != (AdType)0xff)
                            {
                                currentAdsType = last;
                                break;
                            }
                            else
                            {
                                last = adtyp;
                            }
                        }
                        if (currentAdsType == prev)
                        {
                            currentAdsType = last;
                        }
                        mediationViews[currentAdsType].container.SetActive(true);
                        UpdateAdsHeaderLabel();
                    }
                    return;
                }

                MediationView mediation = new MediationView(type, mainContentTran);
                float contentHeight = mediation.CreateView(mediationPosition, status);
                // Content height only grows here, so replacing a tall view with a shorter one
                // keeps the scroll height.
                if (mainContentTran.sizeDelta.y < contentHeight)
                {
                    mainContentTran.sizeDelta = new Vector2(0f, contentHeight);
                }
                mediationViews[type] = mediation;
                if (currentAdsType == (AdType)0xff)
                {
                    currentAdsType = type;
                }
                // A rebuilt view stays visible only if it is the selected type.
                mediation.container.SetActive(currentAdsType == type);
                UpdateAdsHeaderLabel();
            }
            private void CreateAllMediation()
            {
                // Selection restarts, so the first type that gets a new view becomes current.
                currentAdsType = (AdType)0xff;
                if (AdsInterop.manager == null)
                {
                    // Without a manager the dictionary is emptied and the header shows the empty
                    // label.
                    mediationViews.Clear();
                    UpdateAdsHeaderLabel();
                    return;
                }
                float contentHeight = mediationPosition;

                Array types = Enum.GetValues(typeof(AdType));
                // Goes through every AdType value; a type that already has a view keeps it and is
                // skipped.
                foreach (int typ in types)
                {
                    IAdStatus[] status = AdsInterop.manager.GetStatus((AdType)typ);
                    if (status == null || status.Length == 0 || mediationViews.ContainsKey((AdType)typ))
                    {
                        continue;
                    }
                    MediationView mediation = new MediationView((AdType)typ, mainContentTran);
                    // All views start at the same offset and overlap, so the content height is the
                    // tallest view, not the sum of them.
                    contentHeight = Math.Max(contentHeight, mediation.CreateView(mediationPosition, status));
                    mediationViews[(AdType)typ] = mediation;
                    if (currentAdsType == (AdType)0xff)
                    {
                        currentAdsType = (AdType)typ;
                    }
                    else
                    {
                        mediation.container.SetActive(false);
                    }
                }
                UpdateAdsHeaderLabel();
                mainContentTran.sizeDelta = new Vector2(0f, contentHeight);
            }

            private void OnToggleAllAds()
            {
                if (currentAdsType != (AdType)0xff)
                {
                    mediationViews[currentAdsType].ToggleAll();
                }
            }
            /// <summary>
            /// Moves to the key after the current one, wrapping to the first. With keys A, B, C and
            /// C current, the loop only records first = A and last = C. Since last then equals
            /// current, A is chosen.
            /// </summary>
            private void OnSwapAdsRight()
            {
                if (currentAdsType == (AdType)0xff)
                {
                    return;
                }
                mediationViews[currentAdsType].container.SetActive(false);
                AdType last = (AdType)0xff;
                AdType first = (AdType)0xff;

                foreach (AdType adtyp in mediationViews.Keys)
                {
                    if (first == (AdType)0xff)
                    {
                        first = adtyp;
                    }
                    if (last != (AdType)0xff)
                    {
                        currentAdsType = adtyp;
                        break;
                    }
                    else if (adtyp == currentAdsType)
                    {
                        last = adtyp;
                    }
                }
                if (last == currentAdsType)
                {
                    currentAdsType = first;
                }
                mediationViews[currentAdsType].container.SetActive(true);
                UpdateAdsHeaderLabel();
            }
            /// <summary>
            /// Moves to the key before the current one, wrapping to the last. With keys A, B, C and
            /// A current, A is met while last is still 0xff, so the loop runs on to last = C.
            /// currentAdsType is then unchanged, and C is chosen.
            /// </summary>
            private void OnSwapAdsLeft()
            {
                if (currentAdsType == (AdType)0xff)
                {
                    return;
                }
                mediationViews[currentAdsType].container.SetActive(false);
                AdType last = (AdType)0xff;
                AdType prev = currentAdsType;
                foreach (AdType adtyp in mediationViews.Keys)
                {
                    if (adtyp == prev && last != (AdType)0xff)
                    {
                        currentAdsType = last;
                        break;
                    }
                    else
                    {
                        last = adtyp;
                    }
                }
                if (currentAdsType == prev)
                {
                    currentAdsType = last;
                }
                mediationViews[currentAdsType].container.SetActive(true);
                UpdateAdsHeaderLabel();
            }
            /// <summary>
            /// Indexes mediationViews by the current type, so any non-0xff selection must have an
            /// entry.
            /// </summary>
            private void UpdateAdsHeaderLabel()
            {
                if (currentAdsType == (AdType)0xff)
                {
                    adsHeaderType.text = "Empty Mediation";
                }
                else
                {
                    adsHeaderType.text = mediationViews[currentAdsType].type.ToString() + " Ad";
                }
            }
            /// <summary>
            /// Both events are static and keep referencing this window until UnsubscribeEvents
            /// runs, and CloseWindow is its only caller.
            /// </summary>
            private void SubscribeEvents()
            {
                AdEventsListener.OnAdEvent += OnAdStatusChanged;
                ManagerGoogle.OnAdsEnabled += SetEnableADSIndicator;
            }
            private void UnsubscribeEvents()
            {
                AdEventsListener.OnAdEvent -= OnAdStatusChanged;
                ManagerGoogle.OnAdsEnabled -= SetEnableADSIndicator;
            }

            /// <summary>
            /// Unsubscribes before switching scenes so the static events stop calling into
            /// destroyed labels.
            /// </summary>
            private void CloseWindow()
            {
                UnsubscribeEvents();
                ManagerGoogle.ResetLastInterstitialTime();
                SceneLoaderBase.SwitchToScene(backToSceneName);
            }
            private void ToggleMusic(ChangeToggle toggle, bool isEnabled)
            {
                AudioController.GetGroup(StreamGroup.MUSIC).Mute(!isEnabled, false);
            }
            private void CallNotification()
            {
                // Schedules a notification ten seconds out and then quits, so it fires after the
                // application has exited.
                new NativeNotifications.Builder("Test Title", "Test message")
                   .DelaySeconds(10)
                   .StyleType(1)
                   .Build();
                Application.Quit();
            }
            private void OnRateMe()
            {
                Application.OpenURL(ConstSettings.GetApplicationMarketURL());
            }
            private void OnUnlockProgress(ChangeToggle toggle, bool enabled)
            {
                OBTAVELSettings.isUnlockedProgress = enabled;
            }
            /// <summary>
            /// Called at build time and on ManagerGoogle.OnAdsEnabled; the label shows the bool as
            /// text.
            /// </summary>
            private void SetEnableADSIndicator(bool enabled)
            {
                adsEnabledInfo.text = "ADS: " + enabled.ToString();
            }
            private void OnToggledBanner(ChangeToggle toggle, bool isEnabled)
            {
                if (isEnabled)
                {
                    ManagerGoogle.ShowSmallBanner(false);
                }
                else
                {
                    ManagerGoogle.HideSmallBanner(true);
                }
            }
            /// <summary>
            /// The panel hides only when the ad actually starts, and ShowPanelAgain restores it on
            /// the closed event.
            /// </summary>
            private void OnShowRewarded()
            {
                if (ManagerGoogle.TryShowRewardedVideoAd(OnRewardedSuccses, OnRewardedFail, false, true))
                {
                    ManagerGoogle.OnRewardedClosed += ShowPanelAgain;
                    baseObject.SetActive(false);
                }
            }
            /// <summary>
            /// Both debug flags follow the single toggle together.
            /// </summary>
            private void ToggleAdsDebug(ChangeToggle toggle, bool isEnabled)
            {
                OBTAVELSettings.settings.ads_manager_debug = isEnabled;
                OBTAVELSettings.settings.manager_google_debug = isEnabled;
            }
            private void OnRewardedSuccses()
            {
                OnRewardedrResult("Success");
            }
            private void OnRewardedFail()
            {
                OnRewardedrResult("Fail");
            }
            private void OnRewardedrResult(string result)
            {
                StringBuilder builder = new StringBuilder("Last Rewarded: ");
                builder.Append(result);
                lastRewardedInfo.text = builder.ToString();
            }
            /// <summary>
            /// Removes both close subscriptions, since either ad path may have added it, then
            /// refreshes the interstitial label.
            /// </summary>
            private void ShowPanelAgain()
            {
                baseObject.SetActive(true);
                ManagerGoogle.OnRewardedClosed -= ShowPanelAgain;
                ManagerGoogle.OnInterstitialClosed -= ShowPanelAgain;

                UpdateLastInterInfo();
            }
            private void OnShowInterstitial()
            {
                if (ManagerGoogle.ShowInterstitial(false, true))
                {
                    baseObject.SetActive(false);
                    ManagerGoogle.OnInterstitialClosed += ShowPanelAgain;
                }
            }
            /// <summary>
            /// isBotNow records whether the banner is currently at the bottom; any position not
            /// listed, TOP included, counts as top and flips to BOTTOM. If the toggle already
            /// matches, nothing changes. For example, a banner at BOTTOM_LEFT with the toggle
            /// switched off gives isBotNow true, so it moves to TOP_LEFT and the panel is anchored
            /// from 0 to 0.83.
            /// </summary>
            private void MoveBannerTopBot(ChangeToggle toggle, bool isBot)
            {
                AdPosition newPos;
                bool isBotNow;
                switch (ManagerGoogle.GetAdPos())
                {
                    case AdPosition.TOP_LEFT:
                        newPos = AdPosition.BOTTOM_LEFT;
                        isBotNow = false;
                        break;
                    case AdPosition.TOP_RIGHT:
                        newPos = AdPosition.BOTTOM_RIGHT;
                        isBotNow = false;
                        break;
                    case AdPosition.BOTTOM:
                        newPos = AdPosition.TOP;
                        isBotNow = true;
                        break;
                    case AdPosition.BOTTOM_LEFT:
                        newPos = AdPosition.TOP_LEFT;
                        isBotNow = true;
                        break;
                    case AdPosition.BOTTOM_RIGHT:
                        newPos = AdPosition.TOP_RIGHT;
                        isBotNow = true;
                        break;
                    default:
                        newPos = AdPosition.BOTTOM;
                        isBotNow = false;
                        break;
                }
                if (isBotNow == isBot)
                {
                    return;
                }
                ManagerGoogle.RefreshSmallBanner(newPos);
                RectTransform parentView = (RectTransform)mainContentTran.parent;
                // Keeps 17% of the screen free on the banner's side.
                if (isBot)
                {
                    parentView.anchorMin = new Vector2(0f, 0.17f);
                    parentView.anchorMax = Vector2.one;
                }
                else
                {
                    parentView.anchorMin = Vector2.zero;
                    parentView.anchorMax = new Vector2(1f, 0.83f);
                }
            }
            private void MoveBannerRight()
            {
                // The toggle picks the bottom or top variant of the same horizontal position.
                AdPosition newPos = bannerDownToggle.isOn ? AdPosition.BOTTOM_RIGHT : AdPosition.TOP_RIGHT;
                ManagerGoogle.RefreshSmallBanner(newPos);
            }
            private void MoveBannerCenter()
            {
                AdPosition newPos = bannerDownToggle.isOn ? AdPosition.BOTTOM : AdPosition.TOP;
                ManagerGoogle.RefreshSmallBanner(newPos);
            }
            private void MoveBannerLeft()
            {
                AdPosition newPos = bannerDownToggle.isOn ? AdPosition.BOTTOM_LEFT : AdPosition.TOP_LEFT;
                ManagerGoogle.RefreshSmallBanner(newPos);
            }

            /// <summary>
            /// Builds the row text for one status. The colour is grey for closed, left-application,
            /// opening or invalid-request states, green when ready and red otherwise. Then come the
            /// 1-based index, the identifier, the status name unless NONE, the shortened mediation
            /// name in parentheses and any error in brackets. Index 0, identifier id, ready, status
            /// NONE and mediation Ads.Net.SomeAdapter give green "1. id" followed by
            /// "(SomeAdapter)".
            /// </summary>
            public static string GetStatusInfo(IAdStatus status, int index)
            {
                if (status == null)
                {
                    return "Pending";
                }
                StringBuilder builder = new StringBuilder();

                if (status.status == AdStatus.CLOSED || status.status == AdStatus.LEFT_APPLICATION || status.status == AdStatus.OPENING || status.status == AdStatus.INVALID_REQUEST)
                {
                    builder.Append("<color=#646464ff>");
                }
                else if (status.IsReady())
                {
                    builder.Append("<color=#008000ff>");
                }
                else
                {
                    builder.Append("<color=#ff0000ff>");
                }

                builder.Append(index + 1);
                builder.Append(". ");
                builder.Append(status.GetIdentifier());
                builder.Append("</color>");
                if (status.status != AdStatus.NONE)
                {
                    builder.Append(':').Append(status.status.ToString());
                }
                builder.Append('(').Append(GetClassNameOnly(status.GetMediationName())).Append(')');
                if (!string.IsNullOrEmpty(status.GetError()))
                {
                    builder.Append('[').Append(status.GetError()).Append(']');
                }
                return builder.ToString();
            }
            /// <summary>
            /// Runs every five seconds and builds all views when none exist. Otherwise it compares
            /// each type's status array with the stored one by reference: the same array only
            /// refreshes row texts, while a new array rebuilds that view. Types now reporting no
            /// statuses are skipped, so their old view stays.
            /// </summary>
            private void UpdateAdStatus()
            {
                if (AdsInterop.manager == null)
                {
                    return;
                }
                if (mediationViews.Count == 0)
                {
                    CreateAllMediation();
                    return;
                }
                Array types = Enum.GetValues(typeof(AdType));
                foreach (int typ in types)
                {
                    IAdStatus[] status = AdsInterop.manager.GetStatus((AdType)typ);
                    if (status == null || status.Length == 0)
                    {
                        continue;
                    }
                    if (mediationViews.TryGetValue((AdType)typ, out MediationView mediation))
                    {
                        // Reference equality, not element comparison; a new array with the same
                        // contents still triggers a rebuild.
                        if (status == mediation.status)
                        {
                            for (int s = 0; s < status.Length; s++)
                            {
                                mediation.elements[s].text = GetStatusInfo(status[s], s);
                            }
                            continue;
                        }
                    }
                    CreateMediationView((AdType)typ);
                }
            }
            /// <summary>
            /// Refreshes only the row whose identifier matches; an event for a type with no view
            /// builds one instead.
            /// </summary>
            private void OnAdStatusChanged(string identifier, AdType type, bool ready)
            {
                if (AdsInterop.manager == null)
                {
                    return;
                }
                if (mediationViews.TryGetValue(type, out MediationView mediation))
                {
                    for (int s = 0; s < mediation.status.Length; s++)
                    {
                        if (mediation.status[s].GetIdentifier() == identifier)
                        {
                            mediation.elements[s].text = GetStatusInfo(mediation.status[s], s);
                            return;
                        }
                    }
                }
                else
                {
                    CreateMediationView(type);
                }
            }

            /// <summary>
            /// Produces only the label "Last " plus the type name.
            /// </summary>
            private string GetLastAdInfo(AdType type)
            {
                return "Last " + type.ToString();
            }
            private void UpdateLastInterInfo()
            {
                lastInterstitialInfo.text = GetLastAdInfo(AdType.INTERSTITIAL);
            }
            /// <summary>
            /// Names longer than 12 characters are cut to the part after the last dot. Without a
            /// dot, LastIndexOf gives -1 and the whole name is kept. Ads.Net.SomeAdapter becomes
            /// SomeAdapter, while Ads.Unity stays as is.
            /// </summary>
            public static string GetClassNameOnly(string fullName)
            {
                if (string.IsNullOrEmpty(fullName))
                {
                    return string.Empty;
                }
                if (fullName.Length > 12)
                {
                    return fullName.Substring(fullName.LastIndexOf('.') + 1);
                }
                else
                {
                    return fullName;
                }
            }
            /// <summary>
            /// Finds the product by the toggle's label, which is the SKU it was created with. It
            /// then calls BillingManagerBase's non-public static PurchaseSucceded or
            /// PurchaseCancelled through reflection. Those names are looked up as strings, so
            /// renaming either method makes GetMethod return null and the Invoke throw.
            /// </summary>
            private void ToggleIAPProduct(ChangeToggle toggle, bool isEnabled)
            {
                ProductProperties property = BillingManagerBase.GetPropertyByName(toggle.label.text);
                if (isEnabled)
                {
                    typeof(BillingManagerBase).GetMethod("PurchaseSucceded", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { property.sku });
                }
                else
                {
                    typeof(BillingManagerBase).GetMethod("PurchaseCancelled", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { property.sku });
                }
            }
        }
    }
}
