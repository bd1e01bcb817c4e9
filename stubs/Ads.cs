// Stand-ins for the ad SDKs (Unity Ads, AdMob, AppLovin, Leadbolt, Chartboost): nothing is fetched.
// A load, preload or cache call makes that network's ad ready; a show prints it and uses it up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static bool ready;

		/// <summary>
		/// Ready at once, unlike Unity Ads, which is ready only after an ad has loaded over the
		/// network.
		/// </summary>
		public static void Initialize(string gameId) => ready = true;

		public static bool IsReady() => ready;

		public static void Show()
		{
			Debug.Log("Unity Ads shows a video");
			ready = false;
		}
	}
}

namespace AppTrackerUnitySDK
{
	public static class AppTrackerAndroid
	{
		static HashSet<string> cached = new HashSet<string>();

		public static void startSession(string apiKey) { }

		public static void loadModuleToCache(string placement) => cached.Add(placement);

		public static bool isAdReady(string placement) => cached.Contains(placement);

		public static void loadModule(string placement)
		{
			Debug.Log("Leadbolt shows " + placement);
			cached.Remove(placement);
		}
	}
}

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static CBLocation Default = new CBLocation();
	}

	public static class Chartboost
	{
		static bool autoCache;
		static HashSet<string> cached = new HashSet<string>();

		public static void setAutoCacheAds(bool autoCacheAds) => autoCache = autoCacheAds;

		public static void cacheInterstitial(CBLocation location) => cached.Add("interstitial");

		public static void cacheMoreApps(CBLocation location) => cached.Add("more apps");

		public static bool hasInterstitial(CBLocation location) => cached.Contains("interstitial");

		public static bool hasMoreApps(CBLocation location) => cached.Contains("more apps");

		public static void showInterstitial(CBLocation location) => Show("interstitial");

		public static void showMoreApps(CBLocation location) => Show("more apps");

		// With auto-caching on, the shown ad is replaced at once.
		static void Show(string ad)
		{
			Debug.Log("Chartboost shows " + ad);
			if (!autoCache)
				cached.Remove(ad);
		}
	}
}

public static class GoogleMobileAd
{
	public static event Action OnInterstitialLoaded = delegate { }, OnInterstitialOpened = delegate { };

	public static void Init() { }

	public static void StartInterstitialAd() { }

	/// <summary>
	/// Raises the loaded event at once, while the real SDK raises it only after an ad has
	/// downloaded.
	/// </summary>
	public static void LoadInterstitialAd() => OnInterstitialLoaded();

	public static void ShowInterstitialAd()
	{
		Debug.Log("AdMob shows an interstitial");
		OnInterstitialOpened();
	}
}

public class GoogleMobileAdBanner { }

public static class AppLovin
{
	static bool ready;

	public static void InitializeSdk() { }

	public static void PreloadInterstitial() => ready = true;

	public static bool HasPreloadedInterstitial() => ready;

	public static void ShowInterstitial()
	{
		Debug.Log("AppLovin shows an interstitial");
		ready = false;
	}
}
