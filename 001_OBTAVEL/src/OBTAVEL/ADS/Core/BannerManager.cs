/*
 * Manages banner ads over the prioritized providers of AdManagerBase. UpdateStack walks the
 * providers in order and requests or refreshes banners for the current position and size until
 * call_count_in_stack slots are filled. Loads and failures come back through OnLoaded and
 * OnFailedToLoad, which choose the shown banner through UpdateVisible. A shown banner stays up for
 * at least minimum_visible_time seconds before a delayed switch. Position and size come from a
 * SmallBannerLifecycle type found by reflection, else bottom and 320x50, and they change through
 * AdsInterop.OnRefreshBannerAd.
 */
using System;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace OBTAVEL.ADS.Core
{
	sealed class BannerManager : AdManagerBase
	{
		const float minimum_visible_time = 5;
		private AdPosition position;
		private AdSize size;
		private bool visible = false;
		private float last_shown_timestamp = 0;
		private Coroutine update_visible_delayed;

		/// <summary>
		/// When taking over from source, the source's refresh handler is removed first so that only
		/// one manager reacts. With no providers the constructor stops there, which leaves this
		/// manager unsubscribed as well.
		/// </summary>
		public BannerManager(int[] settings, ProviderStatus[] available_providers, BannerManager source = null) : base(AdType.Banner, settings, available_providers, AdsManager.minumum_request_interval, source) 
		{

			if (source != null)
			{
				AdsInterop.OnRefreshBannerAd -= source.RefreshBannerAd;
			}

			if (providers.Length == 0)
				return;

			if (source == null)
			{
				try
				{
					// The type must be in Assembly-CSharp and offer parameterless GetSize and
					// GetPosition; any failure is logged as a warning, and the defaults below
					// apply.
					var lifecycle_type = Type.GetType("OBTAVEL.ADS.SmallBannerLifecycle, Assembly-CSharp", true);
					var lifecycle = Activator.CreateInstance(lifecycle_type);
					if(lifecycle != null)
					{
						size = (AdSize)lifecycle_type.GetMethod("GetSize", BindingFlags.Public | BindingFlags.Instance, null, new Type[] { }, null).Invoke(lifecycle,null);
						position = (AdPosition)lifecycle_type.GetMethod("GetPosition", BindingFlags.Public | BindingFlags.Instance, null, new Type[] { }, null).Invoke(lifecycle, null);
					}
				}
				catch(Exception e)
				{
					AdsManager.LogWarning("SmallBannerLifecycle not found\n" + e.Message);
				}
				if(size == null)
				{
					position = AdPosition.Bottom;
					size = AdSize.Standard_banner_320x50;
				}
			}
			else
			{
				position = source.position;
				size = source.size;
				visible = source.visible;
				last_shown_timestamp = source.last_shown_timestamp;
				// The source's pending update would run on the source, so it moves here.
				if (source.update_visible_delayed != null)
				{
					CoroutineHandler.Stop(source.update_visible_delayed);
					DelayedUpdateVisible();
				}
			}

			AdsInterop.OnRefreshBannerAd += RefreshBannerAd;
		}

		
		public override AdPosition GetPosition()
		{
			return position;
		}

		public override AdSize GetSize()
		{
			return size;
		}

		/// <summary>
		/// The walk ends once filled_count reaches call_count_in_stack, and a slot whose banner
		/// already matches is marked Ready and sets that count directly. update_stack_version
		/// changes at the end of each completed pass, so if another UpdateStack completes while
		/// this one is running, this pass returns early.
		/// </summary>
		public override void UpdateStack()
		{
			int filled_count = 0;
			bool has_work = false;
			int unavailable_count = 0;
			int version = update_stack_version;
            for (int i = 0; i < providers.Length && filled_count < call_count_in_stack; i++)
			{
				var provider = providers[i];
				if (provider == null)
				{
					unavailable_count++;
					continue;
				}
				else if(version!=update_stack_version)
				{
					return;
				}
				var handler = status[i];
				switch (handler.type)
				{
					case AdStatus.Ready:
					case AdStatus.NotReady:
					case AdStatus.Loading:
					case AdStatus.FullUpdate:
						try
						{
							var is_upd = handler.type == AdStatus.FullUpdate;
							// Loading and NotReady slots, and slots with an ad ready, are checked
							// for a position or size change. A Ready or FullUpdate slot without an
							// ad goes to the plain request below.
							if(handler.type == AdStatus.Loading
								|| handler.type == AdStatus.NotReady
								|| provider.provider.IsAdReady(type))
							{
								bool pos_changed = provider.banner_loaded_position != position;
								bool size_changed = provider.banner_size_changed && size!=null;
								if (!pos_changed && !size_changed)
								{
									handler.type = AdStatus.Ready;
									filled_count = call_count_in_stack;
									break;
								}

								StringBuilder sb = new StringBuilder("Request Refresh");
								if (pos_changed) sb.Append(" Position(").Append(position.ToString()).Append(")");
								if (size_changed) sb.Append(" Size").Append(size.ToString());
								Log(sb.ToString(), i);
								has_work = true;
								handler.SetLoadingState();
								var error = provider.Request(type, position);

								// A successful request fills the stack at once when this was a
								// full update or the slot turned Ready during Request. Otherwise
								// it counts one, unless the slot went NotReady.
								if (string.IsNullOrEmpty(error))
								{
									if (is_upd || handler.type == AdStatus.Ready)
									{
										filled_count = call_count_in_stack;
									}
									else if (!is_upd && handler.type != AdStatus.NotReady)
									{
										filled_count++;
									}
								}
								else
								{
									Log("Load canceled with error: " + error, i);
									handler.CancelLoadingState(error);
									unavailable_count++;
								}
							}
							else if (is_upd || handler.type == AdStatus.Ready)
							{
								Log("Request Position(" + position.ToString() + ") Size" + size.ToString(), i);
								has_work = true;
								// Counted before the request and taken back if the request fails.
								filled_count++;
								handler.SetLoadingState();
								var error = provider.Request(type, position);
								if (string.IsNullOrEmpty(error))
								{
									if (is_upd || handler.type == AdStatus.Ready)
										filled_count = call_count_in_stack;
								}
								else
								{
									Log("Load canceled with error: " + error, i);
									filled_count--;
									handler.CancelLoadingState(error);
									unavailable_count++;
								}
							}
						}
						catch (Exception e)
						{
							Exception(e, i);
							if (handler.type == AdStatus.Loading)
								filled_count--;
							handler.SetErrorState(120);
							handler.message = e.Message;
						}
						break;
					case AdStatus.Unavailible:
						switch (provider.state)
						{
							// The provider has finished init, so a listener is created and the
							// method returns at once, skipping the interval handling and version
							// change below.
							case AdStatus.Ready:
								CreateListener(i);
								return;
							case AdStatus.Loading:
								provider.SubscribeOnInit(this);
								filled_count++;
								has_work = true;
								break;
							case AdStatus.Unavailible:
								provider.SubscribeOnInit(this);
								provider.Init();
								filled_count++;
								break;
							case AdStatus.Error:
								handler.message = provider.error_message;
								handler.type = AdStatus.Error;
								unavailable_count++;
								break;
							default:
								unavailable_count++;
								break;
						}
						break;
					default:
						unavailable_count++;
						break;
				}

			}
			// Example: 4 providers with one unavailable and call_count_in_stack 2 give
			// provider_count 2. Intervals keep running while requests are in flight or fewer slots
			// than that are filled.
			var provider_count = Math.Min(call_count_in_stack, providers.Length - unavailable_count);
			Log("Update Stack status. Is filled: " + filled_count + "/" + provider_count,-1);
			
			if (has_work || filled_count < provider_count)
            {
                StartHandlerIntervals();
            }
            else
            {
                TryStopHandlerIntervals();
            }
			update_stack_version = (update_stack_version+1) % 1000;
		}

		public void Show(bool ignored)
        {
            Show();
        }

        /// <summary>
        /// Showing waits out the minimum visible time of the current banner, while Hide applies at
        /// once; both return true.
        /// </summary>
        public override bool Show()
		{
			if(!visible)
			{
				visible = true;
				DelayedUpdateVisible();
			}
			return true;
		}

		public override bool Hide()
		{
			if(visible)
			{
				visible = false;
				UpdateVisible();
			}
			return true;
		}

		/// <summary>
		/// Picks the lowest-index provider that is Ready, loaded at the current position and has an
		/// ad ready, but only while visible. The previously active banner is hidden unless it is
		/// picked again, and a banner that is already shown is not shown twice. If ShowAd throws,
		/// that slot goes into error and the method runs again to pick the next one.
		/// </summary>
		private void UpdateVisible()
		{
			CancelDelayedUpdateVisible();

			int pre_active_index = active_index;
			active_index = -1;
			for (int i = 0; i < status.Length; i++)
			{
				try
				{
					var provider = providers[i];
					if (provider != null)
					{
						if (visible && active_index < 0 && status[i].type == AdStatus.Ready && provider.banner_loaded_position == position && provider.provider.IsAdReady(type))
						{
							active_index = i;
						}
						else if (pre_active_index == i)
						{
							provider.provider.HideAd(type);
						}
					}
				}
				catch (Exception e)
				{
					Exception(e, i);
					if (active_index == i)
						active_index = -1;
				}
				
			}
				

			if (active_index > -1 && pre_active_index != active_index)
			{
				try
				{
					last_mediation_name = providers[active_index].ShowAd(type);
					last_shown_timestamp = Time.time;
				}
				catch (Exception e)
				{
					Exception(e, active_index);
					status[active_index].message = e.Message;
					status[active_index].SetErrorState();
					UpdateVisible();
					return;
				}
			}
			Log("Update Visible = " + visible, active_index);
		}

		/// <summary>
		/// AdPosition.Keep and a null size mean no change, and a new size marks every provider's
		/// banner for a new request in UpdateStack. Any change hides the shown banner at once,
		/// drops a pending display and reruns UpdateStack.
		/// </summary>
		private void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size)
		{
			bool is_changed = false;
			if(ad_pos != AdPosition.Keep && position != ad_pos)
			{
				position = ad_pos;
				is_changed = true;
			}

			if(ad_size != null && size != ad_size)
			{
				size = ad_size;
				for (int i = 0; i < providers.Length; i++)
				{
					if(providers[i]!=null)
						providers[i].banner_size_changed = true;
				}
				is_changed = true;
			}

			if(is_changed)
			{
				try
				{
					if(active_index > -1)
						providers[active_index].provider.HideAd(type);
				}
				catch (Exception e)
				{
					Exception(e, active_index);
				}
				active_index = - 1;
				CancelDelayedUpdateVisible();
				UpdateStack();
			}
		}

		protected override void OnLoaded(StatusListener handler)
		{
			base.OnLoaded( handler);
			// A load is shown when nothing is visible or when the loaded slot has a lower index
			// than the active one.
			if (active_index < 0 || active_index > handler.index)
			{
				DelayedUpdateVisible();
			}
		}

		protected override void OnFailedToLoad(StatusListener handler)
		{
			base.OnFailedToLoad(handler);
			// Losing the active banner picks again at once instead of waiting out the minimum
			// time.
			if (active_index == handler.index)
			{
				UpdateVisible();
			}
		}

		void CancelDelayedUpdateVisible()
		{
			CoroutineHandler.Stop(update_visible_delayed);
			update_visible_delayed = null;
			// Resetting the time stamp keeps the next delayed update from being held back.
			last_shown_timestamp = 0;
		}

		void DelayedUpdateVisible()
		{
			if (update_visible_delayed == null)
			{
				// Example: for a banner shown at 10 s, a call at 12 s waits 3 s, and a call at 16
				// s runs at once. Only one delayed call is pending at a time.
				var time = last_shown_timestamp - Time.time + minimum_visible_time;
				if (time > 0)
				{
					// Not bound to the scene: a call stopped by a scene switch would keep its handle
					// and block every later one.
					update_visible_delayed = DelayedCallHandler.Invoke(this, UpdateVisible, time, false, true);
				}
				else
				{
					UpdateVisible();
				}
			}
		}
	}
}
