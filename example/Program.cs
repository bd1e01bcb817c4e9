// Does Unity's part for the gameplay scripts: loads scenes, runs frames, delivers the car's
// collisions and clicks the buttons typed, one command a line.
using System;
using System.Linq;
using System.Reflection;
using MadLevelManager;
using UnityEngine;

Engine.RegisterScene("gameplay", GameplayScene.Build);
MadLevel.LoadLevelByName("Level 1");
Engine.Frame(0);
Engine.Frame(0);
Console.WriteLine(Status(GameObject.FindObjectOfType<gameplay>()));
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] words = line.Trim().Split(' ', 2);
	gameplay game = GameObject.FindObjectOfType<gameplay>();
	MethodInfo button = typeof(gameplay).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
	int frames = 1;
	try
	{
		if (words[0] == "wait")
			frames = (int)Math.Round(float.Parse(words[1]) / 0.1f);
		else if (words[0] == "play")
			MadLevel.LoadLevelByName(words[1]);
		else if (words[0] == "park" && game != null)
			Engine.Collide(ActiveOf(game.playerCars), ActiveOf(game.parkings));
		else if (words[0] == "ground" && game != null)
			Engine.Collide(ActiveOf(game.playerCars), new GameObject("ground") { tag = "Ground" });
		else if (button != null && game != null)
			button.Invoke(game, null);
		else
			Console.WriteLine("Unknown command in this scene: " + line);
		for (int i = 0; i < frames; i++)
			Engine.Frame(0.1f);
		// A scene loaded at the end of a frame starts in the next one; run it so the status shows it.
		if (GameObject.FindObjectOfType<gameplay>() != game)
			Engine.Frame(0);
	}
	catch (Exception e)
	{
		Console.WriteLine("Error: " + e.GetBaseException().Message);
	}
	Console.WriteLine(Status(GameObject.FindObjectOfType<gameplay>()));
}

static GameObject ActiveOf(GameObject[] objects)
{
	return objects.FirstOrDefault(o => o.activeSelf);
}

static string Status(gameplay game)
{
	string status = $"[{Application.loadedLevelName}] {MadLevel.currentLevelName} ({MadLevel.arguments})";
	if (game == null)
		return status;
	Transform car = ActiveOf(game.playerCars).transform;
	return status + $" timer {game.TxtTimer.text} coins {game.txtscore.text}/{game.successScore.text} health {game.health}"
		+ $" success {game.success.enabled} failed {game.failed.enabled} paused {game.paused.enabled} controls {game.CarControls.activeSelf}"
		+ $" civilian {game.civilian.activeSelf} car {car.position} turn {car.eulerAngles} camera {ActiveOf(game.Carcameras).transform.position}";
}
