// Part of the stand-in for the Unity engine (not the engine itself): the frame loop that the host program drives.
// The host creates what a scene holds (SceneBuilder), queues mouse events and runs frames; per frame the loop calls
// Start, Update, the coroutines, LateUpdate, OnPreRender/OnPostRender for each camera, OnGUI (a Repaint, then each
// queued mouse event), then the end-of-frame destroys and a pending Application.LoadLevel. Quit ends the program.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static List<Event> s_Mouse = new List<Event>();
		static Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
		internal static string s_PendingLevel;

		// What OnGUI drew this frame, one line a call: the control, its text or texture, its screen rect.
		public static readonly List<string> Drawn = new List<string>();
		// Exceptions thrown by the scripts' messages; like Unity, the loop logs them and goes on.
		public static readonly List<Exception> Exceptions = new List<Exception>();
		// Game objects made while this is set are assets (prefabs): outside the scene, sent no messages.
		public static bool CreatingAssets;
		// Creates the objects of the named scene; called by a level load.
		public static Action<string> SceneBuilder;
		// The real seconds one frame stands for.
		public static float FrameTime = 1f / 30f;

		public static void Reset()
		{
			foreach (GameObject go in s_Objects) { go.m_Destroyed = true; go.m_Active = false; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Destroys.Clear(); s_Mouse.Clear();
			Drawn.Clear(); Exceptions.Clear(); Debug.Logged.Clear();
			s_PendingLevel = null;
			SceneBuilder = null;
			CreatingAssets = false;
			Time.Reset();
			Application.s_Level = "";
			Screen.SetResolution(1024, 768, true);
			Input.mousePosition = Vector3.zero;
			Event.current = null;
			PlayerPrefs.Unload();
			Resources.Reset();
			LayerMask.Reset();
			RenderSettings.Reset();
			GUI.Reset();
			Social.Reset();
		}

		// Destroys what the last scene held (all but DontDestroyOnLoad objects) and builds the named one.
		public static void LoadScene(string name)
		{
			s_PendingLevel = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.m_Parent == null && !go.m_Kept) DestroyNow(go);
			Application.s_Level = name;
			if (SceneBuilder != null) SceneBuilder(name);
		}

		public static void QueueMouse(EventType type, Vector2 guiPosition)
		{
			s_Mouse.Add(new Event { type = type, mousePosition = guiPosition });
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));
		}

		public static void Frame()
		{
			Time.Advance(FrameTime);
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Running(mb) && !mb.m_Started) { mb.m_Started = true; mb.Send("Start"); }
			SendAll("Update");
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!co.m_Owner || !co.m_Owner.m_GameObject.m_Active) co.m_Done = true;
				else if (co.Ready) co.Step();
				if (co.m_Done) s_Coroutines.Remove(co);
			}
			SendAll("LateUpdate");
			foreach (Object cam in Object.FindObjectsOfType(typeof(Camera)))
			{
				if (!((Camera)cam).enabled) continue;
				Component[] scripts = ((Camera)cam).GetComponents(typeof(MonoBehaviour));
				foreach (Component c in scripts) ((MonoBehaviour)c).Send("OnPreRender");
				foreach (Component c in scripts) ((MonoBehaviour)c).Send("OnPostRender");
			}
			Drawn.Clear();
			SendGUI(new Event { type = EventType.Repaint, mousePosition = Event.current != null ? Event.current.mousePosition : Vector2.zero });
			List<Event> mouse = new List<Event>(s_Mouse);
			s_Mouse.Clear();
			foreach (Event e in mouse)
			{
				Input.mousePosition = new Vector3(e.mousePosition.x, Screen.height - e.mousePosition.y, 0f);
				SendGUI(e);
			}
			foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
				if (Time.time >= d.Value) { s_Destroys.Remove(d); DestroyNow(d.Key); }
			if (s_PendingLevel != null) LoadScene(s_PendingLevel);
		}

		// The program ends, as Unity quits: OnApplicationQuit to the running scripts, every object destroyed (OnDisable,
		// OnDestroy), then PlayerPrefs written.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Running(mb)) mb.Send("OnApplicationQuit");
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.m_Parent == null) DestroyNow(go);
			PlayerPrefs.Save();
		}

		static bool Running(MonoBehaviour mb) { return mb && mb.m_GameObject.m_Active && mb.enabled; }

		static void SendAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Running(mb) && mb.m_Started) mb.Send(message);
		}

		static void SendGUI(Event e)
		{
			Event.current = e;
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!Running(mb) || FindMessage(mb.GetType(), "OnGUI") == null) continue;
				GUI.BeginOnGUI();
				mb.Send("OnGUI");
			}
		}

		internal static MethodInfo FindMessage(Type type, string message)
		{
			MethodInfo m;
			if (s_Messages.TryGetValue((type, message), out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			s_Messages[(type, message)] = m;
			return m;
		}

		internal static bool Invoke(MonoBehaviour mb, Func<bool> call)
		{
			try { return call(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Exceptions.Add(e);
				Console.Error.WriteLine(e.GetType().Name + " in " + mb.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				return false;
			}
		}

		internal static Type FindType(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in a.GetTypes())
					if (t.Name == className && typeof(Component).IsAssignableFrom(t)) return t;
			return null;
		}

		internal static void Register(GameObject go)
		{
			go.m_IsAsset = false;
			s_Objects.Add(go);
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c);
			foreach (Transform child in go.transform.m_Children) Register(child.gameObject);
		}

		internal static void SetAsset(GameObject go, bool asset)
		{
			if (!asset) { Register(go); return; }
			go.m_IsAsset = true;
			s_Objects.Remove(go);
			s_Behaviours.RemoveAll(mb => mb.m_GameObject == go);
			foreach (Transform child in go.transform.m_Children) SetAsset(child.gameObject, true);
		}

		// Sends Awake/OnEnable or OnDisable where a change of activation reached; stops the coroutines of what went inactive.
		internal static void UpdateActivation(GameObject go)
		{
			bool now = !go.m_IsAsset && !go.m_Destroyed && go.activeInHierarchy;
			if (now != go.m_Active)
			{
				go.m_Active = now;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (now) { mb.DoAwake(); if (mb.enabled && go.m_Active) mb.Send("OnEnable"); }
					else if (mb.m_Awoken && mb.enabled) mb.Send("OnDisable");
				}
				if (!now) s_Coroutines.RemoveAll(co => co.m_Owner.m_GameObject == go);
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) UpdateActivation(child.gameObject);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj) s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && g.m_Active && ((MonoBehaviour)c).m_Awoken && ((MonoBehaviour)c).enabled) ((MonoBehaviour)c).Send("OnDisable");
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) ((MonoBehaviour)c).Send("OnDestroy");
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					g.m_Destroyed = true;
					g.m_Active = false;
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
					s_Objects.Remove(g);
					s_Behaviours.RemoveAll(mb => mb.m_GameObject == g);
				}
			}
			else if (comp is Transform) Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
			else if (comp != null)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.m_Awoken)
				{
					if (mb.enabled && mb.m_GameObject.m_Active) mb.Send("OnDisable");
					mb.Send("OnDestroy");
				}
				comp.m_GameObject.m_Components.Remove(comp);
				s_Behaviours.Remove(mb);
				comp.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, tree);
		}
	}
}
