// Stand-in for the Unity engine: only the members that src/ and example/ call, plus Engine, the
// loop Unity runs (frames, coroutines, collisions, scene loads) as plain static calls for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public override string ToString() => $"({x}, {y}, {z})";
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;

		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Searches inactive objects too, unlike Unity's FindObjectOfType, which skips them.
		/// </summary>
		public static T FindObjectOfType<T>() => Engine.objects.SelectMany(o => o.components.OfType<T>()).FirstOrDefault();
	}

	public class Component
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position, eulerAngles;

		/// <summary>
		/// Adds to each Euler angle, unlike Unity, which composes a rotation in local space; a turn
		/// about one axis from zero gives the same angles.
		/// </summary>
		public void Rotate(float x, float y, float z) => eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);

		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));
	}

	public class Canvas : Behaviour { }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
	}

	public enum RigidbodyConstraints { None, FreezeAll }

	public class AudioClip
	{
		public string name;
		public float length;
	}

	public static class AudioSource
	{
		/// <summary>
		/// Only logs, where Unity plays the clip through a temporary audio object at the point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("Playing " + clip.name + " at " + position);
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only, so values are lost when the program ends, unlike Unity, which saves
		/// PlayerPrefs between runs.
		/// </summary>
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key) => values.GetValueOrDefault(key);

		public static void SetInt(string key, int value) => values[key] = value;
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime;
	}

	public enum ScreenOrientation { Landscape }

	public static class Screen
	{
		public static ScreenOrientation orientation;
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application
	{
		// The game is built for Android; a host may set another platform.
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName { get; internal set; }

		public static int loadedLevel => Engine.BuildIndex(loadedLevelName);

		public static void LoadLevel(string name) => Engine.pending = name;

		public static void LoadLevel(int index) => LoadLevel(Engine.sceneNames[index]);

		public static void OpenURL(string url) => Debug.Log("Opening " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<string> sceneNames = new List<string>();
		internal static string pending;
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

		public static void RegisterScene(string name, Action build)
		{
			BuildIndex(name);
			builders[name] = build;
		}

		internal static int BuildIndex(string name)
		{
			if (!sceneNames.Contains(name))
				sceneNames.Add(name);
			return sceneNames.IndexOf(name);
		}

		// One frame: Start on new behaviours, then Update, then the coroutines that were waiting,
		// then a scene load asked for during the frame.
		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			List<IEnumerator> waiting = routines.Keys.ToList();
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours())
				Send(behaviour, "Update");
			foreach (IEnumerator routine in waiting)
				if ((routines[routine] -= Time.deltaTime) <= 0)
				{
					routines.Remove(routine);
					Step(routine);
				}
			if (pending != null)
			{
				Application.loadedLevelName = pending;
				pending = null;
				objects.Clear();
				routines.Clear();
				builders.GetValueOrDefault(Application.loadedLevelName)?.Invoke();
			}
		}

		public static void Collide(GameObject target, GameObject other)
		{
			foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, "OnCollisionEnter", new Collision { gameObject = other });
		}

		static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		internal static void Step(IEnumerator routine)
		{
			if (routine.MoveNext())
				routines[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0;
		}

		internal static object Send(object target, string message, params object[] args) =>
			target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}
}
