// Part of the stand-in for the Unity engine API used by the game's scripts (not the engine itself):
// renderers, materials, meshes, animation, particles and render settings. Nothing is rendered; they keep state.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		[System.NonSerialized] internal Renderer m_Owner;

		public Texture mainTexture;

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.m_Offsets = new Dictionary<string, Vector2>(m_Offsets);
			copy.m_Owner = null;
			return copy;
		}
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		// A copy of the array: edits must be assigned back.
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		// The first use gives this renderer its own copy of the shared material ("name (Instance)").
		public Material material
		{
			get { return m_Materials.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_Materials.Length];
				for (int i = 0; i < result.Length; i++) result[i] = Own(i);
				return result;
			}
			set { sharedMaterials = value; }
		}

		Material Own(int i)
		{
			Material m = m_Materials[i];
			if (m == null || ReferenceEquals(m.m_Owner, this)) return m;
			Material copy = (Material)Instantiate(m);
			copy.name = m.name + " (Instance)";
			copy.m_Owner = this;
			m_Materials[i] = copy;
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Color[] m_Colors = new Color[0];

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; } }

		internal override Object CloneAsset()
		{
			Mesh copy = (Mesh)base.CloneAsset();
			copy.m_Vertices = (Vector3[])m_Vertices.Clone();
			copy.m_Colors = (Color[])m_Colors.Clone();
			return copy;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	// State only: whether it plays, and the states of its clips.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }

		// Stand-in for a clip set up in the editor: adds its state.
		public AnimationState AddClip()
		{
			AnimationState state = new AnimationState();
			m_States.Add(state);
			return state;
		}

		public bool Play()
		{
			m_Playing = true;
			return true;
		}

		// Stops and rewinds every state.
		public void Stop()
		{
			m_Playing = false;
			foreach (AnimationState state in m_States) state.normalizedTime = 0f;
		}

		public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }
	}

	[Serializable]
	public class AnimationState
	{
		public float normalizedTime;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
	}

	public class ParticleSystem : Component
	{
		bool m_Playing;

		public bool enableEmission = true;
		public bool isPlaying { get { return m_Playing; } }

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);

		internal static void Reset()
		{
			fog = false;
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		}
	}
}
