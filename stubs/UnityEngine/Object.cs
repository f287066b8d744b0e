// Stand-in of the Unity engine (not Unity's code): the object model, written from what the game's
// scripts call. Objects live in the current scene, wake, start, update and go as Unity does it;
// the loop itself is in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			GameObject clone = source.Clone (null, new Dictionary<object, object> ());
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Join (clone);
			return original is Component ? clone.GetComponent (original.GetType ()) : clone;
		}

		public static void Destroy (Object target)
		{
			if (target != null) {
				Engine.destroyQueue.Add (target);
			}
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target is Component c ? c.gameObject : (GameObject)target;
			go.transform.Root ().gameObject.ForEach (g => g.kept = true);
		}

		// Destroyed objects compare equal to null, as in Unity.
		public static bool operator == (Object a, Object b)
		{
			bool aNull = ReferenceEquals (a, null) || a.destroyed;
			bool bNull = ReferenceEquals (b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) => !(a == b);

		public override bool Equals (object other) => ReferenceEquals (this, other);

		public override int GetHashCode () => base.GetHashCode ();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelf = true;
		internal bool isPrefab;
		internal bool kept;
		internal bool awake;

		public GameObject (string name)
		{
			this.name = name;
			AddComponent<Transform> ();
			Engine.Created (this);
		}

		private GameObject ()
		{
		}

		public Transform transform => (Transform)components [0];

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal bool Live => !isPrefab && !destroyed;

		public static GameObject Find (string name)
		{
			// Unlike Unity, where a name containing '/' is read as a path through the hierarchy,
			// this stub matches only the whole name.
			return Engine.objects.FirstOrDefault (g => g.name == name && g.Live && g.activeInHierarchy);
		}

		public T GetComponent<T> () where T : class => components.OfType<T> ().FirstOrDefault ();

		internal Component GetComponent (Type type) => components.FirstOrDefault (type.IsInstanceOfType);

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			if (awake && activeInHierarchy) {
				Engine.Wake (component);
			}
			return component;
		}

		public void SetActive (bool value)
		{
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (Live && wasActive != activeInHierarchy) {
				Engine.ActiveChanged (this, value);
			}
		}

		public void SendMessage (string methodName)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour> ().ToList ()) {
				received |= behaviour.Call (methodName);
			}
			if (!received) {
				Engine.Log ("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		internal void ForEach (Action<GameObject> action)
		{
			action (this);
			foreach (Transform child in transform.children.ToList ()) {
				child.gameObject.ForEach (action);
			}
		}

		// Copies this object, its components' fields and its children; references inside the copied
		// tree are pointed at the copies.
		internal GameObject Clone (Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject { name = name, activeSelf = activeSelf };
			map [this] = copy;
			foreach (Component component in components) {
				Component c = component.Copy ();
				c.gameObject = copy;
				copy.components.Add (c);
				map [component] = c;
			}
			copy.transform.parent = parent;
			parent?.children.Add (copy.transform);
			foreach (Transform child in transform.children) {
				child.gameObject.Clone (copy.transform, map);
			}
			if (parent == null) {
				copy.ForEach (g => g.components.ForEach (c => c.Remap (map)));
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T> () where T : class => gameObject.GetComponent<T> ();

		internal virtual void Activated ()
		{
		}

		// What show prints of this component, or null.
		internal virtual string Describe () => null;

		internal Component Copy ()
		{
			Component copy = (Component)MemberwiseClone ();
			copy.Reset ();
			return copy;
		}

		internal virtual void Reset ()
		{
		}

		internal void Remap (Dictionary<object, object> map)
		{
			for (Type type = GetType (); type != typeof(Component); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue (this);
					if (value != null && map.TryGetValue (value, out object copy)) {
						field.SetValue (this, copy);
					}
				}
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal bool awakened;

		internal override void Reset ()
		{
			started = false;
			awakened = false;
		}

		public void Invoke (string methodName, float time)
		{
			Engine.Schedule (this, () => Call (methodName), time);
		}

		public static void print (object message)
		{
			Engine.Log (message?.ToString ());
		}

		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		private static MethodInfo Find (Type type, string methodName)
		{
			if (!methods.TryGetValue ((type, methodName), out MethodInfo method)) {
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					method = t.GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods [(type, methodName)] = method;
			}
			return method;
		}

		// Calls a method of the script by name, public or private, as Unity's messages do.
		internal bool Call (string methodName)
		{
			MethodInfo method = Find (GetType (), methodName);
			if (method == null) {
				return false;
			}
			try {
				method.Invoke (this, null);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
			return true;
		}
	}

	public class Transform : Component
	{
		private Vector3 worldPosition;
		private Vector3 euler;
		internal List<Transform> children = new List<Transform> ();

		/// <summary>
		/// localScale is only stored here; unlike Unity, it neither scales children nor changes
		/// their positions.
		/// </summary>
		public Vector3 localScale = Vector3.one;

		public Transform parent { get; internal set; }

		internal override void Reset ()
		{
			children = new List<Transform> ();
		}

		// Children follow their parent's moves.
		public Vector3 position {
			get { return worldPosition; }
			set {
				Vector3 delta = value - worldPosition;
				worldPosition = value;
				foreach (Transform child in children) {
					child.position += delta;
				}
			}
		}

		public Vector3 eulerAngles {
			get { return euler; }
			set { euler = new Vector3 (Wrap (value.x), Wrap (value.y), Wrap (value.z)); }
		}

		public Quaternion rotation {
			get { return new Quaternion (euler); }
			set { eulerAngles = value.euler; }
		}

		public int childCount => children.Count;

		public Transform GetChild (int index) => children [index];

		public void SetParent (Transform newParent)
		{
			parent?.children.Remove (this);
			parent = newParent;
			newParent?.children.Add (this);
		}

		internal Transform Root () => parent == null ? this : parent.Root ();

		// Turns about an axis through point; an axis along +z (Vector3.forward) turns counter-clockwise.
		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			// Unlike Unity, which turns about any axis, the stub uses only the sign of axis.z, so
			// a zero z leaves the object in place and axes in x or y are ignored.
			float degrees = angle * Math.Sign (axis.z);
			float radians = degrees * Mathf.PI / 180f;
			Vector3 offset = position - point;
			float cos = Mathf.Cos (radians), sin = Mathf.Sin (radians);
			position = point + new Vector3 (offset.x * cos - offset.y * sin, offset.x * sin + offset.y * cos, offset.z);
			Rotate (Vector3.forward * degrees);
		}

		public void Rotate (Vector3 eulers)
		{
			// Unlike Unity, children are not turned with their parent here; only this transform's
			// angles change.
			eulerAngles = euler + eulers;
		}

		private static float Wrap (float angle)
		{
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}
	}
}
