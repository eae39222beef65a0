// Stand-in for the Unity engine: the player. It keeps the objects of the running level, runs the lifecycle
// (Awake/OnEnable on activation, Start before the first Update, Update every frame, coroutines, Invoke,
// animator clips, Destroy and LoadLevel at the end of the frame) at a fixed 30 frames a second, and is the
// host: it reads typed commands (wait S, tap PATH, drag DY, back, show, quit) and prints the screen.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Shares static lists of objects, coroutines, pending Invokes and pending Destroys with the
	/// object model. Setup clears them and must come before LoadLevel, which reads Root. Frame
	/// advances Time.time by a fixed 1/30 second and works through Start, Update, coroutines,
	/// Invokes, animators, Destroys and a queued level in that order. Tap, Drag and Back act on the
	/// game by setting Input fields around Frame calls. Only Main paces frames to the wall clock.
	/// </summary>
	public static class Player
	{
		internal class Pending
		{
			public Object target;
			public string method;
			public float time;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<Pending> destroys = new List<Pending>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static readonly List<string> openedUrls = new List<string>();
		internal static string levelToLoad;
		static int frameCount;
		static bool realTime;
		static readonly Stopwatch clock = new Stopwatch();

		public static string Root { get; private set; }
		public static readonly List<string> Errors = new List<string>();

		// The folder holding Resources/ (and Scenes/), found by walking up from the working or base folder.
		public static string FindRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "src"))) return d.FullName;
			throw new DirectoryNotFoundException("no Resources folder above " + Directory.GetCurrentDirectory());
		}

		public static void Setup(string root, string dataPath)
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			openedUrls.Clear();
			Errors.Clear();
			Resources.cache.Clear();
			PlayerPrefs.Reset();
			levelToLoad = null;
			frameCount = 0;
			Time.time = 0;
			Input.mouseDown = Input.mouseUp = Input.escape = false;
			Root = root;
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = Path.GetFullPath(dataPath);
			Application.loadedLevelName = string.Empty;
			if (Debug.output != null) Debug.output.Dispose();
			Debug.output = new StreamWriter(Path.Combine(dataPath, "log.txt"), true);
		}

		public static void LoadLevel(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keep) DestroyNow(go);
			List<GameObject> roots = ObjectFile.Load(Path.Combine(Root, "Scenes", name + ".json"), false);
			Application.loadedLevelName = name;
			foreach (GameObject go in roots)
				if (go.activeInHierarchy) Activate(go);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void RunSeconds(float seconds) { Step((int)Math.Round(seconds * 30)); }

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (int i = 0; i < maxSeconds * 30; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		// Presses the mouse on the object's screen point and releases it the next frame; answers the name of
		// the object under the point, or null.
		public static string Tap(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) return null;
			BoxCollider2D box = go.GetComponent<BoxCollider2D>();
			Vector3 world = go.transform.position;
			if (box != null) world += Vector3.Scale(box.offset, go.transform.lossyScale);
			Input.mousePosition = Camera.main.WorldToScreenPoint(world);
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition).origin, Vector2.up);
			string name = hit.collider != null ? hit.collider.name : null;
			Press(0);
			return name;
		}

		// Drags from a point of the background ("WhiteBoard") by dy screen pixels, upward when positive.
		public static bool Drag(float dy)
		{
			for (int y = 40; y < Screen.height; y += 40)
				for (int x = 20; x < Screen.width; x += 40)
				{
					RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenPointToRay(new Vector3(x, y, 0)).origin, Vector2.up);
					if (hit.collider == null || hit.collider.name != "WhiteBoard") continue;
					Input.mousePosition = new Vector3(x, y, 0);
					Press(dy);
					return true;
				}
			return false;
		}

		static void Press(float dy)
		{
			Input.mouseDown = true;
			Frame();
			Input.mouseDown = false;
			for (int i = 0; i < Math.Abs(dy) / 10; i++)
			{
				Input.mousePosition += new Vector3(0, Math.Sign(dy) * 10, 0);
				Frame();
			}
			Input.mouseUp = true;
			Frame();
			Input.mouseUp = false;
		}

		// The back key, held for the given number of frames.
		public static void Back(int frames = 1)
		{
			Input.escape = true;
			for (int i = 0; i < frames; i++) Frame();
			Input.escape = false;
			Frame();
		}

		// The level, its root objects and every visible text.
		public static string Show()
		{
			StringBuilder sb = new StringBuilder("Level: " + Application.loadedLevelName + "\nObjects:");
			foreach (GameObject go in objects)
				if (go.transform.parent == null && go.activeInHierarchy) sb.Append(" " + go.name);
			sb.Append("\n");
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy) continue;
				Renderer r = go.GetComponent<Renderer>();
				string text = go.GetComponent<TextMesh>() != null && (r == null || r.enabled) ? go.GetComponent<TextMesh>().text
					: go.GetComponent<UI.Text>() != null ? go.GetComponent<UI.Text>().text : null;
				if (!string.IsNullOrEmpty(text)) sb.Append(PathOf(go) + ": " + text.Replace("\n", " / ") + "\n");
			}
			return sb.ToString();
		}

		static string PathOf(GameObject go) { return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name; }

		public static void Quit()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				Call(mb, FindMethod(mb.GetType(), "OnApplicationPause", 1), new object[] { true });
				Call(mb, FindMethod(mb.GetType(), "OnApplicationQuit", 0), new object[0]);
			}
		}

		// The host: loads the Init level and runs frames in real time while it takes commands from standard
		// input; Debug.Log goes to log.txt in the data folder.
		public static void Main(string dataPath)
		{
			Setup(FindRoot(), dataPath);
			realTime = true;
			clock.Start();
			BlockingCollection<string> lines = new BlockingCollection<string>();
			new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.Add("quit"); }) { IsBackground = true }.Start();
			LoadLevel("Init");
			Console.WriteLine("Running the Init level; data in " + Application.persistentDataPath + ". Commands: wait S, tap PATH, drag DY, back, show, quit");
			while (true)
			{
				if (!lines.TryTake(out string line)) { Frame(); continue; }
				string[] cmd = line.Trim().Split(new[] { ' ' }, 2);
				string arg = cmd.Length > 1 ? cmd[1].Trim() : string.Empty;
				switch (cmd[0])
				{
					case "wait": RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
					case "tap": Console.WriteLine(GameObject.Find(arg) == null ? "no object " + arg : "tapped " + (Tap(arg) ?? "nothing")); break;
					case "drag": Console.WriteLine(Drag(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)) ? "dragged" : "nothing to drag"); break;
					case "back": Back(); break;
					case "show": Console.Write(Show()); break;
					case "quit": Quit(); return;
					case "": break;
					default: Console.WriteLine("unknown command " + cmd[0]); break;
				}
			}
		}

		static void Frame()
		{
			frameCount++;
			Time.time += Time.deltaTime;
			bool started = true;
			while (started)
			{
				started = false;
				foreach (MonoBehaviour mb in Behaviours())
					if (!mb.started && Runs(mb)) { mb.started = started = true; Call(mb, FindMethod(mb.GetType(), "Start", 0), new object[0]); }
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && Runs(mb)) Call(mb, FindMethod(mb.GetType(), "Update", 0), new object[0]);
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
				else if (Ready(co)) Resume(co);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Pending p in invokes.ToArray())
			{
				if (p.time > Time.time + 1e-4f) continue;
				invokes.Remove(p);
				if (!p.target.destroyed) Call(p.target, FindMethod(p.target.GetType(), p.method, 0), new object[0]);
			}
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is Animator a && a.enabled && !a.destroyed) a.Tick();
			foreach (Pending p in destroys.ToArray())
				if (p.time <= Time.time + 1e-4f) { destroys.Remove(p); DestroyNow(p.target); }
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadLevel(name);
			}
			if (realTime)
			{
				int wait = (int)(frameCount * 1000 / 30 - clock.ElapsedMilliseconds);
				if (wait > 0) Thread.Sleep(wait);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static bool Runs(MonoBehaviour mb) { return mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		internal static void Awaken(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, FindMethod(mb.GetType(), "Awake", 0), new object[0]);
			}
			if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enableCalled = true;
				Call(mb, FindMethod(mb.GetType(), "OnEnable", 0), new object[0]);
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Awaken(mb);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour mb) mb.enableCalled = false;
			foreach (Transform child in go.transform.children) Deactivate(child.gameObject);
		}

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == argCount || ps.Length > argCount && ps[argCount].HasDefaultValue || ps.Length == 0) { found = m; break; }
				}
			return methods[key] = found;
		}

		internal static void Call(object target, MethodInfo m, object[] args)
		{
			if (m == null) return;
			if (m.GetParameters().Length == 0) args = new object[0];
			try
			{
				if (m.Invoke(target, args) is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		static void Report(Exception e)
		{
			Debug.LogError(e);
			Errors.Add(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { routine = routine, owner = owner };
			Resume(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e)
			{
				Report(e);
				co.done = true;
				return;
			}
			co.frame = frameCount;
			co.waiting = co.routine.Current;
			if (co.waiting is WaitForSeconds w) co.until = Time.time + w.seconds;
			if (co.waiting is IEnumerator nested) co.waiting = StartCoroutine(co.owner, nested);
			// As in Unity, waiting on a coroutine that has already finished goes on at once.
			if (co.waiting is Coroutine inner && inner.done) Resume(co);
		}

		static bool Ready(Coroutine co)
		{
			if (frameCount <= co.frame) return false;
			if (co.waiting is WaitForSeconds) return Time.time >= co.until - 1e-4f;
			if (co.waiting is Coroutine inner) return inner.done;
			return true;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			destroys.Add(new Pending { target = obj, time = Time.time + t });
		}

		/// <summary>
		/// Unlike Unity, no OnDisable or OnDestroy is called on destroyed MonoBehaviours, either
		/// here or through LoadLevel. They are only marked destroyed and drop out of Behaviours
		/// once removed from their lists.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.transform.Detach();
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		// Instantiate: copies the hierarchy with a new instance of each component; serialized fields are
		// copied, references into the copied hierarchy pointed at the copies.
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.transform.localPosition = source.transform.position;
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
			if (copy.activeInHierarchy) Activate(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false) { active = source.active, tag = source.tag };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = go.AddComponent(c.GetType(), false);
			foreach (Transform child in source.transform.children.ToArray())
				if (!child.destroyed) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity also serializes private fields marked SerializeField and Serializable
					// classes. Here, user types copy only public fields whose type Serialized
					// accepts, while engine types copy every field that is not readonly.
					if (f.IsInitOnly || !engine && (!f.IsPublic || !Serialized(f.FieldType))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || typeof(Object).IsAssignableFrom(t);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is IList list && (value is Array || value.GetType().IsGenericType))
			{
				IList result = value is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length) : (IList)Activator.CreateInstance(value.GetType());
				for (int i = 0; i < list.Count; i++)
				{
					if (value is Array) result[i] = Remap(list[i], map);
					else result.Add(Remap(list[i], map));
				}
				return result;
			}
			return value;
		}
	}
}
