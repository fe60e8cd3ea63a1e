// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with the messages Unity sends to scripts by name. Only what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string _name;
		internal bool destroyed;

		public virtual string name { get => _name; set => _name = value; }

		// A destroyed object compares equal to null and is false as a bool, as in Unity.
		static bool Alive(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object o) { Engine.destroying.Add(o); }

		public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

		/// <summary>
		/// Deep-clones a GameObject: its children and components, with fields that point into the original
		/// hierarchy pointing into the clone.
		/// </summary>
		public static Object Instantiate(Object original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			// Only a GameObject can be passed: a component throws InvalidCastException here, where
			// Unity clones its GameObject and returns the copied component. The clone also keeps
			// the source's name, where Unity appends (Clone).
			GameObject clone = Copy(((GameObject)original).transform, null, map).gameObject;
			foreach (Object copy in map.Values) {
				if (copy is Transform || copy is GameObject) continue;
				for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(copy) is Object o && map.TryGetValue(o, out Object to)) f.SetValue(copy, to);
					}
				}
			}
			Engine.Awaken(clone);
			return clone;
		}

		static Transform Copy(Transform t, Transform parent, Dictionary<Object, Object> map) {
			GameObject source = t.gameObject, go = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
			map[source] = go;
			map[t] = go.transform;
			go.transform.Attach(parent);
			go.transform.localPosition = t.localPosition;
			go.transform.localRotation = t.localRotation;
			foreach (Component c in source.components.Where(c => !(c is Transform))) {
				// MemberwiseClone copies every field, private and unserialized ones included, and
				// shares lists and other reference-typed values with the original, where Unity
				// copies serialized fields only and gives the clone its own lists.
				Component copy = (Component)c.MemberwiseClone();
				copy.Cloned();
				map[c] = copy;
				go.components.Add(copy);
			}
			foreach (Transform child in t) Copy(child, go.transform, map);
			return go.transform;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public readonly Transform transform;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component {
			T c = Activator.CreateInstance<T>();
			c.gameObject = this;
			components.Add(c);
			Engine.Awaken(this);
			return c;
		}

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

		/// <summary>
		/// SetActive sends no OnEnable or OnDisable, unlike Unity; it only wakes what has not yet
		/// had Awake.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
			Engine.Awaken(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Active objects only.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		public void SendMessage(string method, object arg = null) {
			// A missing method is skipped silently, where Unity's default SendMessage logs an
			// error when no component has it.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Call(method, arg);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string method, object arg = null) { gameObject.SendMessage(method, arg); }

		/// <summary>
		/// This object and its ancestors.
		/// </summary>
		public void SendMessageUpwards(string method) {
			for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(method);
		}

		// An engine component gives its clone state of its own here.
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component {
		public bool enabled = true;
		// An engine component's own work each frame.
		internal virtual void Tick() { }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Messages are found by name at any access level, in base classes too.
		internal void Call(string method, object arg = null) {
			Type type = GetType();
			if (!methods.TryGetValue((type, method), out MethodInfo m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method);
				}
				methods[(type, method)] = m;
			}
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
		}

		internal override void Cloned() { awoken = started = false; }
	}

	/// <summary>
	/// Parent and child poses without scale.
	/// </summary>
	public class Transform : Component, IEnumerable {
		Transform _parent;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>
		/// Setting it keeps the world pose.
		/// </summary>
		public Transform parent {
			get => _parent;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
			}
		}

		internal void Attach(Transform p) {
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
		}

		internal Transform root => _parent is null ? this : _parent.root;

		public Vector3 position {
			get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
			set { localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation {
			get => _parent is null ? localRotation : _parent.rotation * localRotation;
			set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Matches direct children by name only; Unity also accepts a path such as a/b.
		/// </summary>
		public Transform Find(string name) => children.Find(c => c.name == name);
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void LookAt(Transform target) {
			Vector3 d = target.position - position;
			rotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
		}
	}

	public class HideInInspector : Attribute { }

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
