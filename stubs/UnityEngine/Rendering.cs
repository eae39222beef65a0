// Stand-in for the Unity engine: the rendering parts hold state only (there is no renderer).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			width = Png.Width(data);
			height = Png.Height(data);
			return width > 0;
		}
	}

	public class Sprite : Object
	{
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture.name };
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;
		public Color backgroundColor;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Player.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}

		internal float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (pos.x - Screen.width / 2f) / PixelsPerUnit, c.y + (pos.y - Screen.height / 2f) / PixelsPerUnit, c.z), new Vector3(0, 0, 1));
		}

		internal Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.y - c.y) * PixelsPerUnit + Screen.height / 2f, 0);
		}
	}

	public class AudioClip : Object { }

	// Records and logs what plays.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public void Play() { Debug.Log("Audio play " + (clip != null ? clip.name : "nothing") + (loop ? " (loop)" : string.Empty)); }
		public void PlayOneShot(AudioClip shot) { Debug.Log("Audio one shot " + (shot != null ? shot.name : "nothing")); }
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	// The controller is data on the component: each entry of bools is "parameter:State"; a state plays for
	// clipLength seconds, then the clip's animation event OnAnimation is sent to the object.
	public class Animator : Behaviour
	{
		public string[] bools = new string[0];
		public float clipLength = 0.3f;
		readonly Dictionary<string, bool> values = new Dictionary<string, bool>();
		string state = "Idle";
		string stateParameter;
		float stateTime;

		public void SetBool(string name, bool value) { values[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { nameHash = StringToHash("Base Layer." + state) }; }

		public static int StringToHash(string name)
		{
			int h = 23;
			foreach (char c in name) h = h * 31 + c;
			return h;
		}

		internal void Tick()
		{
			if (stateParameter == null)
			{
				foreach (string entry in bools)
				{
					string[] p = entry.Split(':');
					if (values.TryGetValue(p[0], out bool on) && on) { stateParameter = p[0]; state = p[1]; stateTime = 0; break; }
				}
				return;
			}
			stateTime += Time.deltaTime;
			if (stateTime < clipLength) return;
			gameObject.SendMessage("OnAnimation", SendMessageOptions.DontRequireReceiver);
			if (values.TryGetValue(stateParameter, out bool still) && still) stateTime = 0;
			else { stateParameter = null; state = "Idle"; }
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
