/*
 * Keeps one AdMob interstitial on a persistent singleton component. Init creates and loads it,
 * Show displays it only once loading has finished, and closing the ad starts a new load so the
 * next Show has one ready.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class InterstitialAds : MonoBehaviour {

	InterstitialAd adMobInterstitial;

	private static InterstitialAds _instance = null;
	public static InterstitialAds Instance
	{
		get
		{
			// Same lookup-or-create pattern as BannerAds.Instance.
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(InterstitialAds)) as InterstitialAds;
				if (!_instance)
				{
					_instance = (new GameObject("InterstitialAds")).AddComponent<InterstitialAds>();
				}
			}
			return _instance;
		}
	}

	public void Init()
	{
		// Each round start makes a new interstitial, so the one before it is released.
		if (adMobInterstitial != null)
			adMobInterstitial.Destroy();

		adMobInterstitial = new InterstitialAd(Define.AdMobInterstitialKey);

		adMobInterstitial.OnAdClosed += OnAdClosed;

		LoadAd ();
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Show()
	{
		// Before Init, or while an ad is still loading, Show does nothing.
		if (adMobInterstitial == null) {
			return;
		}

		if (adMobInterstitial.IsLoaded())
		{
			adMobInterstitial.Show();
		}
	}

	// -----adMob---------

	void OnAdClosed(object sender, System.EventArgs args)
	{
		// The closed ad object is reused for the next request.
		LoadAd ();
	}

	void LoadAd()
	{
		AdRequest request = new AdRequest.Builder().Build();
		adMobInterstitial.LoadAd(request);
	}
}
