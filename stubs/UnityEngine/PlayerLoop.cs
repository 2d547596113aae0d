// Stand-in for the Unity engine: the player loop, time, input, screen and scene loading.
// Not the engine; it holds only what the game's scripts and the host example call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host calls RunFrame once a frame. Each live, enabled behaviour on an active object gets
	/// Start once, then Update every frame; one added during a frame starts on the next.
	/// </summary>
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();

		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.BeginFrame();

			List<MonoBehaviour> frame = new List<MonoBehaviour>(behaviours);
			foreach (MonoBehaviour b in frame)
			{
				if (Runs(b) && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in frame)
			{
				if (Runs(b) && b.started)
				{
					Call(b, "Update");
				}
			}

			Input.EndFrame();
			EndOfFrame();
		}

		/// <summary>Carries out the destroys and the scene load asked for since the last call.</summary>
		public static void EndOfFrame()
		{
			foreach (Object o in destroyQueue)
			{
				if (o is GameObject go)
				{
					go.DestroyNow();
				}
				else
				{
					o.destroyed = true;
				}
			}
			destroyQueue.Clear();

			string scene = SceneManagement.SceneManager.TakePending();
			if (scene != null)
			{
				foreach (GameObject go in objects)
				{
					go.DestroyNow();
				}
				objects.Clear();
				SceneManagement.SceneManager.sceneBuilder(scene);
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeSelf;
		}

		static void Call(MonoBehaviour b, string method)
		{
			MethodInfo m = null;
			for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				// The engine prints the exception and goes on with the loop.
				Console.WriteLine(e.InnerException);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float time { get; internal set; }
	}

	public static class Input
	{
		private static HashSet<int> down = new HashSet<int>();
		private static HashSet<int> up = new HashSet<int>();
		private static readonly HashSet<int> nextDown = new HashSet<int>();
		private static readonly HashSet<int> nextUp = new HashSet<int>();

		public static Vector3 mousePosition { get; set; }

		/// <summary>Host side: the button goes down on the next frame.</summary>
		public static void PressButton(int button)
		{
			nextDown.Add(button);
		}

		/// <summary>Host side: the button comes up on the next frame.</summary>
		public static void ReleaseButton(int button)
		{
			nextUp.Add(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down.Contains(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up.Contains(button);
		}

		internal static void BeginFrame()
		{
			down = new HashSet<int>(nextDown);
			up = new HashSet<int>(nextUp);
			nextDown.Clear();
			nextUp.Clear();
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 800;
	}

	public static class Mathf
	{
		public static int Abs(int value)
		{
			return Math.Abs(value);
		}

		public static float Clamp01(float value)
		{
			return Math.Clamp(value, 0f, 1f);
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		/// <summary>max is exclusive.</summary>
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Application
	{
		public static event Action quitting;

		public static void Quit()
		{
			if (quitting != null)
			{
				quitting();
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private static string pending;

		/// <summary>Host side: builds the named scene once the old one is destroyed.</summary>
		public static Action<string> sceneBuilder;

		/// <summary>Loads at the end of the frame, as in the engine.</summary>
		public static void LoadScene(string sceneName)
		{
			pending = sceneName;
		}

		internal static string TakePending()
		{
			string scene = pending;
			pending = null;
			return scene;
		}
	}
}
