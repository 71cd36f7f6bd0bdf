using System.Linq;
using UnityEngine;
using Xunit;

public class AnimationTests : SceneTest
{
	static void Frames(int count) { for (int i = 0; i < count; i++) Player.Step(); }

	/// <summary>
	/// halfway is the share of the way each curve should have covered at half the duration.
	/// </summary>
	[Theory]
	[InlineData(CurveType.Linear, 0.5f)]
	[InlineData(CurveType.Acceleration, 0.25f)]
	[InlineData(CurveType.Deceleration, 0.75f)]
	[InlineData(CurveType.Smooth, 0.5f)]
	public void EachAnimationFollowsItsCurveAndEndsAtItsTarget(CurveType curve, float halfway)
	{
		var go = new GameObject("target");
		var sprite = go.AddComponent<tk2dSprite>();
		var text = go.AddComponent<tk2dTextMesh>();
		DalrilinAnimate.Move(go.transform, Vector3.zero, new Vector3(2, 4, 6), curve, 0.5f, true);
		DalrilinAnimate.Rotate(go.transform, Vector3.zero, new Vector3(0, 0, 90), curve, 0.5f);
		DalrilinAnimate.Tween(go.transform, Vector3.one, new Vector3(3, 3, 3), curve, 0.5f, true);
		DalrilinAnimate.Tween(sprite, Vector3.one, Vector3.zero, curve, 0.5f);
		DalrilinAnimate.Colorize(text, Color.white, Color.red, curve, 0.5f);
		DalrilinAnimate.Fade(sprite, 1f, 0.3f, curve, 0.5f);

		Frames(15);
		// Each expected value is start + (end − start) × halfway; for the fade that is 1 + (0.3 −
		// 1) × halfway, so linear gives 0.65.
		Assert.Equal(2 * halfway, go.transform.position.x, 3);
		Assert.Equal(90 * halfway, go.transform.localEulerAngles.z, 3);
		Assert.Equal(1 + 2 * halfway, go.transform.localScale.x, 3);
		Assert.Equal(1 - halfway, sprite.scale.y, 3);
		Assert.Equal(1 - halfway, text.color.g, 3);
		Assert.Equal(1 - 0.7f * halfway, sprite.color.a, 3);

		// Twenty more frames bring the total to 35, about 0.583 s, past the end, so every value
		// must sit exactly on its target.
		Frames(20);
		Assert.Equal(new Vector3(2, 4, 0), go.transform.position);
		Assert.Equal(90f, go.transform.localEulerAngles.z);
		Assert.Equal(new Vector3(3, 3, 3), go.transform.localScale);
		Assert.Equal(Vector3.zero, sprite.scale);
		Assert.Equal(Color.red, text.color);
		Assert.Equal(0.3f, sprite.color.a);
	}

	[Fact]
	public void AYieldedAnimationIsWaitedFor()
	{
		var go = new GameObject("target");
		var host = go.AddComponent<DalrilinMove>();
		bool after = false;
		host.StartCoroutine(Sequence());
		System.Collections.IEnumerator Sequence()
		{
			yield return DalrilinAnimate.Tween(go.transform, Vector3.one, Vector3.zero, CurveType.Linear, 0.5f);
			after = go.transform.localScale.x == 0;
		}
		// The tween lasts 0.5 s, which is 30 frames. After 29 frames the code after the yield has
		// not run. Three more frames let the tween finish and the waiting coroutine resume on a
		// later step.
		Frames(29);
		Assert.False(after);
		Frames(3);
		Assert.True(after);
	}

	/// <summary>
	/// Half the absolute cross product of two edges; (0,0), (0,1), (1,1) gives |0·1 − 1·1| / 2 =
	/// 0.5.
	/// </summary>
	static float Area(Vector3[] v, int a, int b, int c)
	{
		return System.Math.Abs((v[b].x - v[a].x) * (v[c].y - v[a].y) - (v[c].x - v[a].x) * (v[b].y - v[a].y)) / 2;
	}

	[Fact]
	public void TriangulateCutsConvexAndConcaveClockwiseOutlines()
	{
		var square = new Mesh { vertices = new[] { new Vector3(0, 0), new Vector3(0, 1), new Vector3(1, 1), new Vector3(1, 0) } };
		square.Triangulate();
		// An outline of n points gives n − 2 triangles of three indices each, so 4 points give 6
		// indices; their areas must add up to the square's 1.
		Assert.Equal(6, square.triangles.Length);
		Assert.Equal(1f, Enumerable.Range(0, 2).Sum(i => Area(square.vertices, square.triangles[3 * i], square.triangles[3 * i + 1], square.triangles[3 * i + 2])), 4);

		// An L of area 3, clockwise, with its reflex corner at (1, 1).
		var ell = new Mesh { vertices = new[] { new Vector3(0, 0), new Vector3(0, 2), new Vector3(1, 2), new Vector3(1, 1), new Vector3(2, 1), new Vector3(2, 0) } };
		ell.Triangulate();
		// Six points give 4 triangles and 12 indices; a triangle reaching across the notch at (1,
		// 1) would push the summed area above 3.
		Assert.Equal(12, ell.triangles.Length);
		Assert.Equal(3f, Enumerable.Range(0, 4).Sum(i => Area(ell.vertices, ell.triangles[3 * i], ell.triangles[3 * i + 1], ell.triangles[3 * i + 2])), 4);
	}
}
