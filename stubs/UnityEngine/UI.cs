// Stand-in for the game engine's interface components (UnityEngine.UI) and events
// (UnityEngine.Events). A host presses buttons and moves toggles and sliders through them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	/// <summary>Listeners added in code, and the persistent calls a scene sets up (a target object,
	/// the name of its public method and an optional argument), which Instantiate points at the copy.</summary>
	public abstract class UnityEventBase {
		internal List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();

		public void AddPersistentListener(Object target, string methodName, object argument = null) {
			persistent.Add((target, methodName, argument));
		}

		protected void InvokePersistent(object eventArgument) {
			foreach (var p in persistent.ToArray()) {
				if (p.target == null)
					continue;
				MethodInfo m = null;
				foreach (MethodInfo candidate in p.target.GetType().GetMethods())
					if (candidate.Name == p.method && candidate.GetParameters().Length <= 1)
						if (m == null || (candidate.GetParameters().Length == 1) == (p.argument != null || eventArgument != null))
							m = candidate;
				if (m == null) {
					Debug.LogError("No method " + p.method + " on " + p.target.GetType().Name);
					continue;
				}
				object arg = p.argument ?? eventArgument;
				try {
					m.Invoke(p.target, m.GetParameters().Length == 1 ? new[] { arg } : null);
				} catch (TargetInvocationException e) {
					Engine.LogException(e.InnerException);
				}
			}
		}

		internal UnityEventBase CopyRemapped(Dictionary<Object, Object> map) {
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (var p in persistent)
				copy.persistent.Add((p.target != null && map.TryGetValue(p.target, out Object t) ? t : p.target, p.method,
					p.argument is Object o && map.TryGetValue(o, out Object a) ? a : p.argument));
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke() {
			InvokePersistent(null);
			foreach (UnityAction a in listeners.ToArray())
				a();
		}
	}

	public class UnityEvent<T0> : UnityEventBase {
		public void Invoke(T0 arg) {
			InvokePersistent(arg);
		}
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class Graphic : Behaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic {
		public string text = "";
		public Font font;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour {
		public bool interactable = true;
		public Graphic targetGraphic;

		public Image image {
			get { return (targetGraphic ?? (targetGraphic = GetComponent<Image>())) as Image; }
		}
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable {
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on = true;

		public bool isOn {
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable {
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue, maxValue = 1f;
		public bool wholeNumbers;
		float current;

		public float value {
			get { return current; }
			set {
				float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (v == current)
					return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable {
		public class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged = new ScrollEvent();
		float current;

		public float value {
			get { return current; }
			set {
				float v = Mathf.Clamp01(value);
				if (v == current)
					return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
