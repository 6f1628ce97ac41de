// Part of the stand-in for the Unity engine API used by the game's scripts (not the engine itself):
// textures with real pixels, text assets, and the GUIText / GUITexture components (state only).
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width, m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	// Pixels row by row from the bottom-left; a new texture is transparent black.
	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Pixels = new Color[m_Width * m_Height];
		}

		// Coordinates outside the texture are clamped to its edges.
		public Color GetPixel(int x, int y)
		{
			if (m_Pixels.Length == 0) return new Color(0f, 0f, 0f, 0f);
			x = Math.Min(Math.Max(x, 0), m_Width - 1);
			y = Math.Min(Math.Max(y, 0), m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}

		public void Apply() { }

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.m_Pixels = (Color[])m_Pixels.Clone();
			return copy;
		}
	}

	public class TextAsset : Object
	{
		string m_Text;

		public TextAsset() { m_Text = ""; }
		public TextAsset(string text) { m_Text = text ?? ""; }

		public string text { get { return m_Text; } }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
