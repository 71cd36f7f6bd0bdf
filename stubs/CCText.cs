// Stand-in for the CCText text-mesh asset: CCText lays its text out as quads and runs the
// CCTextModifiers on its object each time the text or colour changes.
using UnityEngine;

public abstract class CCTextModifier : MonoBehaviour
{
	public abstract void Modify(CCText text);
}

/// <summary>
/// One quad of four vertices per character above ' ' (bottom pair first, then the top pair), each
/// character one unit wide and each line one unit lower than the last.
/// </summary>
public class CCText : MonoBehaviour
{
	string content = "";
	Color color = Color.white;

	public Mesh mesh = new Mesh();
	public Vector3 minBounds, maxBounds;

	public string text { get { return content; } set { content = value; Rebuild(); } }
	public Color Color { get { return color; } set { color = value; Rebuild(); } }
	public int Length { get { return content.Length; } }
	public char this[int index] { get { return content[index]; } }
	public Color[] colors { get { return mesh.colors; } }
	public Vector3[] vertices { get { return mesh.vertices; } }

	void Rebuild()
	{
		var quads = new System.Collections.Generic.List<Vector3>();
		int column = 0, line = 0, widest = 0;
		foreach (char c in content)
		{
			if (c == '\n') { line++; column = 0; continue; }
			if (c > ' ')
			{
				quads.Add(new Vector3(column, -line - 1));
				quads.Add(new Vector3(column + 1, -line - 1));
				quads.Add(new Vector3(column, -line));
				quads.Add(new Vector3(column + 1, -line));
			}
			column++;
			widest = System.Math.Max(widest, column);
		}
		mesh.vertices = quads.ToArray();
		mesh.colors = new Color[quads.Count];
		for (int i = 0; i < quads.Count; i++) mesh.colors[i] = color;
		minBounds = new Vector3(0, -line - 1);
		maxBounds = new Vector3(widest, 0);
		foreach (CCTextModifier modifier in GetComponents<CCTextModifier>()) modifier.Modify(this);
	}
}
