// Stand-in for the Unity engine: vectors, colours, sprites, renderers, camera, audio, UI text.
// Not the engine; it holds only what the game's scripts and the host example call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	/// <summary>Placeholder art: a sprite holds no image.</summary>
	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class LineRenderer : Component
	{
		public bool enabled = true;
		public int positionCount;
		public float startWidth = 0.1f;
		public float endWidth = 0.1f;
		public Material material = new Material();
		private Vector3[] positions = new Vector3[0];

		public void SetPositions(Vector3[] points)
		{
			this.positions = (Vector3[])points.Clone();
		}
	}

	/// <summary>Orthographic only: orthographicSize is half the view's height in world units.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// The screen point's z is ignored and the camera's z is returned, unlike Unity, which
		/// places the point at screen.z units in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			float unitsPerPixel = 2 * this.orthographicSize / Screen.height;
			Vector3 p = this.transform.position;
			return new Vector3(p.x + (screen.x - Screen.width / 2f) * unitsPerPixel, p.y + (screen.y - Screen.height / 2f) * unitsPerPixel, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			float pixelsPerUnit = Screen.height / (2 * this.orthographicSize);
			Vector3 p = this.transform.position;
			// The z of the result is always 0 in this stub, unlike Unity, which returns the
			// point's depth in world units from the camera.
			return new Vector3(Screen.width / 2f + (world.x - p.x) * pixelsPerUnit, Screen.height / 2f + (world.y - p.y) * pixelsPerUnit, 0);
		}
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Unity creates clips through AudioClip.Create from sample counts and frequency, not from
		/// a name and a length in seconds.
		/// </summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	/// <summary>The stand-in sound device: Play prints the clip's name.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool playOnAwake = true;
		private bool playing;
		private float startTime;

		/// <summary>True until the clip's length of game time has passed, unless it loops.</summary>
		public bool isPlaying
		{
			get { return this.playing && (this.loop || Time.time < this.startTime + this.clip.length); }
		}

		public void Play()
		{
			this.playing = this.clip != null;
			this.startTime = Time.time;
			Console.WriteLine("sound: " + (this.clip == null ? "none" : this.clip.name));
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}
}
