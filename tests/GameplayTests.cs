/*
 * Tests the gameplay controller by driving it through the stub engine. Each test loads a level
 * through MadLevel, moves time forward in 0.1-second frames, and sends in collisions or button
 * calls. It then checks the screens, the timer, the coins, the saved completion flags and the ad
 * lines printed to the console. Play registers the scene and runs two frames, one to apply the
 * load and one to start the new scene, and Wait turns seconds into that many frames. Coins, time
 * scale, level data and ad readiness are static and carry over between tests, so tests compare
 * against values read first and put shared level data back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using AppTrackerUnitySDK;
using ChartboostSDK;
using MadLevelManager;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The game's state is static (PlayerPrefs, Time, the ad networks, MadLevel), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameplayTests
{
	gameplay game;
	/// <summary>
	/// The console lines the ad stubs print; Inapp is Leadbolt's "inapp" placement.
	/// </summary>
	const string UnityAd = "Unity Ads shows a video", AdMob = "AdMob shows an interstitial", Inapp = "Leadbolt shows inapp";

	/// <summary>
	/// The controller uses the car at index inappurchase.count, so a test that changes count must
	/// reset it to 0.
	/// </summary>
	GameObject Car => game.playerCars[inappurchase.count];
	/// <summary>
	/// Coins keep growing from test to test, so tests compare with a count read before acting.
	/// </summary>
	static int Coins => PlayerPrefs.GetInt("Totalscore");
	// success, failed, paused, controls, time scale
	string Screens => $"{game.success.enabled} {game.failed.enabled} {game.paused.enabled} {game.CarControls.activeSelf} {Time.timeScale}";

	// Loads the level through MadLevel, as the level select screen does.
	void Play(string level)
	{
		// Registering again only replaces the builder; the scene keeps the index it got first.
		Engine.RegisterScene("gameplay", GameplayScene.Build);
		MadLevel.LoadLevelByName(level);
		Settle();
	}

	// A scene asked for loads at the end of a frame and starts in the next.
	void Settle()
	{
		// The first frame applies the pending load and builds the scene; the second runs Start on
		// the new behaviours.
		Engine.Frame(0);
		Engine.Frame(0);
		// Looked up after both frames, because the old controller's objects are gone once the
		// scene reloads.
		game = GameObject.FindObjectOfType<gameplay>();
	}

	static void Wait(float seconds)
	{
		// Rounds to whole frames of 0.1 s, so 2.3 s gives 23 frames and 0.1 s gives one.
		for (int i = 0; i < Math.Round(seconds * 10); i++)
			Engine.Frame(0.1f);
	}

	void Hit(GameObject other)
	{
		// The collision reaches the car's scripts first; the frame after it lets their Update
		// react.
		Engine.Collide(Car, other);
		Wait(0.1f);
	}

	/// <summary>
	/// Only the level's own parking is active, so First finds it.
	/// </summary>
	void Complete() => Hit(game.parkings.First(p => p.activeSelf));

	void HitGround() => Hit(new GameObject("ground") { tag = "Ground" });

	/// <summary>
	/// Gives the indexes of active objects, for example {1} when only the second of two cars is
	/// active.
	/// </summary>
	static int[] Active(GameObject[] objects) => Enumerable.Range(0, objects.Length).Where(i => objects[i].activeSelf).ToArray();

	static string Capture(Action action)
	{
		// Console.Out is put back in finally, so a throwing action still leaves later output on
		// screen.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); } finally { Console.SetOut(console); }
		return output.ToString().Trim();
	}

	static void DrainAds()
	{
		// With auto-caching off, each Chartboost show removes its ad instead of keeping it ready.
		Chartboost.setAutoCacheAds(false);
		// One show per network and placement empties its readiness; the output is thrown away so
		// later captures start with no ad ready.
		Capture(() => {
			Advertisement.Show(); AppLovin.ShowInterstitial(); allAds.adMobInt();
			AppTrackerAndroid.loadModule("inapp"); AppTrackerAndroid.loadModule("video");
			Chartboost.showInterstitial(CBLocation.Default); Chartboost.showMoreApps(CBLocation.Default);
		});
	}

	[Fact]
	public void StartLevelActivatesItsParkingAndPlacesTheChosenCar()
	{
		for (int n = 1; n <= 12; n++)
		{
			Play("Level " + n);
			// Level n activates only parking n-1, for example parkings[4] for level 5.
			Assert.Equal(new[] { n - 1 }, Active(game.parkings));
			// Level 1 leaves the car at the origin; level 3, for example, moves it to locations[1]
			// at (20, 0, 0).
			Assert.Equal(n == 1 ? new Vector3() : game.locations[n - 2].transform.position, Car.transform.position);
			// Only level 6 turns the car 90 degrees about y.
			Assert.Equal(n == 6 ? 90 : 0, Car.transform.eulerAngles.y);
			// The values are success, failed and paused screens, controls shown and time scale: a
			// fresh level shows only the controls and runs at normal speed.
			Assert.Equal("False False False True 1", Screens);
		}
		// With car 1 chosen, only car 1 and its camera are active; count is reset before the
		// assert so that a failure cannot leak the choice into later tests.
		inappurchase.count = 1;
		Play("Level 2");
		inappurchase.count = 0;
		Assert.Equal(new[] { 1, 1 }, Active(game.playerCars).Concat(Active(game.Carcameras)));
	}

	[Fact]
	public void HudShowsCoinsAndWholeSecondsLeft()
	{
		Play("Level 1");
		// Adds 7 coins directly; both score texts must show the new total after a few frames.
		PlayerPrefs.SetInt("Totalscore", Coins + 7);
		// 23 frames take 2.3 s off 300, and 297.7 is shown as 297.
		Wait(2.3f);
		Assert.Equal(Coins + " " + Coins + " 297", game.txtscore.text + " " + game.successScore.text + " " + game.TxtTimer.text);
	}

	[Fact]
	public void ParkingCompletesTheLevelOnce()
	{
		Play("Level 3");
		int coins = Coins;
		Complete();
		// Parking hides the controls at once, before any result screen appears.
		Assert.Equal("False False False False 1", Screens);
		Assert.False(game.parkings[2].activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Level 3_completed"));
		Wait(6);
		// After 6 s the success screen shows and the timer still reads 300, because time stopped
		// counting once the car parked.
		Assert.Equal("True False False False 1 300", Screens + " " + game.TxtTimer.text);
		Assert.Equal(RigidbodyConstraints.FreezeAll, Car.GetComponent<Rigidbody>().constraints);
		// Parking with no time spent pays 1500 coins.
		Assert.Equal(coins + 1500, Coins);
	}

	[Fact]
	public void RewardFallsWithTheSecondsLeft()
	{
		// Pairs of seconds spent before parking and the coins paid, for example 170 s gives 1300
		// and 230 s gives 800.
		foreach (var (spent, reward) in new[] { (170, 1300), (190, 1200), (210, 1000), (230, 800) })
		{
			Play("Level 4");
			int coins = Coins;
			// One long frame takes all the spent seconds off the timer at once.
			Engine.Frame(spent);
			Complete();
			Assert.Equal(coins + reward, Coins);
		}
	}

	[Fact]
	public void GroundTimeoutAndLowHealthFail()
	{
		Play("Level 1");
		HitGround();
		// Touching the ground fails at once and hides the controls.
		Assert.Equal("False True False False 1", Screens);
		Play("Level 1");
		// One 301-second frame runs the 300-second timer out; failing this way stops time and
		// leaves the controls shown.
		Engine.Frame(301);
		Assert.Equal("False True False True 0", Screens);
		Play("Level 1");
		// Each scoreMinus costs health; the level must fail on the fifth hit and not before.
		for (int hit = 1; hit <= 5; hit++)
		{
			Assert.False(game.failed.enabled);
			game.scoreMinus = true;
			Wait(0.1f);
		}
		Assert.Equal("False True False True 0", Screens);
	}

	[Fact]
	public void SuccessAndFailureExcludeEachOther()
	{
		Play("Level 1");
		Complete();
		Wait(1);
		// Once success has shown, dropping health to zero no longer fails the level.
		game.health = 0;
		Wait(0.1f);
		Assert.Equal("True False False False 1", Screens);
		Play("Level 1");
		Complete();
		// Touching the ground right after parking, before the success screen appears, fails the
		// level instead.
		HitGround();
		Wait(1);
		Assert.Equal("False True False False 1", Screens);
	}

	[Fact]
	public void RewardVideoOfferHidesTheControls()
	{
		Play("Level 1");
		Parking.watchVideoCanvasTrig = true;
		Wait(0.1f);
		// The offer flag is consumed in one frame and turns into the reward-video state with the
		// controls hidden.
		Assert.True(game.NextLevelRewardVideo && !game.CarControls.activeSelf && !Parking.watchVideoCanvasTrig);
	}

	[Fact]
	public void NextLevelShowsAnAdThenLoadsTheNextLevel()
	{
		Play("Level 6");
		Complete();
		Wait(1);
		// The Unity ad shows at once and the success screen closes; the next level is requested
		// later, so the arguments still read L6 after 1.9 s and L7 after 2.1 s.
		Assert.Equal(UnityAd, Capture(game.nextlevel));
		Assert.False(game.success.enabled);
		Wait(1.9f);
		Assert.Equal("L6", MadLevel.arguments);
		Wait(0.2f);
		Assert.Equal("gameplay L7", Application.loadedLevelName + " " + MadLevel.arguments);
	}

	string NextFrom(string level, bool completed)
	{
		Play(level);
		if (completed)
			Complete();
		game.nextlevel();
		Wait(2.1f);
		return Application.loadedLevelName;
	}

	[Fact]
	public void NextLevelPrefersAnExtensionAndFallsBackToLevelSelect()
	{
		// Gives level 12 an extension so that next level goes to it; the finally block restores
		// the shared configuration.
		MadLevelConfiguration.Level last = MadLevel.activeConfiguration.FindLevelByName("Level 12");
		last.extensions = new[] { "bonus" };
		try { Assert.Equal("bonus", NextFrom("Level 12", true)); }
		finally { last.extensions = new string[0]; }
		Assert.Equal("levelselect", NextFrom("Level 12", true));
		// Asking for the next level without having parked also falls back to level select.
		Assert.Equal("levelselect", NextFrom("Level 2", false));
	}

	[Fact]
	public void LevelSelectPrefersMainLevelThenTheGroupsOtherLevel()
	{
		Play("Level 3");
		game.LoadLevelSelectScreen();
		Engine.Frame(0);
		Assert.Equal("levelselect", Application.loadedLevelName);
		var levels = MadLevel.activeConfiguration.levels;
		// The first configured level is taken as the level-select entry; once it is removed the
		// call only logs an error, and it goes back at index 0.
		var select = levels[0];
		// A level named MainLevel, when present, is chosen over the level-select entry.
		var main = new MadLevelConfiguration.Level { name = "MainLevel", sceneName = "main", extensions = new string[0] };
		levels.Add(main);
		game.LoadLevelSelectScreen();
		Engine.Frame(0);
		Assert.Equal("main", Application.loadedLevelName);
		levels.Remove(main);
		levels.Remove(select);
		Play("Level 3");
		try { Assert.StartsWith("Error", Capture(game.LoadLevelSelectScreen)); }
		finally { levels.Insert(0, select); }
	}

	[Fact]
	public void RestartShowsAnAdAndReloadsTheLevel()
	{
		Play("Level 3");
		Wait(5);
		game.pause();
		// Restart shows a Unity ad and then reloads the level, even from pause.
		Assert.Equal(UnityAd, Capture(game.Restart));
		gameplay old = game;
		Settle();
		Assert.NotSame(old, game);
		// The reload brings a new controller with the timer back at 300 and time scale 1.
		Assert.Equal("False False False True 1 300 L3", Screens + " " + game.TxtTimer.text + " " + MadLevel.arguments);
	}

	[Fact]
	public void PauseFreezesTimeAndResumeRestoresIt()
	{
		Play("Level 1");
		game.pause();
		Wait(2);
		// While paused, 2 s of frames do not lower the timer.
		Assert.Equal("False False True True 0 300", Screens + " " + game.TxtTimer.text);
		game.Resume();
		Wait(1.5f);
		// 1.5 s after resume the timer reads 298.5 and shows 298.
		Assert.Equal("False False False True 1 298", Screens + " " + game.TxtTimer.text);
	}

	[Fact]
	public void MainMenuLoadsAndRateUsOpensTheMarketPage()
	{
		Play("Level 1");
		Assert.Contains("market://details?id=" + allAds.PACKAGE_NAME, Capture(game.rateus));
		game.mainmenu();
		Engine.Frame(0);
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}

	[Fact]
	public void CamSwitchMovesTheActiveCameraRoundItsViews()
	{
		Play("Level 1");
		VehicleCamera camera = game.Carcameras[0].GetComponent<VehicleCamera>();
		// Two switches go to "inside" and then wrap back to "behind"; the trigger is cleared each
		// time.
		foreach (int view in new[] { 1, 0 })
		{
			game.CamSwitch();
			Wait(0.1f);
			Assert.Equal(camera.cameraSwitchView[view].position, camera.transform.position);
			Assert.False(VehicleCamera.camSwitchTrig);
		}
	}

	[Fact]
	public void HornPlaysThenTheCivilianComesOut()
	{
		Play("Level 1");
		Assert.StartsWith("Playing horn at", Capture(game.BellBtn));
		// The civilian is still inactive after 14 frames and active after the 15th.
		Wait(1.4f);
		Assert.False(game.civilian.activeSelf);
		Wait(0.1f);
		Assert.True(game.civilian.activeSelf);
	}

	[Fact]
	public void SceneStartLoadsEveryNetworkOnAndroidAndOnlyUnityAdsElsewhere()
	{
		// Draining first means any readiness found later comes only from the scene starting.
		DrainAds();
		Application.platform = RuntimePlatform.IPhonePlayer;
		Play("Level 1");
		AppTrackerAndroid.loadModuleToCache("inapp");
		AppTrackerAndroid.loadModuleToCache("video");
		string shown = Capture(() => { allAds.leadboltAds(); allAds.leadboltVideoAds(); allAds.adMobInt(); allAds.chartboostAdsInter(); });
		Application.platform = RuntimePlatform.Android;
		// On iPhone only Unity Ads gets ready, and the helpers for other networks show nothing
		// even with Leadbolt cached.
		Assert.True(Advertisement.IsReady() && !AppLovin.HasPreloadedInterstitial() && shown == "");
		Play("Level 1");
		// Back on Android, starting the level preloads every network.
		Assert.True(AppLovin.HasPreloadedInterstitial() && AppTrackerAndroid.isAdReady("inapp") && AppTrackerAndroid.isAdReady("video")
			&& Chartboost.hasInterstitial(CBLocation.Default) && Chartboost.hasMoreApps(CBLocation.Default));
		Assert.Equal(AdMob, Capture(allAds.adMobInt));
	}

	[Fact]
	public void EachAdHelperShowsTheFirstReadyNetworkInItsOrder()
	{
		// Each row gives a helper, its output with every network loaded, and its output on a
		// second call once the first ad has been used; "" means nothing was shown.
		var helpers = new (Action show, string first, string second)[] {
			(allAds.adMobIntWithUnity, UnityAd, AdMob), (allAds.leadboltWithUnity, UnityAd, Inapp),
			(allAds.appLovinAd, "AppLovin shows an interstitial", Inapp), (allAds.unityAds, UnityAd, Inapp),
			(allAds.adMobInt, AdMob, ""), (allAds.leadboltAds, Inapp, ""), (allAds.leadboltVideoAds, "Leadbolt shows video", ""),
			(allAds.chartboostAdsInter, "Chartboost shows interstitial", "Chartboost shows interstitial"),
			(allAds.CBMoreAppsAds, "Chartboost shows more apps", "Chartboost shows more apps") };
		foreach (var (show, first, second) in helpers)
		{
			DrainAds();
			allAds.LoadAdsInterstitial();
			Assert.Equal(first, Capture(show));
			Assert.Equal(second, Capture(show));
			DrainAds();
			// With every network drained, no helper shows anything.
			Assert.Equal("", Capture(show));
		}
	}
}
