// Part of the stand-in for the Unity engine API that the game's scripts call (not the engine itself):
// game objects, their components, activation and the searches by name and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Game objects keep their components in a list with the Transform first, and they register
	/// with Engine unless made while Engine.CreatingAssets is set. m_ActiveSelf is the object's own
	/// flag, and m_Active caches whether it is live in the scene; Engine.UpdateActivation
	/// recomputes m_Active down the tree. Component searches go through that list in order, and
	/// searches by name or tag look only at active registered objects.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_Active;
		[NonSerialized] internal bool m_IsAsset;
		[NonSerialized] internal bool m_Kept;
		Transform m_Transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, Engine.CreatingAssets)
		{
			if (!m_IsAsset) { Engine.Register(this); Engine.UpdateActivation(this); }
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = true;
			m_Transform = new Transform();
			Attach(m_Transform);
			m_IsAsset = asset;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.UpdateActivation(this);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (m_Active && c is MonoBehaviour)
			{
				MonoBehaviour mb = (MonoBehaviour)c;
				Engine.s_Behaviours.Add(mb);
				mb.DoAwake();
				if (mb.enabled) mb.Send("OnEnable");
			}
			else if (!m_IsAsset && c is MonoBehaviour) Engine.s_Behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type) { return m_Components.Find(c => c.GetType().Name == type); }

		public Component[] GetComponents(Type type)
		{
			return m_Components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public T[] GetComponentsInChildren<T>() { return Array.ConvertAll(GetComponentsInChildren(typeof(T), false), c => (T)(object)c); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents(type));
			foreach (Transform child in go.transform.m_Children)
				Collect(child.gameObject, type, includeInactive, found);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.s_Objects)
				if (go.m_Active && go.name == name) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.s_Objects.FindAll(go => go.m_Active && go.tag == tag).ToArray();
		}
	}
}
