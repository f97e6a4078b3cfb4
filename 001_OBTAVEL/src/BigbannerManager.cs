using UnityEngine;
using UnityEngine.UI;

public class BigbannerManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The listener is added in code, so the button needs no inspector wiring.
        GetComponent<Button>().onClick.AddListener(Close);
        // The small banner is closed before the big native advert is shown and loaded.
        SochoSdk.Instance.CloseBanner();
        SochoSdk.Instance.ShowBigNativeBottom();
        SochoSdk.Instance.LoadBigNativeNormal();
    }
    public void Close()
    {
        // Swaps back to the bottom banner, then hides this object.
        SochoSdk.Instance.CloseBigNative();
        SochoSdk.Instance.ShowBannerBottom();
        Invoke("DelayCloseBig", 1f);
        this.gameObject.SetActive(false);
    }
    void DelayCloseBig()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
