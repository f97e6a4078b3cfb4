/*
 * Keeps an ordered list of ad providers for one ad type, each paired with a StatusListener, and
 * tries to keep an ad loaded or loading ahead of each Show call. UpdateStack walks the providers
 * in priority order. It creates listeners, starts provider init or requests ads, and stops once an
 * ad is ready or call_count_in_stack slots are taken. A repeating HandleIntervals loop runs
 * UpdateStack again when a listener's deadline expires. Native callbacks reach the listener on
 * another thread and are queued with NextFrameCall to run on the main thread, where they update
 * the listener and call the manager's virtual On* hooks. A manager built from a source manager
 * takes over the source's listeners and active index, and stops the source's polling loop.
 */
using System;
using UnityEngine;

namespace OBTAVEL.ADS.Core
{
    abstract class AdManagerBase
    {
        /// <summary>
        /// Most slots UpdateStack fills in one pass; a loading provider takes one slot, while a
        /// ready ad fills the whole quota at once.
        /// </summary>
        protected const int call_count_in_stack   = 2;
        /// <summary>
        /// Seconds between HandleIntervals checks while polling runs.
        /// </summary>
        protected const float update_stack_interval = 2f;

        public readonly AdType type;
        /// <summary>
        /// Index into providers of the ad on screen, or -1. While it is set, UpdateStack does
        /// nothing. Show sets it, and OnClosed with a listener clears it.
        /// </summary>
        public int active_index = -1;

        /// <summary>
        /// Parallel arrays where status[i] listens for providers[i]. Both are cut to the providers
        /// that survive the constructor.
        /// </summary>
        protected readonly ProviderStatus[] providers;
        protected readonly StatusListener[] status;
        /// <summary>
        /// Bumped by CreateListener, OnDisable and each finished UpdateStack. If anything bumps it
        /// while an UpdateStack loop runs, for example a listener created by a synchronous init
        /// callback, that pass returns at its next provider.
        /// </summary>
        public int update_stack_version = 0;
        /// <summary>
        /// Name returned by the provider's ShowAd in Show; a manager rebuilt from this one copies
        /// it.
        /// </summary>
        public string last_mediation_name;
        /// <summary>
        /// Handle of the repeating HandleIntervals call; null while no polling loop runs.
        /// </summary>
        Coroutine check_intervals_loop;

        /// <summary>
        /// Setting and initialiation
        /// </summary>
        /// <param name="type"></param>
        /// <param name="settings"></param>
        /// <param name="available_providers"></param>
        /// <param name="request_interval"></param>
        public AdManagerBase(AdType type, int[] settings, ProviderStatus[] available_providers, float request_interval, AdManagerBase source)
        {
            this.type = type;
            // settings holds indexes into available_providers in priority order. Example: settings
            // {2, 0} gives providers[0] = available[2] and providers[1] = available[0]. If either
            // array is null, the manager is empty.
            var max_count = available_providers != null && settings != null ? settings.Length : 0;

            providers = new ProviderStatus[max_count];
            status = new StatusListener[max_count];
            int real_count = 0;
            for (int i = 0; i < max_count; i++)
            {
                var settings_i = settings[i];
                // Out-of-range indexes and null providers are skipped, so real_count can end below
                // settings.Length.
                if (settings_i >= available_providers.Length) continue;

                var provider = available_providers[settings_i];
                if (provider == null) continue;

                try
                {
                    StatusListener handler = null;
                    // The previous manager's listener for the same provider object is reused, so
                    // its state and deadlines survive a reload. SetManager points it at this
                    // manager and its new slot.
                    var source_index = source != null ? source.IndexOf(provider) : -1;
                    if (source_index > -1)
                    {
                        handler = source.status[source_index];
                        if(handler != null)
                        {
                            handler.SetManager(this, real_count, request_interval);
                            // If the source was showing this provider, the show state moves to the
                            // new slot index.
                            if (source.active_index == source_index) active_index = real_count;
                        }
                    }

                    if (handler == null)
                    {
                        handler = new StatusListener();
                        handler.SetManager(this, real_count, request_interval);
                    }
                    
                    providers[real_count] = provider;
                    status[real_count] = handler;
                    real_count++;
                }
                catch (Exception e)
                {
                    // An exception drops only this provider; the others are still added.
                    Utils.LogException(e, AdsManager.error_tag);
                }
            }


            // Cuts the arrays down to real_count. Example: settings of length 3 with one bad index
            // gives real_count 2, and both arrays are copied down to length 2.
            if (real_count == 0 && providers.Length != 0)
            {
                providers = new ProviderStatus[0];
                status = new StatusListener[0];
            }
            else if (providers.Length != real_count)
            {
                var tmp = new ProviderStatus[real_count];
                Array.Copy(providers, 0, tmp, 0, real_count);
                providers = tmp;

                var tmp2 = new StatusListener[real_count];
                Array.Copy(status, 0, tmp2, 0, real_count);
                status = tmp2;
            }

            if(source != null)
            {
                last_mediation_name = source.last_mediation_name;
                // The source's polling is stopped here; this manager starts its own when
                // UpdateStack needs it.
                CoroutineHandler.Stop(source.check_intervals_loop);
            }

            Log("Init " + real_count + " providers");
        }

