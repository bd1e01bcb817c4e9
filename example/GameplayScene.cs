/*
 * Builds the objects of the gameplay scene when the engine loads it. It creates a controller with
 * its text and canvas fields filled, two cars that each get a parking script and a camera with two
 * view points, twelve tagged parking spots, eleven start locations and an ad object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Builds what the Unity scene "gameplay" holds for the scripts, with every field they read wired.
public static class GameplayScene
{
	public static void Build()
	{
		gameplay game = new GameObject("controller").AddComponent<gameplay>();
		game.txtscore = Make<Text>("txtscore");
		game.successScore = Make<Text>("successScore");
		game.TxtTimer = Make<Text>("TxtTimer");
		game.success = Make<Canvas>("success");
		game.failed = Make<Canvas>("failed");
		game.paused = Make<Canvas>("paused");
		game.ScoreAndTime = Make<Canvas>("ScoreAndTime");
		game.CarControls = new GameObject("CarControls");
		game.otherClip = new AudioClip { name = "horn", length = 1.5f };
		game.civilian = new GameObject("civilian");
		// Starts inactive; the tests expect it to become active only after 1.5 seconds of frames
		// following the horn.
		game.civilian.SetActive(false);
		game.playerCars = Enumerable.Range(0, 2).Select(i => Make<Rigidbody>("car" + i).gameObject).ToArray();
		game.Carcameras = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			game.playerCars[i].AddComponent<Parking>();
			VehicleCamera camera = Make<VehicleCamera>("camera" + i);
			camera.cameraSwitchView = new[] { At("behind", 0, 3, -8), At("inside", 0, 1, 0) };
			// Each camera starts at view 0, the index VehicleCamera steps from, so the first
			// switch moves it to "inside".
			camera.transform.position = camera.cameraSwitchView[0].position;
			game.Carcameras[i] = camera.gameObject;
		}
		// Parking n stands at (10n, 0, 50), so parking3, which is parkings[2], is at (30, 0, 50).
		game.parkings = Enumerable.Range(1, 12).Select(i => At("parking" + i, i * 10, 0, 50).gameObject).ToArray();
		foreach (GameObject parking in game.parkings)
			parking.tag = "Place1";
		// Location i stands at (10i, 0, 0); the tests expect level n of 2 or more to put the car
		// at locations[n-2], so level 3 uses location2 at (20, 0, 0).
		game.locations = Enumerable.Range(1, 11).Select(i => At("location" + i, i * 10, 0, 0).gameObject).ToArray();
		new GameObject("ads").AddComponent<allAds>();
	}

	static T Make<T>(string name) where T : Component, new()
	{
		return new GameObject(name).AddComponent<T>();
	}

	static Transform At(string name, float x, float y, float z)
	{
		Transform point = new GameObject(name).transform;
		point.position = new Vector3(x, y, z);
		return point;
	}
}
