/*
 * Shows the bottom banner through the SochoSdk singleton each time this object is enabled.
 */
using UnityEngine;

public class Addbanner : MonoBehaviour
{
    void OnEnable()
    {
        SochoSdk.Instance.ShowBannerBottom();
    }
}
