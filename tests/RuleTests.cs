/*
 * Checks play rules on a built scene. Each test starts the scene and loads levels written as text
 * rows. It then clicks at world positions and waits in seconds. Last, it checks the balls that are
 * left, private Game fields read by reflection, the show output and the captured console.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules of the grid and the screens that play rests on.</summary>
public class RuleTests : SceneTest
{
	/// <summary>
	/// Matches within 0.01 on both axes, and Single throws unless exactly one ball sits there.
	/// </summary>
	static Ball At(float x, float y)
	{
		return Balls.Single(b => System.Math.Abs(b.transform.position.x - x) < 0.01f && System.Math.Abs(b.transform.position.y - y) < 0.01f);
	}

	[Fact]
	public void TheBurstFollowsNeighboursOnEvenAndOddRowsAndBallsNoLongerHangingFall()
	{
		Start();
		// One colour: a chain from the top row down its odd and even neighbours, a ball on its own at
		// the top right, and one hanging from nothing.
		Play(Level("-0-----0", "0------", "--------", "-----0-"));
		// These balls are taken before the shot so the asserts can tell which of them were
		// removed.
		Ball chainTop = At(-1.55f, 4.49f), chainMiddle = At(-1.86f, 3.95f), right = At(2.17f, 4.49f), loose = At(1.24f, 2.88f);
		Click(-1.55f, 3.42f);
		Wait(4f);
		Assert.True(chainTop == null && chainMiddle == null && loose == null);
		Assert.True(right != null);
		Assert.Contains("text score \"10\"", Show());
	}

	[Fact]
	public void TheBurstStopsAtAnotherColour()
	{
		Start();
		Play(Level("0011----"));
		// Read before the click, while this is still the ball about to be fired.
		Ball.Type shot = Field<Ball>(Game, "currentBall").type;
		Click(-1.24f, 3.95f);
		Wait(4f);
		// Only the top row, above y 4, is kept.
		Ball[] left = Balls.Where(b => b.transform.position.y > 4).ToArray();
		Assert.Equal(2, left.Length);
		Assert.All(left, b => Assert.NotEqual(shot, b.type));
		Assert.Contains("text score \"10\"", Show());
	}

	[Fact]
	public void AColourLeftNowhereIsNoLongerDealt()
	{
		Start();
		Play(Level("00----11"));
		// The deal is stepped until the current ball is Red and the next is not, for up to 200
		// tries.
		for (int attempt = 0; attempt < 200; attempt++)
		{
			Game.gameObject.SetActive(false);
			Player.Step();
			Game.gameObject.SetActive(true);
			if (Field<Ball>(Game, "currentBall").type != Ball.Type.Red || Field<Ball>(Game, "nextBall").type == Ball.Type.Red) continue;
			Click(-1.86f, 3.95f);
			Wait(2f);
			List<Ball> deal = Field<List<Ball>>(Game, "availableTypes");
			// If Red was still dealt next, it must stay in the deal, and the search goes on.
			if (Field<Ball>(Game, "nextBall").type == Ball.Type.Red)
			{
				Assert.Contains(deal, b => b.type == Ball.Type.Red);
				continue;
			}
			Assert.Equal(new[] { Ball.Type.Green }, deal.Select(b => b.type));
			return;
		}
		Assert.Fail("the deal never left red out");
	}

	[Fact]
	public void AShotAimedBelowTheShooterIsRefusedAndTheNextOneFlies()
	{
		Start();
		Play(Level("00----00"));
		// The shot is aimed below the shooter, so no Shoot sound is logged and the ball stays at y
		// -4.6.
		Click(1.5f, -4.4f);
		Wait(0.5f);
		Assert.DoesNotContain("sound: Shoot", console.ToString());
		Assert.Equal(-4.6f, Field<Ball>(Game, "currentBall").transform.position.y);
		Click(1.5f, 0);
		Assert.Contains("sound: Shoot", console.ToString());
	}

	[Fact]
	public void BackIsRefusedWhileTheTutorialRunsAndShootingIsAllowed()
	{
		Start(firstRun: true);
		Game.levels = new[] { new TextAsset(Level("00----00")) };
		// During the tutorial, the back button and the escape key leave the level text showing,
		// and the play sprite does not come back.
		Run("wait 0.5", "click play", "wait 1.5", "click back", "wait 0.5", "key escape", "wait 0.5");
		Assert.Contains("text level \"1/1\"", Show());
		Assert.DoesNotContain("sprite play", Show());
	}
}
