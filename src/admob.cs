/*
 * Manages ads through the Google Mobile Ads plugin: on Start it initializes the SDK with the app
 * ID and requests an interstitial, and after 40 seconds of accumulated frame time it creates,
 * loads and shows a bottom smart banner, once per component. Both ad objects report to the same
 * logging handlers, and the banner is destroyed with the component.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class admob : MonoBehaviour
{
	#region Public Variable
    public BannerView bannerView;
    public InterstitialAd interAd;
	#endregion

	#region Private Variable
    private float delta;
    private bool bShowBanner;
	#endregion

	#region Private Function
    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {
        ShowFull();
    }

    // Update is called once per frame
    void Update()
    {
        delta = delta + Time.deltaTime;
        // bShowBanner latches so the banner is built only on the first frame past 40 seconds;
        // delta keeps growing afterwards, but nothing else reads it.
        if (delta >= 40)
        {
            if (bShowBanner == false)
            {
                bShowBanner = true;
                ShowBanner();
            }
        }
    }

    private void OnDestroy()
    {
        // bannerView stays null until the 40-second mark, hence the check.
        if (bannerView != null)
            bannerView.Destroy();
    }

    private void ShowBanner()
    {
        string adUint = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_UNIT_ID";	// 실제 광고
        bannerView = new BannerView(adUint, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.OnAdLoaded += this.OnAdLoaded;
        bannerView.OnAdFailedToLoad += this.OnAdFailedToLoad;
        bannerView.OnAdOpening += this.OnAdOpening;
        bannerView.OnAdClosed += this.OnAdClosed;
        bannerView.OnAdLeavingApplication += this.OnAdLeavingApplication;

        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("TEST_DEVICE_ID_1").AddTestDevice("TEST_DEVICE_ID_2").AddTestDevice("TEST_DEVICE_ID_3").Build ();
        bannerView.LoadAd(request);
        bannerView.Show();
    }

    private void ShowFull()
    {
        string appID = "ca-app-pub-XXXXXXXXXXXXXXXX~APP_ID";
        // Initialization runs first in Start, so it precedes both the interstitial request here
        // and the later banner request.
        MobileAds.Initialize(appID);

        string adUint = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_UNIT_ID";	// 실제 광고
        interAd = new InterstitialAd(adUint);
        interAd.OnAdLoaded += this.OnAdLoaded;
        interAd.OnAdFailedToLoad += this.OnAdFailedToLoad;
        interAd.OnAdOpening += this.OnAdOpening;
        interAd.OnAdClosed += this.OnAdClosed;
        interAd.OnAdLeavingApplication += this.OnAdLeavingApplication;
        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("TEST_DEVICE_ID_2").Build();
        interAd.LoadAd(request);
    }

    /// <summary>
    /// These handlers are shared by the banner and the interstitial and log only the event name, so
    /// the log does not say which ad raised the event.
    /// </summary>
    public void OnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("OnAdLoaded");
    }

    public void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("OnAdFailedToLoad");
    }

    public void OnAdOpening(object sender, EventArgs args)
    {
        Debug.Log("OnAdOpening");
    }

    public void OnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("OnAdClosed");
    }

    public void OnAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("OnAdLeavingApplication");
    }
	#endregion
}