        /// <summary>
        /// Entry point by provider object; a provider that is not in this manager is ignored.
        /// </summary>
        public void CreateListener(ProviderStatus provider)
        {
            int index = IndexOf(provider);
            if(index > -1)
            {
                CreateListener(index);
            }
        }

        /// <summary>
        /// Acts only on a listener still Unknown. If the provider is Idle, the listener goes to the
        /// factory for this ad type and becomes Inited or ListenerFailure; if the provider is
        /// Failure, its error is copied. Unless it returned early for a listener that was already
        /// set up, it schedules UpdateStack for the next frame.
        /// </summary>
        protected void CreateListener(int index)
        {
            ProviderStatus provider = providers[index];
            if (provider != null && status[index] != null)
            {
                if (status[index].type != AdStatus.Unknown)
                {
                    return;
                }

                // Provider states other than Idle, Failure and Disabled leave the listener
                // Unknown, so a later UpdateStack looks at it again.
                switch (provider.state)
                {
                    case AdStatus.Idle:
                        {
                            bool result = false;
                            string message = string.Empty;
                            try
                            {
                                switch (type)
                                {
                                    case AdType.Banner:
                                        result = provider.factory.TrySetBannerListener(status[index]);
                                        break;
                                    case AdType.Interstitial:
                                        result = provider.factory.TrySetInterListener(status[index]);
                                        break;
                                    case AdType.Rewarded:
                                        result = provider.factory.TrySetRewardedListener(status[index]);
                                        break;
                                }
                            }
                            catch(Exception e)
                            {
                                Exception(e, index);
                                message = e.Message;
                            }
                            
                            // A factory that returns false and a factory that throws both end in
                            // ListenerFailure; the message is empty unless an exception supplied
                            // one.
                            if (result)
                            {
                                status[index].type = AdStatus.Inited;
                                status[index].message = null;
                            }
                            else
                            {
                                status[index].type = AdStatus.ListenerFailure;
                                status[index].message = message;
                                Log(provider.GetName() + "Set listener failed. " + message);
                            }
                            break;
                        }
                    case AdStatus.Failure:
                        status[index].message = provider.error_message;
                        status[index].type = AdStatus.Failure;
                        break;
                    case AdStatus.Disabled:
                        status[index].message = provider.error_message;
                        break;
                }
            }

            // The version bump stops any UpdateStack pass still walking providers; the fresh pass
            // runs next frame.
            update_stack_version = (update_stack_version + 1) % 1000;
            NextFrameCall.Add(UpdateStack);
        }

        public ProviderStatus this[int index]
        {
            get
            {
                return providers[index];
            }
        }

        /// <summary>
        /// Matches by reference and returns -1 when the provider is not held.
        /// </summary>
        public int IndexOf(ProviderStatus provider)
        {
            for(int i = 0; i < providers.Length; ++i)
            {
                if (provider == providers[i]) return i;
            }
            return -1;
        }

        public void OnEnable()
        {
            // Starts the manager with a single UpdateStack one second later.
            DelayedCallHandler.Invoke(this, UpdateStack, 1f, true, true);
        }

