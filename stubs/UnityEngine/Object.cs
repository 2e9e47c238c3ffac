// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): plain objects in one loaded scene, written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		public RangeAttribute (float min, float max) { }
	}

	public class Object {
		internal bool destroyed;

		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }
		public override bool Equals (object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode () { return base.GetHashCode(); }

		public static Object FindObjectOfType (Type type) {
			var found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType (Type type) {
			var found = new List<Object>();
			foreach (var go in EngineHost.objects) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components) {
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static void Destroy (Object obj) {
			if (obj is GameObject go) EngineHost.destroyQueue.Add(go);
		}

		// 子も部品も含めて複製する。複製内を指す参照は複製側へ付け替える
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<object, object>();
			var copy = Clone((GameObject)original, null, map);
			foreach (var pair in map) {
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			}
			copy.name = original.ToString() + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var go in copy.transform.Hierarchy()) {
				foreach (var c in go.components) EngineHost.Awake(c);
			}
			return copy;
		}

		static GameObject Clone (GameObject src, Transform parent, Dictionary<object, object> map) {
			var go = new GameObject(src.name) { tag = src.tag };
			go.activeSelf = src.activeSelf;
			go.transform.parent = parent;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.rotation = src.transform.rotation;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components) {
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.children) Clone(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields (Component src, Component dst, Dictionary<object, object> map) {
			for (var t = src.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					f.SetValue(dst, MapValue(f.GetValue(src), map));
				}
			}
		}

		static object MapValue (object v, Dictionary<object, object> map) {
			if (v == null) return null;
			if (map.TryGetValue(v, out var mapped)) return mapped;
			if (v is Array array) {
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in list) copy.Add(MapValue(e, map));
				return copy;
			}
			return v;
		}
	}

	public class GameObject : Object {
		public string name;
		public string tag = "Untagged";
		internal bool activeSelf_ = true;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject (string name = "New Game Object") {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		public bool activeSelf { get { return activeSelf_; } internal set { activeSelf_ = value; } }
		public bool activeInHierarchy {
			get { return activeSelf_ && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive (bool value) { activeSelf_ = value; }

		public T AddComponent<T> () where T : Component {
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			EngineHost.Awake(c);
			return c;
		}

		public T GetComponent<T> () {
			foreach (var c in components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public static GameObject Find (string name) {
			return EngineHost.objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return EngineHost.objects.Find(go => go.tag == tag && go.activeInHierarchy);
		}

		public override string ToString () { return name; }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
		public override string ToString () { return gameObject.name + " (" + GetType().Name + ")"; }
	}

	public class Transform : Component {
		Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent {
			get { return parent_; }
			set {
				parent_?.children.Remove(this);
				parent_ = value;
				value?.children.Add(this);
			}
		}

		// 回転も拡大もない親子関係: 親の位置に自分の位置を足す
		public Vector3 position {
			get { return parent_ == null ? localPosition : parent_.position + localPosition; }
			set { localPosition = parent_ == null ? value : value - parent_.position; }
		}

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		internal IEnumerable<GameObject> Hierarchy () {
			yield return gameObject;
			foreach (var child in children.ToArray()) {
				foreach (var go in child.Hierarchy()) yield return go;
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken;
		internal bool started;

		public static void print (object message) { Debug.Log(message); }
	}
}
