// Stand-in for UnityEngine.UI (the engine's UI package): Graphic, Text, Image, GraphicRaycaster and the
// mesh-effect pieces (BaseMeshEffect, VertexHelper, UIVertex). Only what src/ calls.
// Graphics keep their state; nothing is drawn. Text measures itself simply from its characters and fontSize.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;
		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}


		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		static readonly Regex RichTag = new Regex("<[^<>]+>");

		string m_Text = "";
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;
		public bool supportRichText { get; set; } = true;

		string[] ShownLines()
		{
			string shown = supportRichText ? RichTag.Replace(text, "") : text;
			return shown.Split('\n');
		}

		// Widest line: one character is fontSize wide.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in ShownLines())
					longest = Mathf.Max(longest, line.Length);
				return longest * fontSize;
			}
		}

		// One line is fontSize * lineSpacing high.
		public virtual float preferredHeight
		{
			get { return ShownLines().Length * fontSize * lineSpacing; }
		}
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }

		Sprite m_OverrideSprite;
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
			set { m_OverrideSprite = value; }
		}

		float m_FillAmount = 1f;
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public class GraphicRaycaster : UIBehaviour { }

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	// A real vertex list: four vertices and two triangles (0,1,2 and 2,3,0) a quad.
	public class VertexHelper : System.IDisposable
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();

		public int currentVertCount { get { return m_Verts.Count; } }
		public int currentIndexCount { get { return m_Indices.Count; } }

		public void Clear()
		{
			m_Verts.Clear();
			m_Indices.Clear();
		}

		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = m_Verts.Count;
			for (int i = 0; i < 4; i++)
				m_Verts.Add(verts[i]);
			m_Indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex = m_Verts[i];
		}

		public void SetUIVertex(UIVertex vertex, int i)
		{
			m_Verts[i] = vertex;
		}

		// One entry per triangle corner, in index order.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in m_Indices)
				stream.Add(m_Verts[i]);
		}

		public void Dispose() { }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
