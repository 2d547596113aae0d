// Stand-in for the Unity engine: the object model (objects, components, transforms).
// Not the engine; it holds only what the game's scripts and the host example call.
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable 660, 661
	public class Object
	{
		internal bool destroyed;

		public string name;

		/// <summary>Takes effect at the end of the frame, as in the engine.</summary>
		public static void Destroy(Object obj)
		{
			PlayerLoop.destroyQueue.Add(obj);
		}

		/// <summary>The live behaviours of type T, in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (MonoBehaviour b in PlayerLoop.behaviours)
			{
				if (b is T t && !b.destroyed)
				{
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}
	}
#pragma warning restore 660, 661

	public class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject()
		{
			PlayerLoop.objects.Add(this);
			this.transform = this.AddComponent<Transform>();
		}

		public Transform transform { get; private set; }

		public bool activeSelf
		{
			get { return this.active; }
		}

		public void SetActive(bool value)
		{
			this.active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			this.components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				PlayerLoop.behaviours.Add(behaviour);
			}
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in this.components)
			{
				if (c is T t && !c.destroyed)
				{
					return t;
				}
			}
			return null;
		}

		internal void DestroyNow()
		{
			this.destroyed = true;
			foreach (Component c in this.components)
			{
				c.destroyed = true;
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return this.gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return this.gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	/// <summary>Position only: the world position is the parent's plus the local one.</summary>
	public class Transform : Component
	{
		private Vector3 local;
		private Transform parentTransform;

		public Vector3 localPosition
		{
			get { return this.local; }
			set { this.local = value; }
		}

		public Vector3 position
		{
			get
			{
				if (this.parentTransform == null)
				{
					return this.local;
				}
				Vector3 p = this.parentTransform.position;
				return new Vector3(p.x + this.local.x, p.y + this.local.y, p.z + this.local.z);
			}
			set
			{
				Vector3 p = this.parentTransform == null ? new Vector3(0, 0, 0) : this.parentTransform.position;
				this.local = new Vector3(value.x - p.x, value.y - p.y, value.z - p.z);
			}
		}

		/// <summary>Setting the parent keeps the world position, as in the engine.</summary>
		public Transform parent
		{
			get { return this.parentTransform; }
			set
			{
				Vector3 world = this.position;
				this.parentTransform = value;
				this.position = world;
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}
}
