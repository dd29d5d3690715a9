/*
 * Adds extra spacing between the characters of a UI Text. ModifyMesh splits the text at newlines
 * and records each line's vertex range in a Line. It then shifts every vertex right by
 * _textSpacing times its character index within that line and writes it back to the mesh.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Line {
	public Line(int startVertexIndex, int length) {
		
		this._startVertexIndex = startVertexIndex;
		// Six stream vertices per character; for example, start 0 and length 4 give end 23 and
		// count 24.
		this._endVertexIndex = length * 6 - 1 + startVertexIndex;
		this._vertexCount = length * 6;
		
	}
	
	private int _startVertexIndex;
	public int StartVertexIndex {
		get {
			return this._startVertexIndex;
		}
	}
	private int _endVertexIndex;
	public int EndVertexIndex {
		get {
			return this._endVertexIndex;
		}
	}
	private int _vertexCount;
	public int VertexCount {
		get {
			return this._vertexCount;
		}
	}
}

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
	public float _textSpacing = 1.0f;

	public override void ModifyMesh(VertexHelper vh) {

		if (!IsActive() || vh.currentVertCount == 0) {
			return;
		}

		

		Text elem = GetComponent<Text>();
		if (elem == null) {
			Debug.LogError("Missing Text component");
			return;
		}

		List<UIVertex> verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);

		int count = vh.currentIndexCount;
		string[] lines = elem.text.Split ('\n');	//Line[]用于存储每一行文本对应在mesh中的起始结束位置
		Line[] linesLengthList = new Line[lines.Length];
		for (int k = 0; k < linesLengthList.Length; k ++) {
			if (k == 0) {
				// Every line but the last counts its newline as one more character; for example,
				// "ab", newline, "cd" gives vertices 0 to 17 and 18 to 29.
				linesLengthList[k] = new Line(0, lines[k].Length + 1);		//这是因为英文中是split本来也会插入“\n”符，要多加上一个偏移量
			}
			else if (k > 0 && k < linesLengthList.Length - 1){
				linesLengthList[k] = new Line(linesLengthList[k - 1].EndVertexIndex + 1, lines[k].Length + 1);		//这是因为英文中是split本来也会插入“\n”符，要多加上一个偏移量
			}
			else {
				linesLengthList[k] = new Line(linesLengthList[k - 1].EndVertexIndex + 1, lines[k].Length);
			}
		}

			UIVertex vertex;
			for (int j = 0; j < linesLengthList.Length; j ++) {
				for (int i = linesLengthList[j].StartVertexIndex + 6; i <= linesLengthList[j].EndVertexIndex; i++) {
					if (i >= 0 && i < verts.Count) {
						vertex = verts[i];
						// Integer division gives the character index in the line, and starting at
						// plus 6 leaves the first character unmoved; for example, start plus 13 is
						// character 2 and moves by 2 times _textSpacing.
						vertex.position += new Vector3(_textSpacing * ((i - linesLengthList[j].StartVertexIndex) / 6), 0, 0);

						verts[i] = vertex;
						// The stream holds two triangles per quad in slots 0, 1, 2, 2, 3, 0. Slots
						// 0 to 2 write quad vertices 0 to 2, slot 4 writes vertex 3, and slots 3
						// and 5 repeat vertices already written.
						if (i % 6 <= 2) {
							vh.SetUIVertex(vertex, (i / 6) * 4 + (i % 6));
						}
						if (i % 6 == 4) {
							vh.SetUIVertex(vertex, (i / 6) * 4 + (i - 1) % 6);
						}
					}
				}
			}

		
	}
}
