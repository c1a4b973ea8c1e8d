// Stand-in for the engine editor's scene building: small helpers that make the objects, interface
// elements and wiring the scene and prefab stand-ins are made of.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Build {
	/// <summary>A plain object under a parent, at a local position.</summary>
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		Place(go, parent, x, y, z);
		return go;
	}

	/// <summary>An interface object (with a rect transform) under a parent.</summary>
	public static GameObject UI(string name, GameObject parent, float x = 0, float y = 0) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		Place(go, parent, x, y, 0);
		return go;
	}

	static void Place(GameObject go, GameObject parent, float x, float y, float z) {
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, z);
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static Text Text(string name, GameObject parent, string text, string tag = null) {
		Text t = UI(name, parent).AddComponent<Text>();
		t.text = text;
		if (tag != null)
			t.gameObject.tag = tag;
		return t;
	}

	public static Image Image(string name, GameObject parent) { return UI(name, parent).AddComponent<Image>(); }

	/// <summary>A button whose click calls target's public method, with an optional argument.</summary>
	public static Button Button(string name, GameObject parent, UnityEngine.Object target = null, string method = null, object argument = null) {
		GameObject go = UI(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		if (method != null)
			b.onClick.AddPersistentListener(target, method, argument);
		return b;
	}

	public static Toggle Toggle(string name, GameObject parent, UnityEngine.Object target = null, string method = null) {
		GameObject go = UI(name, parent);
		go.AddComponent<Image>();
		Toggle t = go.AddComponent<Toggle>();
		if (method != null)
			t.onValueChanged.AddPersistentListener(target, method);
		return t;
	}

	public static Slider Slider(string name, GameObject parent, float min, float max, UnityEngine.Object target = null, string method = null) {
		Slider s = UI(name, parent).AddComponent<Slider>();
		s.minValue = min;
		s.maxValue = max;
		s.wholeNumbers = true;
		if (method != null)
			s.onValueChanged.AddPersistentListener(target, method);
		return s;
	}

	public static AudioSource Sound(GameObject go, string clip, bool loop = false) {
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip(clip);
		a.loop = loop;
		return a;
	}

	public static Sprite[] Sprites(string prefix, int count) {
		Sprite[] s = new Sprite[count];
		for (int i = 0; i < count; i++)
			s[i] = new Sprite(prefix + i);
		return s;
	}
}
