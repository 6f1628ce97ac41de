// Part of the stand-in for the Unity engine API used by the game's scripts (not the engine itself):
// immediate-mode GUI state (color, enabled, depth, matrix, skin, groups) and drawing calls, which only append
// what was drawn, with its on-screen rect, to Engine.Drawn during a Repaint event.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Holds the immediate-mode GUI state that BeginOnGUI resets before each script's OnGUI. During
	/// a Repaint event, each drawing call becomes one line of Engine.Drawn. Its rect is shifted by
	/// the top group's offset and mapped through GUI.matrix, and its numbers are rounded to two
	/// places. Nested groups add their position to the enclosing offset. RotateAroundPivot and
	/// ScaleAroundPivot premultiply GUI.matrix about a pivot given in group space.
	/// </summary>
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUI
	{
		static Color s_Color = Color.white;
		static bool s_Enabled = true;
		static int s_Depth;
		static Matrix4x4 s_Matrix = Matrix4x4.identity;
		static GUISkin s_Skin;
		static GUISkin s_DefaultSkin;
		static readonly List<Vector2> s_Groups = new List<Vector2>();

		public static Color color { get { return s_Color; } set { s_Color = value; } }
		public static bool enabled { get { return s_Enabled; } set { s_Enabled = value; } }
		public static int depth { get { return s_Depth; } set { s_Depth = value; } }
		public static Matrix4x4 matrix { get { return s_Matrix; } set { s_Matrix = value; } }

		public static GUISkin skin
		{
			get { if (s_Skin == null) s_Skin = DefaultSkin; return s_Skin; }
			set { s_Skin = value != null ? value : DefaultSkin; }
		}

		internal static GUISkin DefaultSkin
		{
			get
			{
				if (s_DefaultSkin == null)
				{
					s_DefaultSkin = new GUISkin();
					s_DefaultSkin.name = "DefaultSkin";
					s_DefaultSkin.box.alignment = TextAnchor.UpperCenter;
					s_DefaultSkin.box.wordWrap = true;
					s_DefaultSkin.label.wordWrap = true;
				}
				return s_DefaultSkin;
			}
		}

		// Per OnGUI call, as Unity does before each script's OnGUI: default skin, white, enabled, identity, no groups.
		internal static void BeginOnGUI()
		{
			s_Skin = DefaultSkin;
			s_Color = Color.white;
			s_Enabled = true;
			s_Depth = 0;
			s_Matrix = Matrix4x4.identity;
			s_Groups.Clear();
		}

		// For tests: also a fresh default skin (the scripts edit its styles in place).
		internal static void Reset()
		{
			s_DefaultSkin = null;
			BeginOnGUI();
		}

		internal static Vector2 GroupOffset { get { return s_Groups.Count > 0 ? s_Groups[s_Groups.Count - 1] : Vector2.zero; } }

		public static void BeginGroup(Rect position)
		{
			s_Groups.Add(GroupOffset + new Vector2(position.x, position.y));
		}

		public static void EndGroup()
		{
			if (s_Groups.Count == 0) { Debug.LogError("GUI.EndGroup without a matching BeginGroup"); return; }
			s_Groups.RemoveAt(s_Groups.Count - 1);
		}

		/// <summary>
		/// The style argument is ignored in this stub, so its alignment, colours and font change
		/// nothing; Unity draws the box with that style.
		/// </summary>
		public static void Box(Rect position, string text, GUIStyle style)
		{
			Record("Box " + Quote(text), position);
		}

		public static void Label(Rect position, string text)
		{
			Record("Label " + Quote(text), position);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTexture(position, image, ScaleMode.StretchToFill);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			if (!Repainting) return;
			if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
			Rect r = position;
			if (scaleMode == ScaleMode.ScaleToFit && image.width > 0 && image.height > 0 && position.width != 0f && position.height != 0f)
			{
				float imageAspect = (float)image.width / image.height, destAspect = position.width / position.height;
				if (destAspect > imageAspect)
				{
					float s = imageAspect / destAspect;
					r = new Rect(position.x + position.width * (1f - s) * 0.5f, position.y, s * position.width, position.height);
				}
				else
				{
					float s = destAspect / imageAspect;
					r = new Rect(position.x, position.y + position.height * (1f - s) * 0.5f, position.width, s * position.height);
				}
			}
			Record("DrawTexture " + TexName(image), r);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
		{
			if (!Repainting) return;
			if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTextureWithTexCoords"); return; }
			Record("DrawTextureWithTexCoords " + TexName(image), position, " uv " + Fmt(texCoords));
		}

		// A press or drag on the slider sets the value at that point of its width.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Event e = Event.current;
			if (e != null && (e.type == EventType.MouseDown || e.type == EventType.MouseDrag) && position.Contains(e.mousePosition))
				value = leftValue + (rightValue - leftValue) * (e.mousePosition.x - position.x) / position.width;
			Record("HorizontalSlider " + Num(value), position);
			return value;
		}

		/// <summary>
		/// In this stub keystrokes never reach the field and the text comes back unchanged, whereas
		/// Unity edits it from keyboard events.
		/// </summary>
		public static string TextField(Rect position, string text)
		{
			Record("TextField " + Quote(text), position);
			return text;
		}

		static bool Repainting { get { return Event.current != null && Event.current.type == EventType.Repaint; } }

		// The rect on screen: group offset first, then GUI.matrix on the four corners (their bounding box).
		internal static Rect ToScreen(Rect r)
		{
			Vector2 o = GroupOffset;
			float x0 = r.x + o.x, y0 = r.y + o.y, x1 = x0 + r.width, y1 = y0 + r.height;
			Vector3 a = s_Matrix.MultiplyPoint(new Vector3(x0, y0, 0f)), b = s_Matrix.MultiplyPoint(new Vector3(x1, y0, 0f));
			Vector3 c = s_Matrix.MultiplyPoint(new Vector3(x0, y1, 0f)), d = s_Matrix.MultiplyPoint(new Vector3(x1, y1, 0f));
			float minX = Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), maxX = Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x));
			float minY = Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)), maxY = Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y));
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		// One line: what, the rect on screen, extra, then the colour when not white and "disabled" when GUI.enabled is off.
		static void Record(string what, Rect position, string extra = "")
		{
			if (!Repainting) return;
			StringBuilder sb = new StringBuilder(what);
			sb.Append(' ').Append(Fmt(ToScreen(position))).Append(extra);
			if (s_Color != Color.white) sb.Append(" color (").Append(Num(s_Color.r)).Append(',').Append(Num(s_Color.g)).Append(',').Append(Num(s_Color.b)).Append(',').Append(Num(s_Color.a)).Append(')');
			if (!s_Enabled) sb.Append(" disabled");
			Engine.Drawn.Add(sb.ToString());
		}

		static string TexName(Texture t) { return string.IsNullOrEmpty(t.name) ? "(unnamed)" : t.name; }

		static string Quote(string s) { return "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\""; }

		static string Fmt(Rect r) { return "(" + Num(r.x) + "," + Num(r.y) + "," + Num(r.width) + "," + Num(r.height) + ")"; }

		internal static string Num(float v)
		{
			double d = Math.Round((double)v, 2);
			if (d == 0.0) d = 0.0;
			return d.ToString("0.##", CultureInfo.InvariantCulture);
		}
	}

	public static class GUIUtility
	{
		// Pivots are in the current group's space, as in Unity (unclipped by the group offset).
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GUI.GroupOffset;
			float rad = angle * (float)Math.PI / 180f, cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
			Matrix4x4 r = Matrix4x4.identity;
			r.m00 = cos; r.m01 = -sin;
			r.m10 = sin; r.m11 = cos;
			GUI.matrix = Translation(p.x, p.y) * r * Translation(-p.x, -p.y) * GUI.matrix;
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GUI.GroupOffset;
			Matrix4x4 s = Matrix4x4.identity;
			s.m00 = scale.x; s.m11 = scale.y;
			GUI.matrix = Translation(p.x, p.y) * s * Translation(-p.x, -p.y) * GUI.matrix;
		}

		static Matrix4x4 Translation(float x, float y)
		{
			Matrix4x4 m = Matrix4x4.identity;
			m.m03 = x; m.m13 = y;
			return m;
		}
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		internal const float CharWidth = 8f, LineHeight = 16f;

		GUIStyleState m_Normal = new GUIStyleState();

		public TextAnchor alignment;
		public Font font;
		public bool wordWrap;
		public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value ?? new GUIStyleState(); } }

		// Fixed 8x16 px per character; lines split at '\n'.
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = Lines(content);
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(longest * CharWidth, lines.Length * LineHeight);
		}

		// With wordWrap, each line wraps at word boundaries to fit width (a word too long is broken).
		public float CalcHeight(GUIContent content, float width)
		{
			string[] lines = Lines(content);
			if (!wordWrap) return lines.Length * LineHeight;
			int max = Math.Max(1, (int)(width / CharWidth));
			int count = 0;
			foreach (string line in lines)
			{
				int len = 0, rows = 1;
				foreach (string word in line.Split(' '))
				{
					int w = word.Length;
					if (len > 0 && len + 1 + w <= max) { len += 1 + w; continue; }
					if (len > 0) rows++;
					while (w > max) { w -= max; rows++; }
					len = w;
				}
				count += rows;
			}
			return count * LineHeight;
		}

		static string[] Lines(GUIContent content)
		{
			string text = content != null && content.text != null ? content.text : "";
			return text.Replace("\r", "").Split('\n');
		}
	}

	public class GUIContent
	{
		public string text;

		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUISkin : Object
	{
		GUIStyle m_Box = new GUIStyle(), m_Label = new GUIStyle();

		public GUIStyle box { get { return m_Box; } set { m_Box = value ?? new GUIStyle(); } }
		public GUIStyle label { get { return m_Label; } set { m_Label = value ?? new GUIStyle(); } }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
