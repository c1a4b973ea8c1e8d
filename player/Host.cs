// The host's part that the engine does on a device: starts the engine stand-in with the game's
// scenes, loads scene 0, then turns typed commands into taps, keys and frames, and prints the screen.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public class Host {
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public Host(string dataFolder) {
			Engine.Boot(dataFolder);
			StandIns.Register();
			Engine.StartScene(0);
			Engine.Frame();
		}

		public bool Quit { get { return Engine.QuitRequested; } }

		/// <summary>Runs one command line; false when the player should stop.</summary>
		public bool Execute(string line) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				return true;
			string rest = line.Trim().Substring(w[0].Length).Trim();
			try {
				switch (w[0]) {
					case "click": Click(rest); break;
					case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
					case "slide": Slide(string.Join(" ", w.Skip(1).Take(w.Length - 2)), F(w[w.Length - 1])); break;
					case "drag": Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4]))); break;
					case "pinch": Pinch(F(w[1]), F(w[2])); break;
					case "tap": Tap(new Vector2(F(w[1]), F(w[2]))); break;
					case "wait": Engine.Run(F(w[1])); break;
					case "show": Show(); break;
					case "inspect": Inspect(rest); break;
					case "quit": return false;
					default: Say("unknown command: " + w[0]); break;
				}
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				Say("cannot read: " + line.Trim());
			}
			return !Quit;
		}

		static float F(string s) { return float.Parse(s, Inv); }
		static void Say(string s) { Engine.Out.WriteLine("[player] " + s); }

		static T Active<T>(string name) where T : Component {
			return Engine.AllObjects().Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}

		void Click(string name) {
			Button b = Active<Button>(name);
			Toggle t = Active<Toggle>(name);
			if (b == null && t == null)
				Say("no active button or toggle named " + name);
			else if (!(b != null ? b.interactable : t.interactable))
				Say(name + " is not interactable");
			else if (b != null)
				b.onClick.Invoke();
			else
				t.isOn = !t.isOn;
			Engine.Frame();
		}

		void Slide(string name, float value) {
			Slider s = Active<Slider>(name);
			if (s == null)
				Say("no active slider named " + name);
			else
				s.value = value;
			Engine.Frame();
		}

		void Key(KeyCode key) {
			Engine.SetKey(key, true);
			Engine.Frame();
			Engine.SetKey(key, false);
			Engine.Frame();
		}

		const int Steps = 10;

		void Drag(Vector2 from, Vector2 to) {
			Vector2 step = (to - from) / Steps;
			for (int i = 0; i <= Steps + 1; i++) {
				Vector2 at = i > Steps ? to : from + step * i;
				TouchPhase phase = i == 0 ? TouchPhase.Began : i > Steps ? TouchPhase.Ended : TouchPhase.Moved;
				Engine.SetTouches(new Touch { position = at, deltaPosition = i == 0 || i > Steps ? Vector2.zero : step, phase = phase });
				Engine.SetMouse(at, i <= Steps);
				Engine.Frame();
			}
			Engine.SetTouches();
		}

		void Pinch(float d1, float d2) {
			Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);
			float delta = (d2 - d1) / 2 / Steps;
			for (int i = 0; i <= Steps + 1; i++) {
				float half = i > Steps ? d2 / 2 : d1 / 2 + delta * i;
				TouchPhase phase = i == 0 ? TouchPhase.Began : i > Steps ? TouchPhase.Ended : TouchPhase.Moved;
				float moved = i == 0 || i > Steps ? 0 : delta;
				Engine.SetTouches(
					new Touch { position = centre - new Vector2(half, 0), deltaPosition = new Vector2(-moved, 0), phase = phase },
					new Touch { position = centre + new Vector2(half, 0), deltaPosition = new Vector2(moved, 0), phase = phase });
				Engine.Frame();
			}
			Engine.SetTouches();
		}

		void Tap(Vector2 at) {
			Engine.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
			Engine.SetMouse(at, true);
			Engine.Frame();
			Engine.SetTouches(new Touch { position = at, phase = TouchPhase.Ended });
			Engine.SetMouse(at, false);
			Engine.Frame();
			Engine.SetTouches();
		}

		static bool Visible(GameObject g) {
			Vector3 s = g.transform.lossyScale;
			return g.activeInHierarchy && s.x != 0 && s.y != 0;
		}

		/// <summary>What is on the screen: texts, buttons, toggles, sliders, the camera and the sounds.</summary>
		void Show() {
			Say("scene " + Application.loadedLevelName + ", time " + Time.time.ToString("0.0", Inv));
			foreach (GameObject g in Engine.AllObjects().Where(Visible)) {
				Text t = g.GetComponent<Text>();
				if (t != null && t.enabled && t.text.Length > 0)
					Engine.Out.WriteLine("text " + g.name + ": " + t.text.Replace("\n", " / "));
				Button b = g.GetComponent<Button>();
				if (b != null)
					Engine.Out.WriteLine("button " + g.name + (b.interactable ? "" : " (not interactable)"));
				Toggle tg = g.GetComponent<Toggle>();
				if (tg != null)
					Engine.Out.WriteLine("toggle " + g.name + ": " + (tg.isOn ? "on" : "off") + (tg.interactable ? "" : " (locked)"));
				Slider sl = g.GetComponent<Slider>();
				if (sl != null)
					Engine.Out.WriteLine("slider " + g.name + ": " + sl.value.ToString(Inv));
			}
			Camera cam = Camera.main;
			if (cam != null)
				Engine.Out.WriteLine("camera at " + cam.transform.position + " facing " + cam.transform.forward + ", field of view " + cam.fieldOfView.ToString(Inv)
					+ (cam.transform.parent != null ? ", in " + cam.transform.parent.name : ""));
			foreach (GameObject g in Engine.AllObjects().Where(x => x.activeInHierarchy))
				foreach (AudioSource a in g.GetComponents<AudioSource>())
					if (a.isPlaying)
						Engine.Out.WriteLine("sound " + g.name + (a.clip != null ? " " + a.clip.name : "") + (a.loop ? " loop" : "")
							+ " pitch " + a.pitch.ToString("0.00", Inv) + " volume " + (a.volume * AudioListener.volume).ToString("0.00", Inv));
		}

		/// <summary>An object's place and state, and its components' public fields.</summary>
		void Inspect(string name) {
			GameObject g = Engine.AllObjects().FirstOrDefault(x => x.name == name && x.activeInHierarchy) ?? Engine.AllObjects().FirstOrDefault(x => x.name == name);
			if (g == null) {
				Say("no object named " + name);
				return;
			}
			Engine.Out.WriteLine(GameObject_Path(g) + " active " + g.activeSelf + (g.activeInHierarchy ? "" : " (hidden by a parent)") + ", tag " + g.tag
				+ ", position " + g.transform.position + ", local " + g.transform.localPosition + ", rotation " + g.transform.eulerAngles + ", scale " + g.transform.localScale
				+ ", children " + g.transform.childCount);
			foreach (Component c in g.GetComponents<Component>()) {
				if (c is Transform)
					continue;
				string fields = string.Join(", ", c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
					.Where(f => !f.IsDefined(typeof(HideInInspector)))
					.Select(f => f.Name + "=" + Describe(f.GetValue(c))));
				string props = c is Behaviour be ? (fields.Length > 0 ? ", " : "") + "enabled=" + be.enabled : "";
				if (c is AudioSource a)
					props += ", isPlaying=" + a.isPlaying;
				Engine.Out.WriteLine("  " + c.GetType().Name + ": " + fields + props);
			}
		}

		static string GameObject_Path(GameObject g) {
			string path = g.name;
			for (Transform t = g.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			return path;
		}

		static string Describe(object v) {
			switch (v) {
				case null: return "null";
				case UnityEngine.Object o: return o == null ? "null" : o.name;
				case string s: return "\"" + s + "\"";
				case float f: return f.ToString("0.###", Inv);
				case Array a when a.Rank > 1: return "[" + string.Join("x", Enumerable.Range(0, a.Rank).Select(a.GetLength)) + " table]";
				case IEnumerable e:
					var items = e.Cast<object>().ToList();
					return "[" + string.Join(" ", items.Take(12).Select(Describe)) + (items.Count > 12 ? " ... (" + items.Count + ")" : "") + "]";
				default: return Convert.ToString(v, Inv);
			}
		}
	}
}
