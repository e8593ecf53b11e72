// Stand-in for the ad service component (AdManager). The ad service is not rebuilt and no ads are
// fetched: it keeps whether the banner is shown and whether an interstitial is loaded, and prints
// every call it gets.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Height of the banner in screen pixels; set by the host.
    /// </summary>
    public float bannerHeight = 100f;

    private bool m_bannerVisible;
    private bool m_interstitialLoaded;

    public void ShowBanner()
    {
        Debug.Log(m_bannerVisible ? "[ads] show banner (already shown)" : "[ads] show banner");
        m_bannerVisible = true;
    }

    public void HideBanner()
    {
        Debug.Log(m_bannerVisible ? "[ads] hide banner" : "[ads] hide banner (not shown)");
        m_bannerVisible = false;
    }

    public void LoadInterstitial()
    {
        Debug.Log(m_interstitialLoaded ? "[ads] load interstitial (already loaded)" : "[ads] load interstitial");
        m_interstitialLoaded = true;
    }

    /// <summary>
    /// Shows a loaded interstitial, which is then used up.
    /// </summary>
    public void ShowInterstitial()
    {
        if (m_interstitialLoaded)
        {
            Debug.Log("[ads] show interstitial");
            m_interstitialLoaded = false;
        }
        else
        {
            Debug.Log("[ads] show interstitial: none loaded");
        }
    }
}