        /// <summary>
        /// Disposes every provider's ad of this type and bumps the version so a running UpdateStack
        /// stops. Then it stops polling. Listener states are left as they are.
        /// </summary>
        public virtual void OnDisable()
        {
            for (int i = 0; i < providers.Length; ++i)
            {
                SafeDisposeAd(i);
            }

            update_stack_version++;
            CoroutineHandler.Stop(check_intervals_loop);
            check_intervals_loop = null;
        }

        void SafeDisposeAd(int index)
        {
            try
            {
                if(providers[index] != null)
                {
                    Log("Dispose", index);
                    providers[index].provider.DisposeAd(type);
                }
            }
            catch(Exception e)
            {
                Exception(e, index);
            }
        }

        /// <summary>
        /// Walks the providers in order until filled reaches call_count_in_stack. Loading listeners
        /// count as filled, and Unknown ones get their provider started or their listener created.
        /// Idle or Inited ones are checked for a ready ad, which ends the pass, or else get a new
        /// request. Afterwards polling runs while something is reloading or fewer than the
        /// reachable maximum are filled; otherwise TryStopHandlerIntervals decides.
        /// </summary>
        public virtual void UpdateStack()
        {
            // Nothing is loaded or disposed while an ad is on screen; OnClosed runs a pass again
            // afterwards.
            if(active_index > -1)
            {
                Log("Update stack are skipped. Already shown right now.", active_index);
                return;
            }

            var filled = 0;
            bool isReloading = false;
            var disabledCount = 0;
            var current_version = update_stack_version;
            for (int i = 0; i < providers.Length && filled < call_count_in_stack; ++i)
            {
                ProviderStatus provider = providers[i];
                if(provider != null)
                {
                    if (current_version != update_stack_version) return;
                    
                    var status = this.status[i];

                    switch (status.type)
                    {
                        case AdStatus.Idle:
                        case AdStatus.Inited:
                            break;

                        case AdStatus.Loading:
                            isReloading = true;
                            filled++;
                            continue;

                        // For an Unknown listener, the provider's own init state decides the step.
                        case AdStatus.Unknown:
                            switch (provider.state)
                            {
                                case AdStatus.Idle:
                                    // CreateListener queues a new pass for next frame, so this
                                    // pass stops here.
                                    CreateListener(i);
                                    return;

                                case AdStatus.Loading:
                                    // The provider is still initializing, so this manager
                                    // subscribes to hear when init ends and counts the slot as
                                    // taken.
                                    provider.SubscribeOnInit(this);
                                    isReloading = true;
                                    filled++;
                                    continue;

                                // The provider has not started yet: subscribe first, then start
                                // its init, so the init callback is not missed.
                                case AdStatus.Unknown:
                                    provider.SubscribeOnInit(this);
                                    provider.Init();
                                    filled++;
                                    continue;

                                case AdStatus.Failure:
                                    status.message = provider.error_message;
                                    status.type = AdStatus.Failure;
                                    disabledCount++;
                                    continue;

                                default:
                                    disabledCount++;
                                    continue;
                            }

                        // Every other listener state, such as Error, Disabled, Suspended, Ignored
                        // or a failure, is skipped and counted as disabled.
                        default:
                            disabledCount++;
                            continue;
                    }

                    try
                    {
                        // A ready ad sets filled to the quota, which ends the loop.
                        if (provider.provider.IsAdReady(type))
                        {
                            status.type = AdStatus.Idle;
                            filled = call_count_in_stack; // success!
                        }
                        else
                        {
                            Log("Request", i);
                            // A stale ad is disposed before the new request.
                            SafeDisposeAd(i);

                            isReloading = true;
                            filled++;
                            // Read before SetLoadingState overwrites the type.
                            bool was_inited = status.type == AdStatus.Inited;
                            status.SetLoadingState();
                            var error = provider.Request(type, AdPosition.NA);
                            if (string.IsNullOrEmpty(error))
                            {
                                // A first request (Inited) that succeeds ends the pass. An Idle
                                // listener that lost its ad lets the loop request from one more
                                // provider. Example: two Idle providers with no ad give filled 1,
                                // then 2.
                                if (was_inited) filled = call_count_in_stack; // exit!
                            }
                            else
                            {
                                // A refused request gives its slot back, and the provider counts
                                // as disabled.
                                Log("Load canceled with error: " + error, i);
                                status.CancelLoadingState(error);
                                filled--;
                                disabledCount++;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Exception(e, i);

                        // The slot is returned only if the listener had already gone to Loading;
                        // the listener then waits 120 seconds in Error.
                        if (status.type == AdStatus.Loading) filled--;
                        status.SetErrorState(120f);
                        status.message = e.Message;
                    }
                }
            }

            // Example: 3 providers with 2 disabled give max_filled = min(2, 1) = 1, so one loaded
            // ad with nothing reloading hands polling to TryStopHandlerIntervals.
            var max_filled = Math.Min(call_count_in_stack, providers.Length - disabledCount);
            Log("Update Stack status. Is filled: " + filled + "/" + max_filled);

            if (isReloading || filled < max_filled)
            {
                StartHandlerIntervals();
            }
            else
            {
                TryStopHandlerIntervals();
            }
            // Marks this pass finished; the value wraps at 1000.
            update_stack_version = (update_stack_version + 1) % 1000;
        }

        /// <summary>
        /// Starts the repeating call only if no handle is held, so repeated calls do not stack
        /// loops.
        /// </summary>
        protected void StartHandlerIntervals()
        {
            if(check_intervals_loop == null)
            {
                // Not bound to the scene, like the first update in OnEnable: a loop stopped by a scene
                // switch would keep its handle, and polling would never start again.
                check_intervals_loop = DelayedCallHandler.InvokeRepeating(this, HandleIntervals, update_stack_interval, false, true);
            }
        }

        /// <summary>
        /// Stops polling only when no listener has a pending timestamp; otherwise it makes sure
        /// polling runs.
        /// </summary>
        protected void TryStopHandlerIntervals()
        {
            for (int i = 0; i < status.Length; ++i)
            {
                // A timestamp of -1 means no timer; any set timestamp, including float.MaxValue
                // for suspended or ignored, keeps the loop alive, or starts it again after a stop.
                if (status[i].status_time_stamp > -0.1f) { StartHandlerIntervals(); return; }
            }
            
            CoroutineHandler.Stop(check_intervals_loop);
            check_intervals_loop = null;
        }

        /// <summary>
        /// CheckState runs for every listener on each tick, because it also moves timed-out states.
        /// UpdateStack runs only if a listener reported a change and its provider is Idle or
        /// Failure.
        /// </summary>
        void HandleIntervals()
        {
            bool update_stack = false;
            float current_time = Time.time;
            for (int i = 0; i < status.Length; i++)
            {
                update_stack |= status[i].CheckState(current_time) && (providers[i].state == AdStatus.Idle || providers[i].state == AdStatus.Failure);
            }

            if (update_stack) UpdateStack();
        }

        /// <summary>
        /// True when any provider reports a ready ad, whatever its listener state; a provider that
        /// throws is logged and skipped.
        /// </summary>
        public bool IsReady()
        {
            for(int i = 0; i < providers.Length; ++i)
            {
                try
                {
                    if (providers[i] != null && status[i] != null && providers[i].provider.IsAdReady(type))
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Exception(e, i);
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the first provider in order whose listener is Idle and whose ad is ready.
        /// active_index is set before ShowAd; if ShowAd throws, it is cleared and the next provider
        /// is tried. Returns false with no network or no such provider.
        /// </summary>
        public virtual bool Show()
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                Log("Show Failed. Network not reachable");
                return false;
            }

            // Check if you have at least one ad.
            for (int i = 0; i < providers.Length; ++i)
            {
                ProviderStatus provider = providers[i];
                try
                {
                    if (provider != null && status[i] != null && status[i].type == AdStatus.Idle && provider.provider.IsAdReady(type))
                    {
                        Log("Try Show", i);
                        AnalyticsLog("TryShow", i);
                        active_index = i;
                        last_mediation_name = provider.ShowAd(type);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Exception(e, i);
                    if (active_index == i) active_index = -1;
                }
            }

            Log("Show Failed. No Fill");
            AnalyticsLog("ShowFailed", -1);
            return false;
        }

        /// <summary>
        /// Base defaults: Hide reports nothing hidden, GetPosition gives NA and GetSize gives null.
        /// </summary>
        public virtual bool Hide()
        {
            return false;
        }

        public virtual AdPosition GetPosition()
        {
            return AdPosition.NA;
        }

        public virtual AdSize GetSize()
        {
            return null;
        }

        /// <summary>
        /// A successful load may end polling if no listener still has a timestamp pending.
        /// </summary>
        protected virtual void OnLoaded(StatusListener handler)
        {
            Log("Loaded", handler.index);
            TryStopHandlerIntervals();
        }

        /// <summary>
        /// A failure re-runs UpdateStack at once, so the next provider in order can be requested.
        /// </summary>
        protected virtual void OnFailedToLoad(StatusListener handler)
        {
            Warning("Failed to Load: " + handler.message, handler.index);
            UpdateStack();
        }

        protected virtual void OnCompleted(StatusListener handler)
        {
            Log("Completed", handler.index);
            AnalyticsLog("Reward", handler.index);
        }

        protected virtual void OnShown(StatusListener handler)
        {
            Log("Shown", handler.index);
            AnalyticsLog("Shown", handler.index);
        }

        void OnClosed()
        {
            OnClosed(null);
        }

        /// <summary>
        /// Only a close from a real listener clears active_index; the pass that follows refills the
        /// stack.
        /// </summary>
        protected virtual void OnClosed(StatusListener handler)
        {
            if(handler != null)
            {
                Log("Closed", handler.index);
                AnalyticsLog("Closed", handler.index);
                active_index = -1;
            }
            UpdateStack();
        }

        protected virtual void OnClick(StatusListener handler)
        {
            Log("Click", handler.index);
            AnalyticsLog("Click", handler.index);
        }

        public IAdStatus[] GetStatus()
        {
            return status;
        }

        /// <summary>
        /// Prefixes the ad type and, for an index inside providers, the provider name. It prints
        /// only when ads_manager_debug is on, while Warning always prints.
        /// </summary>
        public void Log(string message, int index = -1)
        {
            if (OBTAVELSettings.settings.ads_manager_debug)
            {
                string provider;
                if (index < 0 || index > providers.Length - 1) provider = string.Empty;
                else provider = providers[index].GetName();

                AdsManager.Log(type.ToString() + "\t" + provider + message);
            }
        }

        public void Warning(string message, int index = -1)
        {
            string provider;
            if (index < 0 || index > providers.Length - 1) provider = string.Empty;
            else provider = providers[index].GetName();

            AdsManager.LogWarning(type.ToString() + "\t" + provider + message);
        }

        /// <summary>
        /// Sends OBTAVEL_AdEvent with the ad type and action, and adds the adapter name only for an
        /// index inside providers; -1 leaves it out.
        /// </summary>
        public void AnalyticsLog(string action, int i)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>(4)
            {
                { "ad", type.ToString() },
                { "action", action },
            };

            if (i > -1 && i < providers.Length)
            {
                dict.Add("adapter", providers[i].GetName());
            }

            AnalyticsManager.Log("OBTAVEL_AdEvent", dict);
        }

        public void Exception(Exception e, int index)
        {
            string provider;
            if (index < 0 || index > providers.Length - 1) provider = string.Empty;
            else provider = providers[index].GetName();

            Utils.LogException(e, AdsManager.log_tag + type.ToString() + " " + provider);
        }

        
        /// <summary>
        /// Per-provider state for one ad type. type is the state UpdateStack reads.
        /// status_time_stamp is a Time.time deadline checked by CheckState. request_interval grows
        /// to the longest load time measured.
        /// </summary>
        public sealed class StatusListener: IBannerListener, IInterstitialListener, IRewardedListener, IAdStatus, ILogReceiver
        {
            public AdStatus type = AdStatus.Unknown;
            public int index;
            public string message;
            public float status_time_stamp = -1f;
            /// <summary>
            /// Time.time of the pending request, or 0 when none is pending; used to measure load
            /// duration.
            /// </summary>
            private float last_request_time_stamp;
            /// <summary>
            /// Retry delay from the native failure callback; OnFailedToLoadMainThread uses it once.
            /// </summary>
            private float native_delay = -1f;
            public float request_interval;
            AdManagerBase manager;

            public AdStatus status { get { return type; } }
            public void SetManager(AdManagerBase manager, int index, float request_interval)
            {
                this.index = index;
                this.manager = manager;
                this.request_interval = request_interval;
            }

            /// <summary>
            /// Returns true for an Unknown listener or an expired deadline. An expired Loading
            /// turns Disabled with a new deadline one request_interval away, and the next expiry
            /// returns it to Idle. Example: interval 20, Loading deadline 110, Disabled at 111
            /// until 131, then Idle.
            /// </summary>
            public bool CheckState(float curr_time)
            {
                if (type == AdStatus.Unknown) return true;
                bool should_create = false;
                if (status_time_stamp > -0.1f && status_time_stamp < curr_time)
                {
                    switch(type)
                    {
                        case AdStatus.Loading:
                            type = AdStatus.Disabled;
                            message = "Request timeout";
                            status_time_stamp = Time.time + request_interval;
                            should_create = true;
                            break;
                        default:
                            type = AdStatus.Idle;
                            message = null;
                            status_time_stamp = -1f;
                            should_create = true;
                            break;
                    }
                    
                    AdsInterop.SetStatus(manager.type, GetIdentifier(), false);
                }
                return should_create;
            }

            /// <summary>
            /// The loading deadline is half the request interval: request_interval 20 at Time.time
            /// 100 times out after 110.
            /// </summary>
            public void SetLoadingState()
            {
                last_request_time_stamp = Time.time;
                type = AdStatus.Loading;
                message = null;
                status_time_stamp = last_request_time_stamp + request_interval * 0.5f;
                AdsInterop.SetStatus(manager.type, GetIdentifier(), false);
            }

            /// <summary>
            /// Returns to Idle with the error kept, no timer and no pending request.
            /// </summary>
            public void CancelLoadingState(string error)
            {
                type = AdStatus.Idle;
                message = error;
                status_time_stamp = -1f;
                last_request_time_stamp = 0;
                AdsInterop.SetStatus(manager.type, GetIdentifier(), IsReady());
            }

            /// <summary>
            /// Error lasts until now plus delay; a delay below -0.1 means one request_interval.
            /// </summary>
            public void SetErrorState(float delay = -1f)
            {
                type = AdStatus.Error;
                if (delay < -0.1f) delay = request_interval;
                status_time_stamp = Time.time + delay;
                AdsInterop.SetStatus(manager.type, GetIdentifier(), false);
                last_request_time_stamp = 0;
            }

            /// <summary>
            /// Toggles manual ignore: Unknown becomes Ignored and Ignored becomes Unknown,
            /// Suspended becomes Idle, and any other state becomes Suspended. It does nothing for
            /// failed listeners or when the provider is in Failure, Error or Disabled. Otherwise it
            /// clears the request time and runs UpdateStack.
            /// </summary>
            public void ToggleIgnoreMode()
            {
                if(type == AdStatus.ListenerFailure || type == AdStatus.Failure)
                {
                    return;
                }
                var state = manager[index].state;
                if (state != AdStatus.Failure && state != AdStatus.Error && state != AdStatus.Disabled)
                {
                    switch(type)
                    {
                        case AdStatus.Unknown:
                            status_time_stamp = float.MaxValue;
                            type = AdStatus.Ignored;
                            break;
                        case AdStatus.Ignored:
                            status_time_stamp = -1f;
                            message = null;
                            type = AdStatus.Unknown;
                            break;
                        case AdStatus.Suspended:
                            status_time_stamp = -1f;
                            message = null;
                            type = AdStatus.Idle;
                            break;
                        default:
                            type = AdStatus.Suspended;
                            message = "Ignored";
                            status_time_stamp = float.MaxValue;
                            break;
                    }
                    last_request_time_stamp = 0;
                    AdsInterop.SetStatus(manager.type, GetIdentifier(), IsReady());
                    manager.UpdateStack();
                }
            }

            // callbacks from native code, called on the main thread
            void OnClickMainThread()
            {
                manager.OnClick(this);
            }

            void OnLoadedMainThread()
            {
                message = null;
                type = AdStatus.Idle;

                // Example: a request at 100 that loads at 135 with interval 20 raises
                // request_interval to 35, so later loading timeouts are 17.5 s.
                if (last_request_time_stamp != 0)
                {
                    request_interval = Mathf.Max(request_interval, Time.time - last_request_time_stamp);
                }
                
                manager.OnLoaded(this);
                
                // The timestamp is cleared only after OnLoaded, so the stop check inside OnLoaded
                // still counts this listener's loading deadline.
                status_time_stamp = -1f;
                AdsInterop.SetStatus(manager.type, GetIdentifier(), true);
                last_request_time_stamp = 0;
            }

            void OnFailedToLoadMainThread()
            {
                // native delay <0 means C# only process
                // native delay 0 stop retry
                // native delay >0 = retry after delay
                if (native_delay < 0)
                {
                    status_time_stamp = Time.time + request_interval;
                }
                else if(native_delay == 0)
                {
                    type = AdStatus.Error;
                    status_time_stamp = -1f;
                }
                else
                {
                    status_time_stamp = Time.time + native_delay;
                }
                // The native delay is used once; the next failure falls back to request_interval
                // unless a new delay arrives.
                native_delay = -1f;
                AdsInterop.SetStatus(manager.type, GetIdentifier(), false);
                manager.OnFailedToLoad(this);
            }

            void OnCompletedMainThread()
            {
                manager.OnCompleted(this);
            }

            void OnShownMainThread()
            {
                manager.OnShown(this);
            }

            void OnClosedMainThread()
            {
                manager.OnClosed(this);
                // Ready status is reported false only after the manager has handled the close.
                AdsInterop.SetStatus(manager.type, GetIdentifier(), false);
            }

            /// <summary>
            /// callbacks from Java / Swift call in second thread
            /// </summary>
            void IBannerListener.OnClick()
            {
                NextFrameCall.Add(OnClickMainThread);
            }

            void IBannerListener.OnLoaded()
            {
                NextFrameCall.Add(OnLoadedMainThread);
            }

            void IBannerListener.OnFailedToLoad(string message, float delay)
            {
                // The lock covers the fields written here from the callback thread. A
                // float.MaxValue deadline never expires, so the listener is held in Error until
                // the main-thread handler sets the real deadline.
                lock (this)
                {
                    this.message = message;
                    status_time_stamp = float.MaxValue;
                    native_delay = delay;
                    type = AdStatus.Error;
                    last_request_time_stamp = 0;
                }
                NextFrameCall.Add(OnFailedToLoadMainThread);
            }

            void IRewardedListener.OnCompleted()
            {
                NextFrameCall.Add(OnCompletedMainThread);
            }

            void IInterstitialListener.OnShown()
            {
                NextFrameCall.Add(OnShownMainThread);
            }

            void OnClosedToEndFrame()
            {
                NextFrameCall.Add(OnClosedMainThread);
            }

            void IInterstitialListener.OnClosed()
            {
                // The close is queued twice, through OnClosedToEndFrame, so it is handled one
                // NextFrameCall round after the native callback.
                NextFrameCall.Add(OnClosedToEndFrame);
            }


            public AdPosition GetPosition()
            {
                return manager.GetPosition();
            }

            public AdSize GetSize()
            {
                return manager.GetSize();
            }

            public void Log(string message)
            {
                manager.Log(message, index);
            }

            public void Warning(string message)
            {
                manager.Warning(message, index);
            }

            /// <summary>
            /// Returns an empty string when the provider throws.
            /// </summary>
            public string GetMediationName()
            {
                try
                {
                    return manager[index].provider.GetMediationName(manager.type);
                }
                catch(Exception e)
                {
                    Utils.LogException(e, AdsManager.error_tag);
                    return string.Empty;
                }
            }

            public string GetError()
            {
                return message;
            }

            public string GetStatusName()
            {
                return type.ToString();
            }

            /// <summary>
            /// Identifier of this slot's provider info in the current manager.
            /// </summary>
            public string GetIdentifier()
            {
                return manager[index].info.identifier ;
            }

            /// <summary>
            /// Asks the provider directly; an exception is logged and reported as not ready.
            /// </summary>
            public bool IsReady()
            {
                try
                {
                    return manager[index].provider.IsAdReady(manager.type);
                }
                catch (Exception e)
                {
                    Utils.LogException(e, AdsManager.error_tag);
                    return false;
                }
            }
        }
    }
}
