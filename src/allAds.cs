/*
 * Static helpers set up several ad networks and show an interstitial from whichever one has an ad
 * ready, falling back to a second network when the first has none. Start on the attached component
 * calls LoadAdsInterstitial, which must run before any show helper so the networks are initialized
 * and caching. A static flag, set when a GoogleMobileAd interstitial loads and cleared when one
 * opens, gates the AdMob paths. Every show helper checks readiness first and does nothing when no
 * ad is ready.
 */
using UnityEngine;
using ChartboostSDK;
using AppTrackerUnitySDK;
using UnityEngine.Advertisements;

public class allAds : MonoBehaviour {
    public static string PACKAGE_NAME = "com.lorletor.platform.crazy.car.climb";

    public static string GAME_FULLNAME = "Pltatform Crazy Car Climb";

    public static string MORE_APPS_URL = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID";

    private GoogleMobileAdBanner banner2;
	/// <summary>
	/// Static so every static show helper can read it without an instance; false until the first
	/// loaded event.
	/// </summary>
	private static bool IsInterstisialsAdReady;

    // Use this for initialization
    void Start()
    {
        LoadAdsInterstitial();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void LoadAdsInterstitial()
    {

        Advertisement.Initialize("UNITY_ADS_GAME_ID");

        // Only Unity Ads is set up off Android, so elsewhere the flag never turns true and the
        // AdMob paths stay silent.
        if(Application.platform == RuntimePlatform.Android){

            GoogleMobileAd.Init ();

            GoogleMobileAd.OnInterstitialLoaded += OnInterstisialsLoaded;
            GoogleMobileAd.OnInterstitialOpened += OnInterstisialsOpen;

            GoogleMobileAd.StartInterstitialAd ();
            GoogleMobileAd.LoadInterstitialAd ();

            AppLovin.InitializeSdk ();
            AppLovin.PreloadInterstitial ();

            AppTrackerAndroid.startSession("LEADBOLT_API_KEY");

            AppTrackerAndroid.loadModuleToCache ("inapp");
            AppTrackerAndroid.loadModuleToCache ("video");

            // Ads are cached at startup so the show helpers' readiness checks can succeed later.
            Chartboost.setAutoCacheAds(true);
            Chartboost.cacheInterstitial(CBLocation.Default);
            Chartboost.cacheMoreApps(CBLocation.Default);


        }

    }

    private static void OnInterstisialsLoaded ()
	{

		IsInterstisialsAdReady = true;
	}

	private static void OnInterstisialsOpen ()
	{
		// Cleared on open so a second call cannot show the same interstitial again; only a later
		// loaded event sets it back.
		IsInterstisialsAdReady = false;
	}

    private void OnInterstitialLoaded() 
    {
        Debug.Log("OnInterstitialLoaded catched with C# Actions usage");
    }

    public static void adMobInt()
    {

        if(IsInterstisialsAdReady){
			GoogleMobileAd.ShowInterstitialAd ();
		}
    }

    public static void adMobIntWithUnity()
    {
        // Unity Ads takes priority and AdMob is tried only as a fallback, so at most one ad shows
        // per call.
        if(Advertisement.IsReady ()){
			Advertisement.Show ();
		} else {
			if(IsInterstisialsAdReady){
				GoogleMobileAd.ShowInterstitialAd ();
			}
		}
    }

    public static void leadboltWithUnity()
    {
        if(Advertisement.IsReady ()){
			Advertisement.Show ();
		} else {
			// The "inapp" module was cached in LoadAdsInterstitial; loadModule runs only when
			// isAdReady reports it.
			if(AppTrackerAndroid.isAdReady("inapp")){
				AppTrackerAndroid.loadModule ("inapp");
			}
		}
    }

    public static void appLovinAd()
    {
        // AppLovin comes first, with the "inapp" module as fallback.
        if (AppLovin.HasPreloadedInterstitial ()) {
			AppLovin.ShowInterstitial (); 
		} else {
			if(AppTrackerAndroid.isAdReady("inapp")){
				AppTrackerAndroid.loadModule ("inapp");
			}
		}
    }

    public static void leadboltAds()
    {
        // Returns without effect on platforms other than Android.
        if (Application.platform == RuntimePlatform.Android){

            if(AppTrackerAndroid.isAdReady("inapp")){
                AppTrackerAndroid.loadModule ("inapp");
            }
        
        }
    }

   public static void leadboltVideoAds()
    {
        if (Application.platform == RuntimePlatform.Android){

            // Uses the "video" module cached at startup, separate from "inapp".
            if(AppTrackerAndroid.isAdReady("video")){
                AppTrackerAndroid.loadModule ("video");
            }
        
        }
    }

    public static void unityAds()
    {
        if(Advertisement.IsReady ()){
			Advertisement.Show ();
		} else {
			if(AppTrackerAndroid.isAdReady("inapp")){
				AppTrackerAndroid.loadModule ("inapp");
			}
		}
    }

    public static void chartboostAdsInter()
    {
        if(Chartboost.hasInterstitial(CBLocation.Default)) 
        {      
            Chartboost.showInterstitial(CBLocation.Default);
        }
    }

    public static void CBMoreAppsAds()
    {

        // Shows the more-apps page only when one is cached for the default location.
        if(Chartboost.hasMoreApps(CBLocation.Default)) {      
            Chartboost.showMoreApps(CBLocation.Default);
        }

    }

}
