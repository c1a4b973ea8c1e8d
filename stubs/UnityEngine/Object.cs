// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components,
// transforms and behaviours, with the engine's null semantics for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			// Two distinct destroyed objects compare equal here, whereas Unity treats a destroyed
			// object as equal only to a true null reference and compares two non-null references
			// by identity, which gives false for them.
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object Instantiate(Object original) {
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go)
				return Cloner.Clone(go);
			// The copy's first component of that type is returned here, whereas Unity returns the
			// copy of the exact component passed in, even when the object holds several of that
			// type.
			if (original is Component c)
				return Cloner.Clone(c.gameObject).GetComponent(c.GetType());
			return original.CloneAsset();
		}

		/// <summary>The first active component of that type in the loaded scenes.</summary>
		public static T FindObjectOfType<T>() where T : Object {
			foreach (GameObject go in Engine.ActiveObjects()) {
				T c = go.GetComponent<T>();
				if (c != null)
					return c;
			}
			return null;
		}

		internal virtual Object CloneAsset() {
			Object copy = (Object)MemberwiseClone();
			copy.name = name + "(Clone)";
			return copy;
		}

		/// <summary>Destroys a game object (with its children) or a component at the end of the frame.</summary>
		public static void Destroy(Object obj) {
			if (!ReferenceEquals(obj, null))
				Engine.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				Engine.KeepOnLoad(go.transform.root.gameObject);
		}
	}

	public sealed class GameObject : Object {
		internal Transform transformRef;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal int scene;
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
		/// defined in the project's tag settings is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components) {
			this.name = name;
			scene = Engine.NewObjectScene;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			transformRef = rect ? new RectTransform() : new Transform();
			transformRef.gameObject = this;
			if (scene != Engine.AssetScene)
				Engine.AddRoot(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform))
					AddComponent(t);
		}

		public Transform transform { get { return transformRef; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = transformRef; t != null; t = t.parentRef)
					if (!t.gameObject.active)
						return false;
				return true;
			}
		}

		public void SetActive(bool value) {
			if (active == value)
				return;
			bool wasActive = activeInHierarchy;
			active = value;
			if (!wasActive && activeInHierarchy)
				Engine.Activated(this);
			else if (wasActive && !activeInHierarchy)
				Engine.Deactivated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			// Only graphics and selectables get a RectTransform swapped in here; Unity also adds
			// every component named by a RequireComponent attribute on the type, which this stub
			// does not.
			if ((typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type)) && !(transformRef is RectTransform))
				transformRef = RectTransform.Replace(transformRef);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			if (type.IsInstanceOfType(transformRef))
				return transformRef;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			if (transformRef is T t)
				found.Add(t);
			foreach (Component c in components)
				if (!c.destroyed && c is T tc)
					found.Add(tc);
			return found.ToArray();
		}

		/// <summary>Finds an active game object by name (or by a "parent/child" path).</summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.ActiveObjects())
				if (go.name == name || (name.Contains("/") && PathOf(go).EndsWith(name, StringComparison.Ordinal)))
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			// An undefined tag simply matches nothing here, giving an empty array, whereas Unity
			// throws for a tag that is not defined.
			foreach (GameObject go in Engine.ActiveObjects())
				if (go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}

		internal static string PathOf(GameObject go) {
			string path = go.name;
			for (Transform t = go.transformRef.parentRef; t != null; t = t.parentRef)
				path = t.gameObject.name + "/" + path;
			return path;
		}
	}

	public class Component : Object {
		internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } internal set { gameObjectRef = value; } }
		public Transform transform { get { return gameObjectRef.transformRef; } }
		public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }
		public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (this is MonoBehaviour mb && gameObjectRef != null && gameObjectRef.activeInHierarchy && gameObjectRef.scene != Engine.AssetScene)
					Engine.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine, null, false); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, null, routine, false); }
		public void StopAllCoroutines() { Engine.StopCoroutine(this, null, null, true); }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		/// <summary>
		/// A root object gives 0 here, whereas Unity gives its index among the root objects of its
		/// scene.
		/// </summary>
		public int GetSiblingIndex() { return parentRef == null ? 0 : parentRef.children.IndexOf(this); }

		/// <summary>Finds a direct child by name (inactive ones too), or a child path "a/b".</summary>
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part && !c.gameObject.destroyed) {
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string n) { return Find(n); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == parentRef)
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			GameObject go = gameObject;
			bool wasActive = go.activeInHierarchy;
			int oldScene = root.gameObject.scene;
			if (parentRef != null)
				parentRef.children.Remove(this);
			else
				Engine.RemoveRoot(go);
			parentRef = p;
			if (p != null)
				p.children.Add(this);
			else {
				Engine.SetScene(go, oldScene);
				Engine.AddRoot(go);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (!wasActive && go.activeInHierarchy)
				Engine.Activated(go);
			else if (wasActive && !go.activeInHierarchy)
				Engine.Deactivated(go);
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 position {
			get { return parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
			set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentRef == null ? localRotation : parentRef.rotation * localRotation; }
			set { localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale {
			get {
				Vector3 s = localScale;
				for (Transform t = parentRef; t != null; t = t.parentRef)
					s = Vector3.Scale(s, t.localScale);
				return s;
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return rotation * Vector3.Scale(p, lossyScale) + position; }

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}

	/// <summary>The transform of interface objects; the anchored position is the local x and y.</summary>
	public class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);

		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		internal static RectTransform Replace(Transform old) {
			RectTransform r = new RectTransform();
			r.gameObject = old.gameObject;
			r.parentRef = old.parentRef;
			r.localPosition = old.localPosition;
			r.localRotation = old.localRotation;
			r.localScale = old.localScale;
			r.children.AddRange(old.children);
			foreach (Transform c in r.children)
				c.parentRef = r;
			if (old.parentRef != null)
				old.parentRef.children[old.parentRef.children.IndexOf(old)] = r;
			return r;
		}
	}

	public class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt;
		internal int yieldedFrame;
		internal bool done;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }


	/// <summary>Copies a game object with its children and components; references into the copied
	/// hierarchy point at the copy, as the engine's Instantiate does.</summary>
	static class Cloner {
		internal static GameObject Clone(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			GameObject copy;
			int saved = Engine.NewObjectScene;
			Engine.NewObjectScene = Engine.ActiveScene;
			Engine.deferAwake++;
			try {
				copy = CopyTree(original, null, map, pairs);
				foreach (var p in pairs)
					CopyFields(p.from, p.to, map);
			} finally {
				Engine.deferAwake--;
				Engine.NewObjectScene = saved;
			}
			copy.name = original.name + "(Clone)";
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			Engine.SetScene(copy, Engine.ActiveScene);
			Engine.Activated(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject o, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
			GameObject c = new GameObject(o.name, o.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			c.tag = o.tag;
			c.active = o.active;
			map[o] = c;
			map[o.transform] = c.transform;
			if (parent != null) {
				Engine.RemoveRoot(c);
				c.transform.parentRef = parent;
				parent.children.Add(c.transform);
			}
			c.transform.localPosition = o.transform.localPosition;
			c.transform.localRotation = o.transform.localRotation;
			c.transform.localScale = o.transform.localScale;
			if (o.transform is RectTransform r)
				((RectTransform)c.transform).sizeDelta = r.sizeDelta;
			foreach (Component comp in o.components) {
				if (comp.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(comp.GetType(), true);
				cc.gameObject = c;
				c.components.Add(cc);
				map[comp] = cc;
				pairs.Add((comp, cc));
			}
			foreach (Transform child in o.transform.children)
				CopyTree(child.gameObject, c.transform, map, pairs);
			return c;
		}

		/// <summary>Engine components keep all their state; scripts keep their public and
		/// [SerializeField] fields, as the engine's serializer does.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
				bool engineLevel = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.FieldType == typeof(Coroutine))
						continue;
					if (!engineLevel && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (!engineLevel && f.IsNotSerialized)
						continue;
					if (t == typeof(MonoBehaviour))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, bool engineType) {
			if (v is Object o)
				return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a && a.Rank == 1) {
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(copy.GetValue(i), map, engineType), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map, engineType));
				return copy;
			}
			if (v is UnityEventBase e)
				return e.CopyRemapped(map);
			// Multidimensional arrays, dictionaries and instances of custom serializable classes
			// fall through to here and are shared with the original, whereas Unity leaves
			// unserialized fields at the value the new component's initializers give them and
			// gives the copy its own instance of a serializable class.
			return v;
		}
	}
}
