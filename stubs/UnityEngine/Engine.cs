// Stand-in for the game engine's player loop (UnityEngine), with the calls a host program uses to
// register scenes and prefabs, start, step frames, feed input and read what is on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal const int AssetScene = -1, ActiveScene = 0, KeptScene = 1;
		public const float FrameTime = 1f / 30f;

		/// <summary>Where every log line and device effect goes (standard output by default).</summary>
		public static TextWriter Out = Console.Out;
		public static bool QuitRequested { get; private set; }

		internal static int NewObjectScene = ActiveScene;
		internal static int deferAwake;
		static readonly List<GameObject> sceneRoots = new List<GameObject>();
		static readonly List<GameObject> keptRoots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Func<Object>> bundleContents = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingScene;
		static double scaledTime, realTime;
		static Dictionary<FieldInfo, object> initialStatics;

		public static void Effect(string kind, string text) { Out.WriteLine("[" + kind + "] " + text); }

		/// <summary>Starts a fresh run of the program: every static of the game and its stand-ins back
		/// to its first value (as a new process would have), the data folder set, no scene loaded.</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void Boot(string dataFolder) {
			ResetStatics(Assembly.GetCallingAssembly());
			foreach (GameObject go in sceneRoots.Concat(keptRoots).ToList())
				MarkDestroyed(go);
			sceneRoots.Clear(); keptRoots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
			destroyQueue.Clear(); sceneNames.Clear(); sceneBuilders.Clear(); resources.Clear();
			bundleContents.Clear(); loadedResources.Clear();
			pendingScene = null; scaledTime = realTime = 0; deferAwake = 0; NewObjectScene = ActiveScene;
			QuitRequested = false;
			Directory.CreateDirectory(dataFolder);
			Application.persistentDataPath = Path.GetFullPath(dataFolder);
			PlayerPrefs.Load();
		}

		public static void RegisterScene(int buildIndex, string name, Action build) {
			sceneNames[buildIndex] = name;
			sceneBuilders[name] = build;
		}

		/// <summary>A prefab or asset that Resources.Load returns, made once on its first load.</summary>
		public static void RegisterResource(string path, Func<Object> make) { resources[path] = make; }

		/// <summary>The object a content pack holds; the pack file names it.</summary>
		public static void RegisterBundleContent(string name, Func<Object> make) { bundleContents[name] = make; }

		/// <summary>Loads a scene at once, as the program's start does with scene 0.</summary>
		public static void StartScene(int buildIndex) {
			pendingScene = sceneNames[buildIndex];
			SwapScene();
		}

		public static void Frame() {
			Time.frameCount++;
			// Each frame advances time by the fixed FrameTime scaled by timeScale, unlike Unity,
			// where deltaTime follows the real time the last frame took.
			Time.deltaTime = FrameTime * Time.timeScale;
			scaledTime += Time.deltaTime;
			realTime += FrameTime;
			Time.time = (float)scaledTime;
			Time.realtimeSinceStartup = (float)realTime;
			Input.BeginFrame();
			if (WWW.inFlight > 0)
				System.Threading.Thread.Sleep((int)(FrameTime * 1000));
			StartPhase();
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (mb.started && Runs(mb))
					Call(mb, "Update");
			foreach (var inv in invokes.ToList())
				if (Time.time + 1e-4f >= inv.at) {
					invokes.Remove(inv);
					if (!inv.mb.destroyed)
						Call(inv.mb, inv.method);
				}
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && Ready(co))
					Step(co);
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (mb.started && Runs(mb))
					Call(mb, "LateUpdate");
			EndOfFrame();
		}

		public static void Run(float seconds) {
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++)
				Frame();
		}

		/// <summary>Every object of the loaded scenes, active or not, in hierarchy order.</summary>
		public static IEnumerable<GameObject> AllObjects() {
			foreach (GameObject root in sceneRoots.Concat(keptRoots).ToList())
				foreach (GameObject go in Tree(root, false))
					yield return go;
		}

		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		public static void SetMouse(Vector3 position, bool held) { Input.SetMouse(position, held); }
		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

		internal static void RequestQuit() { QuitRequested = true; }

		internal static IEnumerable<GameObject> ActiveObjects() {
			foreach (GameObject root in sceneRoots.Concat(keptRoots).ToList())
				foreach (GameObject go in Tree(root, true))
					yield return go;
		}

		static IEnumerable<GameObject> Tree(GameObject go, bool activeOnly) {
			if (go.destroyed || (activeOnly && !go.active))
				yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject g in Tree(child.gameObject, activeOnly))
					yield return g;
		}

		internal static int SceneOf(GameObject go) { return go.transform.root.gameObject.scene; }

		internal static void AddRoot(GameObject go) {
			if (go.scene == KeptScene) {
				if (!keptRoots.Contains(go)) keptRoots.Add(go);
			} else if (go.scene == ActiveScene && !sceneRoots.Contains(go))
				sceneRoots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) {
			sceneRoots.Remove(go);
			keptRoots.Remove(go);
		}

		internal static void SetScene(GameObject root, int scene) {
			RemoveRoot(root);
			root.scene = scene;
			if (root.transform.parent == null)
				AddRoot(root);
		}

		internal static void KeepOnLoad(GameObject root) { SetScene(root, KeptScene); }

		internal static void ComponentAdded(Component c) {
			if (c is MonoBehaviour mb && SceneOf(c.gameObject) != AssetScene) {
				behaviours.Add(mb);
				if (deferAwake == 0 && c.gameObject.activeInHierarchy)
					Awaken(mb);
			}
		}

		internal static void Activated(GameObject go) {
			if (deferAwake > 0 || SceneOf(go) == AssetScene)
				return;
			foreach (GameObject g in Tree(go, true))
				foreach (Component c in g.components.ToList())
					if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) {
						if (!behaviours.Contains(mb))
							behaviours.Add(mb);
						Awaken(mb);
					}
		}

		/// <summary>Coroutines stop when their object is deactivated, as in the engine.</summary>
		internal static void Deactivated(GameObject go) {
			foreach (GameObject g in Tree(go, false))
				foreach (Coroutine co in coroutines)
					if (co.owner.gameObject == g)
						co.done = true;
		}

		internal static void EnabledChanged(MonoBehaviour mb) {
			if (mb.isEnabled && !mb.awoken)
				Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb) {
			mb.awoken = true;
			Call(mb, "Awake");
		}

		static bool Runs(MonoBehaviour mb) {
			return !mb.destroyed && mb.awoken && mb.isEnabled && mb.gameObject.activeInHierarchy && SceneOf(mb.gameObject) != AssetScene;
		}

		static void StartPhase() {
			bool again = true;
			while (again) {
				again = false;
				foreach (MonoBehaviour mb in behaviours.ToList())
					if (!mb.started && Runs(mb)) {
						mb.started = again = true;
						object r = Call(mb, "Start");
						if (r is IEnumerator e)
							StartCoroutine(mb, e);
					}
			}
		}

		internal static MethodInfo FindMethod(Type t, string name) {
			if (methods.TryGetValue((t, name), out MethodInfo m))
				return m;
			for (Type k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			methods[(t, name)] = m;
			return m;
		}

		static object Call(MonoBehaviour mb, string name) {
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
				return null;
			try {
				return m.Invoke(mb, null);
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
				return null;
			}
		}

		internal static void LogException(Exception e) {
			string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
			Out.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine, bool all) {
			foreach (Coroutine c in coroutines)
				if (c.owner == owner && (all || (co != null && c == co) || (routine != null && c.routine == routine)))
					c.done = true;
		}

		static bool Ready(Coroutine co) {
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
				co.done = true;
				return false;
			}
			switch (co.waitFor) {
				case WaitForSeconds _: return Time.time + 1e-4f >= co.resumeAt;
				case Coroutine other: return other.done;
				case WWW www: return www.isDone;
				default: return Time.frameCount > co.yieldedFrame;
			}
		}

		static void Step(Coroutine co) {
			while (true) {
				IEnumerator top = co.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					LogException(e);
					co.done = true;
					return;
				}
				if (!moved) {
					co.stack.Pop();
					if (co.stack.Count == 0) {
						co.done = true;
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) {
					co.stack.Push(nested);
					continue;
				}
				co.waitFor = y;
				co.yieldedFrame = Time.frameCount;
				if (y is WaitForSeconds w)
					co.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		internal static void Invoke(MonoBehaviour mb, string method, float delay) { invokes.Add((mb, method, Time.time + delay)); }

		internal static void QueueDestroy(Object o) {
			if (!destroyQueue.Contains(o))
				destroyQueue.Add(o);
		}

		internal static void MarkDestroyed(GameObject go) {
			foreach (GameObject g in Tree(go, false).ToList()) {
				g.destroyed = true;
				foreach (Component c in g.components)
					c.destroyed = true;
				g.transform.destroyed = true;
			}
		}

		static void EndOfFrame() {
			foreach (Object o in destroyQueue.ToList()) {
				if (o is GameObject go) {
					MarkDestroyed(go);
					if (go.transform.parent != null)
						go.transform.parent.children.Remove(go.transform);
					RemoveRoot(go);
				} else if (o is Component c) {
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				} else
					o.destroyed = true;
			}
			destroyQueue.Clear();
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
			invokes.RemoveAll(i => i.mb.destroyed);
			if (pendingScene != null)
				SwapScene();
			PlayerPrefs.Flush();
		}

		internal static void LoadScene(string name) {
			if (!sceneBuilders.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingScene = name;
		}

		internal static void LoadScene(int index) {
			if (sceneNames.TryGetValue(index, out string name))
				LoadScene(name);
			else
				Debug.LogError("Scene with build index " + index + " couldn't be loaded.");
		}

		static void SwapScene() {
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject root in sceneRoots.ToList())
				MarkDestroyed(root);
			sceneRoots.Clear();
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
			invokes.RemoveAll(i => i.mb.destroyed);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneNames.First(p => p.Value == name).Key;
			deferAwake++;
			try {
				sceneBuilders[name]();
			} finally {
				deferAwake--;
			}
			foreach (GameObject root in sceneRoots.ToList())
				Activated(root);
		}

		internal static Object LoadResource(string path) {
			if (loadedResources.TryGetValue(path, out Object o))
				return o;
			if (resources.TryGetValue(path, out Func<Object> make)) {
				o = MakeAsset(make);
			} else {
				// When no maker is registered for the path, the first file in a Resources folder
				// beside the program whose name is the path plus any extension is read as text
				// into a TextAsset, unlike Unity, which loads only assets packed into the build.
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
				if (file == null)
					return null;
				o = new TextAsset(File.ReadAllText(file)) { name = path };
			}
			loadedResources[path] = o;
			return o;
		}

		internal static Object LoadBundleContent(string name) {
			return bundleContents.TryGetValue(name, out Func<Object> make) ? MakeAsset(make) : null;
		}

		/// <summary>Makes a prefab or asset (not part of any scene), as a scene's inspector
		/// references one.</summary>
		public static T Prefab<T>(Func<T> make) where T : Object { return (T)MakeAsset(() => make()); }

		static Object MakeAsset(Func<Object> make) {
			int saved = NewObjectScene;
			NewObjectScene = AssetScene;
			try {
				return make();
			} finally {
				NewObjectScene = saved;
			}
		}

		static void ResetStatics(Assembly caller) {
			List<Assembly> seen = new List<Assembly>();
			Queue<Assembly> todo = new Queue<Assembly>(new[] { caller, typeof(Engine).Assembly });
			while (todo.Count > 0) {
				Assembly a = todo.Dequeue();
				if (seen.Contains(a) || (a != typeof(Engine).Assembly && !a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine")))
					continue;
				seen.Add(a);
				foreach (AssemblyName n in a.GetReferencedAssemblies())
					try { todo.Enqueue(Assembly.Load(n)); } catch (Exception) { }
			}
			bool first = initialStatics == null;
			if (first)
				initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Assembly a in seen)
				foreach (Type t in a.GetTypes()) {
					if (t == typeof(Engine) || t.ContainsGenericParameters)
						continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsLiteral || f.IsInitOnly)
							continue;
						if (!initialStatics.TryGetValue(f, out object value))
							initialStatics[f] = CopyOf(f.GetValue(null));
						else
							f.SetValue(null, CopyOf(value));
					}
				}
		}

		static object CopyOf(object v) {
			if (v is Array a)
				return a.Clone();
			if (v is ICollection && v.GetType().IsGenericType) {
				ConstructorInfo c = v.GetType().GetConstructors().FirstOrDefault(k => k.GetParameters().Length == 1 && k.GetParameters()[0].ParameterType.IsInstanceOfType(v) && k.GetParameters()[0].ParameterType != typeof(int));
				if (c != null)
					return c.Invoke(new[] { v });
			}
			return v;
		}
	}
}
