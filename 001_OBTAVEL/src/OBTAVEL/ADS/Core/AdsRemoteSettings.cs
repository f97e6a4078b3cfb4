/*
 * Turns server mediation lists, given per ad type as arrays of MediationInfo, into the index form
 * of AdsSettingsData. ParseAndOverwriteTo gathers the distinct entries of all three lists plus the
 * fallback from CreateOBTAVELTargetLow into a set and copies it into data.providers. GenerateOrder
 * then rewrites each list as indices into that array, with the fallback's index appended.
 */
using System;
using System.Collections.Generic;

namespace OBTAVEL.ADS.Core
{
	[Serializable]
	public class AdsRemoteSettings   // Server mediation info
	{
		public MediationInfo[] Banner;
		public MediationInfo[] Interstitial;
		public MediationInfo[] Rewarded;
		public string Location;


		/// <summary>
		/// When all three lists are empty, the providers are the fallback alone and every order is
		/// empty.
		/// </summary>
		internal void ParseAndOverwriteTo(AdsSettingsData data)
		{
			HashSet<MediationInfo> providers = null;
			AddUniqueProviders(Banner, ref providers);
			AddUniqueProviders(Interstitial, ref providers);
			AddUniqueProviders(Rewarded, ref providers);
			if (providers == null)
				providers = new HashSet<MediationInfo>();
			// The fallback is added after the lists so it is present even when no list names it;
			// the set keeps one copy if a list already does.
			var target_low_info = MediationInfo.CreateOBTAVELTargetLow();
			providers.Add(target_low_info);

			data.providers = new MediationInfo[providers.Count];
			providers.CopyTo(data.providers);

			int target_index = -1;
			for (int i = data.providers.Length - 1; i >= 0; i--)
			{
				if (target_low_info.Equals(data.providers[i]))
				{
					target_index = i;
					break;
				}
			}
			data.Banner = GenerateOrder(Banner, data.providers, target_index);
			data.Interstitial = GenerateOrder(Interstitial, data.providers, target_index);
			data.Rewarded = GenerateOrder(Rewarded, data.providers, target_index);

			data.Location = Location;
		}

		/// <summary>
		/// Each entry becomes the index of its first equal provider, or stays 0 if none matches;
		/// e.g. order [A, B] with providers [B, A, F] and append_index 2 gives [1, 0, 2].
		/// </summary>
		static private int[] GenerateOrder(MediationInfo[] order, MediationInfo[] providers, int append_index)
		{
			if (order == null || order.Length == 0)
				return new int[] { };

			int order_len = order.Length;
			// The fallback is appended when it was found (append_index > -1), at any slot.
			int len = append_index > -1 ? order_len + 1 : order_len;
			int[] result = new int[len];
			for (int i = 0; i < order_len; i++)
			{
				var info = order[i];
				for (int j = 0; j < providers.Length; j++)
				{
					if (info.Equals(providers[j]))
					{
						result[i] = j;
						break;
					}
				}
			}
			if (append_index > -1)
				result[order_len] = append_index;
			return result;
		}

		static private void AddUniqueProviders(MediationInfo[] source, ref HashSet<MediationInfo> result)
		{
			if (source != null && source.Length > 0)
			{

				if (result == null)
					result = new HashSet<MediationInfo>(source);
				else
					for (int i = 0; i < source.Length; i++)
					{
						result.Add(source[i]);
					}
			}
		}




	}
}
