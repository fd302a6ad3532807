// Stand-in for the Unity player: the player loop that Unity runs around the game's scripts.
// Messages are found by name and called in Unity's order (Awake/OnEnable on activation, Start before the
// first Update, Update, coroutines, Invoke, LateUpdate, OnGUI, then destroys and scene loads at the end of
// the frame). Time advances by a fixed simulated step a frame. The host (example/ or a test) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameStep = 1f / 60f;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Task> s_Requests = new List<Task>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static readonly List<Action> s_NextFrame = new List<Action>();
		static string s_PendingLevel;

		/// <summary>Every line the game logged, in order.</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>Exceptions thrown by the game's messages (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Print the log to the console as it comes (the start program does).</summary>
		public static bool Echo;
		/// <summary>Raised when the world is reset, so stand-ins with static state start afresh.</summary>
		public static event Action Resetting;

		class InvokeCall
		{
			public MonoBehaviour Target;
			public string Method;
			public float Time, Repeat;
		}

		#region host API
		/// <summary>Starts afresh in the given scene, as the player does when it launches.</summary>
		public static void Start(string sceneName)
		{
			Reset();
			LoadScene(sceneName);
		}

		/// <summary>Destroys every object and clears time, input and pending work.</summary>
		public static void Reset()
		{
			foreach (GameObject go in AllObjects())
				if (go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_NextFrame.Clear();
			s_PendingLevel = null;
			Logs.Clear();
			Exceptions.Clear();
			Time.Reset();
			Input.Reset();
			Device.Reset();
			QualitySettings.Reset();
			PlayerPrefs.Reload();
			Application.loadedLevelName = "";
			if (Resetting != null) Resetting();
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			WaitForRequests();
			Time.Advance(FrameStep);
			Input.BeginFrame();

			List<MonoBehaviour> scripts = Behaviours();
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.m_Started || !mb.isActiveAndEnabled) continue;
				mb.m_Started = true;
				if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
				// Unity sends OnBecameVisible only when a renderer of the object comes into a
				// camera's view. Here every script with a method of that name gets it right after
				// its Start, and again in Activate whenever a started script is enabled anew.
				Send(mb, "OnBecameVisible");
			}
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "Update");
			RunCoroutines(false);
			RunInvokes();
			Action[] later = s_NextFrame.ToArray();
			s_NextFrame.Clear();
			foreach (Action a in later) Call(a);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
			// Unity calls OnGUI several times a frame, once for each GUI event such as layout and
			// repaint. Here each started, active and enabled script gets exactly one call, after
			// LateUpdate, and GUILayout.EndFrame then closes that single pass.
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "OnGUI");
			GUILayout.EndFrame();
			RunCoroutines(true);
			EndOfFrame();
		}

		/// <summary>Runs frames for the given simulated seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / FrameStep - 0.001f);
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>Runs frames until the condition holds or the simulated time is out; says whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!condition())
			{
				if (Time.unscaledTime >= end) return false;
				Frame();
			}
			return true;
		}

		/// <summary>For stand-ins of SDKs and devices: runs the action in the next frame, after the scripts' Update, as a callback from the device would come.</summary>
		public static void NextFrame(Action action) { s_NextFrame.Add(action); }

		static void Call(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				Exceptions.Add(e);
				Debug.LogError(e.GetType().Name + ": " + e.Message + " in a callback\n" + e.StackTrace);
			}
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours()) Send(mb, "OnApplicationPause", paused);
			PlayerPrefs.Save();
		}

		/// <summary>The app quits: OnApplicationQuit, then every object is torn down.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Behaviours()) Send(mb, "OnApplicationQuit");
			foreach (GameObject go in AllObjects())
				if (go.transform.parent == null) DestroyNow(go);
			PlayerPrefs.Save();
		}
		#endregion

		#region objects
		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static List<GameObject> AllObjects() { return s_Objects.FindAll(g => g.IsAlive); }

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
				if (go.IsAlive)
					foreach (Component c in go.m_Components)
						if (c is MonoBehaviour mb && c.IsAlive) list.Add(mb);
			return list;
		}

		internal static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_Children.ToArray()) CollectTree(child.gameObject, into);
		}

		internal static bool IsEngineComponent(Type type)
		{
			return type.Namespace != null && type.Namespace.StartsWith("UnityEngine") && typeof(Component).IsAssignableFrom(type)
				&& !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type) && type != typeof(Component)
				&& type != typeof(Behaviour) && type != typeof(MonoBehaviour);
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (go.activeInHierarchy) Activate(c);
		}

		internal static void Activate(Component c)
		{
			if (!(c is MonoBehaviour mb) || !c.IsAlive) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && mb.isActiveAndEnabled)
			{
				Send(mb, "OnEnable");
				if (mb.m_Started) Send(mb, "OnBecameVisible");
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && mb.m_Awoken && mb.enabled) Send(mb, "OnDisable");
			s_Coroutines.RemoveAll(co => co.Owner.gameObject == go);
		}

		/// <summary>Notes which objects of a tree are active, before a change that may activate or deactivate them.</summary>
		internal static KeyValuePair<List<GameObject>, List<bool>> ActiveStates(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			return new KeyValuePair<List<GameObject>, List<bool>>(tree, tree.ConvertAll(g => g.activeInHierarchy));
		}

		/// <summary>Sends the activation messages for the objects of a tree whose active state the change flipped.</summary>
		internal static void ActiveStatesChanged(KeyValuePair<List<GameObject>, List<bool>> before)
		{
			for (int i = 0; i < before.Key.Count; i++)
			{
				GameObject g = before.Key[i];
				if (before.Value[i] == g.activeInHierarchy) continue;
				if (before.Value[i]) Deactivate(g);
				else Activate(g);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null)) s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree)
				{
					if (g.activeInHierarchy)
						foreach (Component c in g.m_Components.ToArray())
							if (c is MonoBehaviour mb && mb.m_Awoken && mb.enabled) Send(mb, "OnDisable");
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy");
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
					g.m_Destroyed = true;
					s_Coroutines.RemoveAll(co => co.Owner.gameObject == g);
					s_Invokes.RemoveAll(i => i.Target.gameObject == g);
				}
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
				s_Objects.RemoveAll(g => g.m_Destroyed);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				if (comp is MonoBehaviour mb && mb.m_Awoken)
				{
					if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
				comp.m_Destroyed = true;
				comp.gameObject.m_Components.Remove(comp);
				s_Coroutines.RemoveAll(co => co.Owner == comp);
				s_Invokes.RemoveAll(i => i.Target == comp);
			}
			else obj.m_Destroyed = true;
		}

		internal static GameObject CloneGameObject(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			if (copy.activeInHierarchy)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(copy, tree);
				foreach (GameObject g in tree) if (g.activeInHierarchy) Activate(g);
			}
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.m_ActiveSelf = original.m_ActiveSelf;
			map[original] = copy;
			map[original.transform] = copy.transform;
			if (parent != null) copy.transform.SetParent(parent, false);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.m_Components)
				if (!(c is Transform) && c.IsAlive) map[c] = copy.AttachUnawoken(c.GetType());
			foreach (Transform child in original.transform.m_Children.ToArray())
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>
		/// Unity's Instantiate copies only serialized fields and leaves the rest at their defaults.
		/// This walk copies every instance field that the component's type and its bases up to
		/// Component declare, public or private, serialized or not, and redirects each reference to
		/// an object inside the cloned tree to that object's copy.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(from);
					if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
					f.SetValue(to, value);
				}
			if (to is MonoBehaviour mb) { mb.m_Awoken = false; mb.m_Started = false; }
		}
		#endregion

		#region messages
		/// <summary>Calls a Unity message on a script if it has one; an exception is logged and the loop goes on.</summary>
		public static object Send(Component target, string message, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), message, args.Length);
			if (method == null) return null;
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Exceptions.Add(e.InnerException);
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + target.GetType().Name + "." + message + "\n" + e.InnerException.StackTrace);
				return null;
			}
		}

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			if (s_Methods.TryGetValue(key, out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
			s_Methods[key] = found;
			return found;
		}

		internal static void Log(string line)
		{
			Logs.Add(line);
			if (Echo) Console.WriteLine(line);
		}
		#endregion

		#region coroutines and invokes
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { Owner = owner, Routine = routine };
			if (routine == null) { co.Done = true; return co; }
			co.Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in s_Coroutines.FindAll(c => c.Owner == owner && which(c))) co.Done = true;
			s_Coroutines.RemoveAll(c => c.Done);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.Waiting;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.ResumeTime;
			if (w is WWW www) return www.isDone;
			if (w is Coroutine inner) return inner.Done;
			return Time.frameCount >= co.ResumeFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.Done && co.Owner.IsAlive && Ready(co, endOfFrame)) Step(co);
			s_Coroutines.RemoveAll(c => c.Done);
		}

		static void Step(Coroutine co)
		{
			while (co.Stack.Count > 0 && !co.Done)
			{
				IEnumerator top = co.Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Exceptions.Add(e);
					Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine of " + co.Owner.GetType().Name + "\n" + e.StackTrace);
					co.Done = true;
					break;
				}
				if (!more) { co.Stack.Pop(); continue; }
				object yielded = top.Current;
				if (yielded is IEnumerator nested) { co.Stack.Push(nested); continue; }
				co.Waiting = yielded;
				co.ResumeFrame = Time.frameCount + 1;
				if (yielded is WaitForSeconds wait) co.ResumeTime = Time.time + wait.m_Seconds;
				return;
			}
			co.Done = true;
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			s_Invokes.Add(new InvokeCall { Target = target, Method = method, Time = Time.time + delay, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_Invokes.RemoveAll(i => i.Target == target && (method == null || i.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return s_Invokes.Exists(i => i.Target == target && i.Method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in s_Invokes.ToArray())
			{
				if (call.Time > Time.time || !call.Target.IsAlive) continue;
				if (call.Repeat > 0f) call.Time += call.Repeat;
				else s_Invokes.Remove(call);
				if (call.Target.isActiveAndEnabled) Send(call.Target, call.Method);
			}
		}
		#endregion

		#region network requests
		internal static void TrackRequest(Task request) { lock (s_Requests) s_Requests.Add(request); }

		// A request answers by the next frame: the loop waits for it, so a run does not depend on the network's speed.
		static void WaitForRequests()
		{
			Task[] pending;
			lock (s_Requests) { pending = s_Requests.ToArray(); s_Requests.Clear(); }
			foreach (Task t in pending)
			{
				try { t.Wait(TimeSpan.FromSeconds(30)); } catch (Exception) { }
			}
		}
		#endregion

		#region scenes
		internal static void RequestLoad(string sceneName) { s_PendingLevel = sceneName; }

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> pending in s_PendingDestroy.ToArray())
			{
				if (pending.Value > Time.time) continue;
				s_PendingDestroy.Remove(pending);
				DestroyNow(pending.Key);
			}
			if (s_PendingLevel != null)
			{
				string level = s_PendingLevel;
				s_PendingLevel = null;
				foreach (GameObject go in AllObjects())
					if (go.transform.parent == null && !go.m_DontDestroyOnLoad && !go.m_Placeholder) DestroyNow(go);
				LoadScene(level);
			}
			// Unity writes PlayerPrefs to disk on quit or when Save is called. Here they are saved
			// at the end of every frame, as well as in Pause and Quit.
			PlayerPrefs.Save();
		}

		static void LoadScene(string sceneName)
		{
			Application.loadedLevelName = sceneName;
			List<GameObject> created = SceneData.Build(sceneName);
			foreach (GameObject go in created)
				if (go.IsAlive && go.activeInHierarchy) Activate(go);
		}
		#endregion
	}
}
