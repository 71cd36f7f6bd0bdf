using UnityEngine;

public static class MathExt
{
	/// <summary>
	/// Wraps an angle in radians into (-PI, PI].
	/// </summary>
	public static float WrapPI(float angle)
	{
		while (angle > Mathf.PI) angle -= 2 * Mathf.PI;
		while (angle <= -Mathf.PI) angle += 2 * Mathf.PI;
		return angle;
	}

	/// <summary>
	/// Whether p lies inside triangle a, b, c (or on its edge), in x and y, whatever its winding.
	/// </summary>
	public static bool IsPointInsideTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
	{
		float d1 = Cross(p, a, b);
		float d2 = Cross(p, b, c);
		float d3 = Cross(p, c, a);
		bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
		bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
		return !(hasNegative && hasPositive);
	}

	static float Cross(Vector3 p, Vector3 a, Vector3 b)
	{
		return (p.x - b.x) * (a.y - b.y) - (a.x - b.x) * (p.y - b.y);
	}
}
