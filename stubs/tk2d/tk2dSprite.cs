// Stand-in for the 2D Toolkit asset (tk2d): sprites, text meshes, fonts and sprite collections.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dSprite : tk2dBaseSprite
{
	/// <summary>The name of the sprite shown.</summary>
	public string spriteName;

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dFontData : Object { }

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dFontData font;
}

public class tk2dSpriteCollectionData : Object { }
