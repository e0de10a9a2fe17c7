/*
 * Manages two AdMob banners through one persistent component reached via the lazy Instance
 * property: a medium rectangle at the top and a smart banner at the bottom. Show creates and loads
 * a banner on first use and only shows it on later calls. Show, Hide and the loaded callbacks
 * share per-banner visibility flags, so a banner that finishes loading after Hide was called hides
 * itself. ResetAd and Init replace a banner. GetBannerHeight converts ad sizes from
 * density-independent units to pixels for layout.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class BannerAds : MonoBehaviour
{
	public enum BannerType { Medium, Small }

	/// <summary>
	/// Null until Init runs for that type; Show uses null to choose between creating a banner and
	/// only showing it.
	/// </summary>
	BannerView adMobMediumBanner;
	BannerView adMobSmallBanner;

	/// <summary>
	/// Requested visibility, set by Show and Hide even before a banner exists; the loaded callbacks
	/// read it to hide a banner the caller has not asked to show.
	/// </summary>
	bool isMediumBannerShow;
	bool isSmallBannerShow;

	private static BannerAds _instance = null;
	public static BannerAds Instance {
		get {
			// Unity's bool conversion on UnityEngine.Object treats a destroyed component as
			// missing, so a destroyed instance is looked up again or recreated.
			if (!_instance) {
				_instance = FindObjectOfType (typeof(BannerAds)) as BannerAds;
				if (!_instance) {
					// When none exists in the scene, a new GameObject hosts the component, and
					// Awake keeps it across scene loads.
					_instance = (new GameObject ("BannerAds")).AddComponent<BannerAds> ();
				}
			}
			return _instance;
		}
	}

	public void Init (BannerType bannerType)
	{
		if (bannerType == BannerType.Medium) {
			adMobMediumBanner = new BannerView (Define.AdMobMediumBannerKey, AdSize.MediumRectangle, AdPosition.Top);
			// Handlers are attached before LoadAd so the loaded callback can apply the visibility
			// flag.
			adMobMediumBanner.OnAdLoaded += OnMediumBannerLoaded;
			adMobMediumBanner.OnAdFailedToLoad += OnAdFailedToLoad;

			LoadAd (BannerType.Medium);
		} else if (bannerType == BannerType.Small) {
			Debug.Log ("init banner");
			// A previous small banner is destroyed before the field is overwritten, so repeated
			// Init calls leave one small native view.
			if (adMobSmallBanner != null) {
				adMobSmallBanner.Destroy ();
				Debug.Log ("instant not null");
			}

			Debug.Log ("start init");
			adMobSmallBanner = new BannerView (Define.AdMobSmallBannerKey, AdSize.SmartBanner, AdPosition.Bottom);
			adMobSmallBanner.OnAdLoaded += OnSmallBannerLoaded;
			adMobSmallBanner.OnAdFailedToLoad += OnAdFailedToLoad;

			LoadAd (BannerType.Small);
			Debug.Log ("end init");
		}
	}

	/// <summary>
	/// Same flow as Init, but requests go through LoadAdTest, which registers deviceId as a test
	/// device.
	/// </summary>
	public void InitTest (BannerType bannerType, string deviceId)
	{
		if (bannerType == BannerType.Medium) {
			adMobMediumBanner = new BannerView (Define.AdMobMediumBannerKey, AdSize.MediumRectangle, AdPosition.Top);
			adMobMediumBanner.OnAdLoaded += OnMediumBannerLoaded;
			adMobMediumBanner.OnAdFailedToLoad += OnAdFailedToLoad;

			LoadAdTest (BannerType.Medium, deviceId);
		} else if (bannerType == BannerType.Small) {
			Debug.Log ("init banner");
			if (adMobSmallBanner != null) {
				adMobSmallBanner.Destroy ();
				Debug.Log ("instant not null");
			}

			Debug.Log ("start init");
			adMobSmallBanner = new BannerView (Define.AdMobSmallBannerKey, AdSize.SmartBanner, AdPosition.Bottom);
			adMobSmallBanner.OnAdLoaded += OnSmallBannerLoaded;
			adMobSmallBanner.OnAdFailedToLoad += OnAdFailedToLoad;

			LoadAdTest (BannerType.Small, deviceId);
			Debug.Log ("end init");
		}
	}

	public float GetBannerHeight (BannerType bannerType)
	{
		if (bannerType == BannerType.Medium) {
			// Converts dp to pixels: at 320 dpi the factor is 2, so the 250 dp medium rectangle
			// height gives 500 px.
			return Screen.dpi / 160f * AdSize.MediumRectangle.Height; 
		} else if (bannerType == BannerType.Small) {
			// Screen height in dp picks the smart banner height: a 1920 px screen at 480 dpi is
			// 640 dp, which falls in the 50 dp band and returns 150 px.
			float heightSize = Screen.height / Screen.dpi * 160;

			if (heightSize <= 400) {
				heightSize = 32;
			} else if (heightSize <= 720) {
				heightSize = 50;
			} else {
				heightSize = 90;
			}

			return Screen.dpi / 160f * heightSize;
		}

		return 0;
	}

	public float GetBannerSizeRate ()
	{
		// Same dp-to-pixel factor GetBannerHeight uses, for callers scaling their own layout.
		return Screen.dpi / 160f;
	}

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	public void Show (BannerType bannerType)
	{
		if (bannerType == BannerType.Medium) {
			isMediumBannerShow = true;

			if (adMobMediumBanner != null) {
				adMobMediumBanner.Show ();
			} else {
				// With no banner yet, Init creates and loads one, and the flag set above keeps it
				// visible when loading finishes.
				Init (BannerType.Medium);
			}
		} else if (bannerType == BannerType.Small) {
			Debug.Log ("Show small banner");
			isSmallBannerShow = true;

			if (adMobSmallBanner != null) {
				adMobSmallBanner.Show ();
			} else {
				Init (BannerType.Small);
			}
		}
	}

	public void Hide (BannerType bannerType)
	{
		if (bannerType == BannerType.Medium) {
			isMediumBannerShow = false;

			// With no banner, only the flag is recorded, so a later Init loads the banner and the
			// loaded callback hides it.
			if (adMobMediumBanner != null) {
				adMobMediumBanner.Hide ();
			}
		} else if (bannerType == BannerType.Small) {
			isSmallBannerShow = false;

			if (adMobSmallBanner != null) {
				adMobSmallBanner.Hide ();
			}
		}
	}

	public void ResetAd (BannerType bannerType)
	{
		if (bannerType == BannerType.Medium) {
			if (adMobMediumBanner != null) {
				adMobMediumBanner.Destroy ();
			}

			Init (BannerType.Medium);
		} else if (bannerType == BannerType.Small) {
			if (adMobSmallBanner != null) {
				adMobSmallBanner.Destroy ();
			}

			Init (BannerType.Small);
		}
	}


	// -----adMob---------

	void LoadAd (BannerType bannerType)
	{
		// A plain request with no targeting, built fresh for each load.
		AdRequest request = new AdRequest.Builder ().Build ();

		if (bannerType == BannerType.Medium) {
			adMobMediumBanner.LoadAd (request);
		} else if (bannerType == BannerType.Small) {
			adMobSmallBanner.LoadAd (request);
		}
	}

	void LoadAdTest (BannerType bannerType, string deviceId)
	{
		AdRequest request = new AdRequest.Builder ().
			AddTestDevice (deviceId).
			Build ();

		if (bannerType == BannerType.Medium) {
			adMobMediumBanner.LoadAd (request);
		} else if (bannerType == BannerType.Small) {
			adMobSmallBanner.LoadAd (request);
		}
	}

	void OnMediumBannerLoaded (object sender, System.EventArgs args)
	{
		// sender is the BannerView that raised the event; it is hidden when visibility was not
		// requested.
		BannerView banner = (BannerView)sender;

		if (!isMediumBannerShow) {
			banner.Hide ();
		}

		Debug.LogError ("OnAdLoaded");
	}

	void OnSmallBannerLoaded (object sender, System.EventArgs args)
	{
		BannerView banner = (BannerView)sender;

		if (!isSmallBannerShow) {
			banner.Hide ();
		}

		Debug.LogError ("OnAdLoaded");
	}

	void OnAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		// Failures are only logged, and Show on an existing banner does not reload it, so another
		// load happens only through Init or ResetAd.
		Debug.LogError ("OnAdFailedToLoad" + args.Message);
	}
}
