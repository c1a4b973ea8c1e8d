// Stand-in for the game engine's built-in components and assets (UnityEngine): cameras, lights,
// sound, renderers, colliders and blank placeholder art. There is no renderer and no sound device:
// these hold the state the scripts set and read.
using System.Linq;

namespace UnityEngine {
	public enum LightType { Spot, Directional, Point }
	public enum FogMode { Exponential = 2, ExponentialSquared }
	public enum TextAnchor { LowerCenter }

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public struct Ray { public Vector3 origin, direction; }
	public struct RaycastHit { public Vector3 point; }

	/// <summary>Blank placeholder art.</summary>
	public class Material : Object {
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
	}

	public class Font : Object {
		public Material material;
		public Font(string name) { this.name = name; material = new Material(name); }
	}

	public class Sprite : Object {
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public static class RenderSettings {
		public static Color ambientLight, ambientSkyColor, fogColor = Color.grey;
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity = 0.01f;
		public static Material skybox;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float halfH = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (p.x / Screen.width * 2f - 1f) * halfH * aspect;
			float y = (p.y / Screen.height * 2f - 1f) * halfH;
			return transform.position + transform.rotation * new Vector3(x, y, p.z);
		}
	}

	public class Light : Behaviour {
		public LightType type = LightType.Directional;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
		public int cullingMask = -1;
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
	}

	/// <summary>Keeps what it was told: a started sound plays until it is stopped.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop in this stub, even for a clip that does not loop, unlike
		/// Unity, where it turns false once the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			// This stub only reports the sound as an engine effect, unlike Unity, which plays the
			// clip from a temporary object at the position.
			Engine.Effect("sound", (clip == null ? "nothing" : clip.name) + " once at " + position);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component {
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Vector3 h = size * 0.5f;
				Bounds b = new Bounds(transform.position, Vector3.zero);
				foreach (float x in new[] { -h.x, h.x })
					foreach (float y in new[] { -h.y, h.y })
						foreach (float z in new[] { -h.z, h.z })
							b.Encapsulate(transform.TransformPoint(new Vector3(x, y, z)));
				return b;
			}
		}
	}

	public class Rigidbody : Component {
		public bool freezeRotation;
	}

	public class Canvas : Behaviour {
		/// <summary>
		/// This stub does nothing here, unlike Unity, which updates the layout of every canvas at
		/// once.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}
}
