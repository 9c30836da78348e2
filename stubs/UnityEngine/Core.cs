// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform and Time): a plain scene list with Unity's lifecycle and messages,
// only the members that the game calls, plus Time.RunFrame, by which a host runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object equals null and is false, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only the source object and its own components are copied, field by field, and its
		/// children are not, unlike Unity, which clones the whole hierarchy; an original that is
		/// not a GameObject throws at the cast.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)", false);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				MonoBehaviour b = clone as MonoBehaviour;
				if (!ReferenceEquals(b, null))
					b.awoken = b.started = false;
				copy.components.Add(clone);
			}
			GameObject.scene.Add(copy);
			copy.SetActive(source.activeSelf);
			return copy;
		}

		/// <summary>
		/// Destruction is immediate here and sends no OnDestroy, unlike Unity, which destroys at
		/// the end of the frame; passing a component throws at the cast, where Unity would remove
		/// just that component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = (GameObject)obj;
			foreach (Transform child in go.transform.children.ToArray())
				Destroy(child.gameObject);
			foreach (Component c in go.components)
				c.destroyed = true;
			GameObject.scene.Remove(go);
			go.destroyed = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name) : this(name, true) { }

		// Outside the scene: the blank placeholders that Resources.Load gives.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (inScene)
				scene.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && scene.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			if (activeInHierarchy)
				Wake();
		}

		void Wake()
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (!ReferenceEquals(b, null) && !b.awoken)
				{
					b.awoken = true;
					b.Call("Awake", null);
				}
			}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.active)
					child.gameObject.Wake();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy)
				Wake();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			Component found = activeInHierarchy ? GetComponent(type) : null;
			foreach (Transform child in transform.children)
				if (found == null)
					found = child.gameObject.GetComponentInChildren(type);
			return found;
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).Call(methodName, value))
						received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in scene)
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public float resumeAt;
		}
		static readonly List<Routine> routines = new List<Routine>();

		// Calls the first method of that name, of any access, with the value where it takes one.
		internal bool Call(string methodName, object value)
		{
			object ignored;
			return Invoke(methodName, value, out ignored);
		}

		bool Invoke(string methodName, object value, out object result)
		{
			result = null;
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || m.GetParameters().Length > 1)
						continue;
					object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
					try { result = m.Invoke(this, args); }
					catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return true;
				}
			return false;
		}

		public void StartCoroutine(IEnumerator routine) { Start(routine, null); }

		public void StartCoroutine(string methodName, object value)
		{
			object body;
			Invoke(methodName, value, out body);
			Start((IEnumerator)body, methodName);
		}

		public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.owner == this && r.name == methodName); }

		void Start(IEnumerator body, string name)
		{
			Routine r = new Routine { owner = this, name = name, body = body };
			routines.Add(r);
			Step(r);
		}

		/// <summary>
		/// Only WaitForSeconds delays a routine; any other yielded value, a nested routine
		/// included, resumes it next frame, unlike Unity, which waits for a yielded coroutine to
		/// finish.
		/// </summary>
		static void Step(Routine r)
		{
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
		}

		internal static void StepRoutines()
		{
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && r.owner.gameObject.activeInHierarchy && Time.time >= r.resumeAt)
					Step(r);
			routines.RemoveAll(r => r.owner.destroyed || r.owner.gameObject.destroyed);
		}
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		/// <summary>
		/// Position and rotation are plain world values, so children stay put when their parent
		/// moves, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		/// <summary>
		/// Scale is ignored, unlike Unity's InverseTransformPoint.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;

		// Not part of Unity: the host runs one frame with it (Start, Update, coroutines, animation
		// states and sounds, on the active objects of the scene).
		public static void RunFrame(float frameTime)
		{
			deltaTime = frameTime;
			time += frameTime;
			List<GameObject> live = GameObject.scene.FindAll(go => go.activeInHierarchy);
			foreach (string step in new[] { "Start", "Update" })
				foreach (GameObject go in live)
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (ReferenceEquals(b, null) || !b.awoken || b.destroyed || !go.activeInHierarchy)
							continue;
						if (step == "Update")
							b.Call(step, null);
						else if (!b.started)
						{
							b.started = true;
							b.Call(step, null);
						}
					}
			MonoBehaviour.StepRoutines();
			foreach (GameObject go in GameObject.scene.FindAll(g => g.activeInHierarchy))
				foreach (Component c in go.components)
				{
					if (c is Animation)
						((Animation)c).Step(frameTime);
					else if (c is AudioSource)
						((AudioSource)c).Step(frameTime);
					else if (c is Rigidbody)
						((Rigidbody)c).Step(frameTime);
				}
		}
	}
}
