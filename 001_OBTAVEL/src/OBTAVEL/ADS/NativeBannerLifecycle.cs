/*
 * Concrete native banner lifecycle that adds nothing to NativeBannerAdLifecycle; its constructor
 * is empty.
 */
using UnityEngine;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.ADS
{
    public class NativeBannerLifecycle : NativeBannerAdLifecycle
    {
     	public NativeBannerLifecycle()
        {
			
        }	 
    }
}
