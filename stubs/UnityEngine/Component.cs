// Part of the stand-in for the Unity engine API that the game's scripts call (not the engine itself):
// components, behaviours with their enabled state, and MonoBehaviour with its messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Components pass their game object's data and searches through to it. Behaviour's enabled
	/// setter sends OnEnable or OnDisable only to a MonoBehaviour that has already had Awake and
	/// whose object is active. StartCoroutine steps a routine once right away and hands any
	/// unfinished one to Engine.s_Coroutines. Engine.Frame resumes it when Ready holds: after the
	/// wait's seconds, once the WWW or awaited coroutine is done, or otherwise on a later frame.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		internal override bool IsAlive { get { return base.IsAlive && !ReferenceEquals(m_GameObject, null); } }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public GUITexture guiTexture { get { return (GUITexture)GetComponent(typeof(GUITexture)); } }
		public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }
		public ParticleSystem particleSystem { get { return (ParticleSystem)GetComponent(typeof(ParticleSystem)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.m_Awoken && m_GameObject.m_Active) mb.Send(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal object m_Current;
		internal float m_ResumeAt;
		internal int m_Frame;
		internal bool m_Done;

		// Runs the routine up to its next yield.
		internal void Step()
		{
			m_Frame = Time.frameCount;
			if (!Engine.Invoke(m_Owner, () => m_Routine.MoveNext())) { m_Done = true; return; }
			m_Current = m_Routine.Current;
			WaitForSeconds wait = m_Current as WaitForSeconds;
			if (wait != null) m_ResumeAt = Time.time + wait.m_Seconds;
		}

		internal bool Ready
		{
			get
			{
				if (m_Current is WaitForSeconds) return Time.time >= m_ResumeAt;
				if (m_Current is WWW) return ((WWW)m_Current).isDone;
				if (m_Current is Coroutine) return ((Coroutine)m_Current).m_Done;
				return Time.frameCount > m_Frame;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.m_Active)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Routine = routine, m_Owner = this };
			co.Step();
			if (!co.m_Done) Engine.s_Coroutines.Add(co);
			return co;
		}

		internal void DoAwake()
		{
			if (m_Awoken) return;
			m_Awoken = true;
			Send("Awake");
		}

		// Sends an engine message to this behaviour, as Unity does: private or public, any class in its line.
		internal object Send(string message)
		{
			MethodInfo m = Engine.FindMessage(GetType(), message);
			if (m == null) return null;
			object result = null;
			Engine.Invoke(this, () => { result = m.Invoke(this, null); return true; });
			IEnumerator routine = result as IEnumerator;
			if (routine != null && m_GameObject.m_Active) StartCoroutine(routine);
			return result;
		}
	}
}
