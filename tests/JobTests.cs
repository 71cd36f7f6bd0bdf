using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the start, through the scene that example/ builds and the player's input.</summary>
public class JobTests : SceneTest
{
	// One colour: a pair hanging at the top left, a pair at the top right, and a ball on its own.
	static readonly string pairs = Level("00----00", "-------", "--------", "-------", "-------0");

	[Fact]
	public void StartShowsTheMenuPlaysMusicAndOpensTheTutorialOnAFirstRun()
	{
		Start(firstRun: true);
		string screen = Run("wait 0.5", "show");
		Assert.Contains("sprite play play", screen);
		Assert.Contains("sound menu_music volume 1 mute False", screen);
		Assert.Contains("text tutorial text \"Tap above the shooter", screen);

		Player.Clear();
		Start(firstRun: true);
		Assert.DoesNotContain("tutorial text", Run("wait 0.5", "show"));
	}

	[Fact]
	public void SoundTogglesOnTheMenuAndTheGameScreenAndIsKept()
	{
		Start();
		Run("click sound");
		Player.Clear();
		Start();
		Assert.Contains("sprite sound sound_off", Show());
		Play(pairs);
		Assert.DoesNotContain("sound: StartGame", console.ToString());
		Assert.Contains("sprite sound sound_off", Show());
		Run("click sound");
		Click(0, 2);
		Assert.Contains("sprite sound sound_on", Show());
		Assert.Contains("sound: Shoot", console.ToString());
	}

	[Fact]
	public void MusicTogglesOnTheMenuAndTheGameScreenAndIsKept()
	{
		Start();
		Run("click music");
		Assert.Contains("sound menu_music volume 0", Show());
		Player.Clear();
		Start();
		Assert.Contains("sprite music music_off", Show());
		Play(pairs);
		Assert.Contains("sound menu_music volume 0", Show());
		Run("click music");
		Assert.Contains("sprite music music_on", Show());
		Assert.Contains("sound menu_music volume 1", Show());
		Assert.Equal(0, PlayerPrefs.GetInt("musicDisabled"));
	}

	[Fact]
	public void QuitShowsAndHidesThePopupAndYesEndsTheProgram()
	{
		Start();
		Run("click quit", "wait 0.1");
		Assert.Contains("Quit the game?", Show());
		Run("key escape");
		Assert.DoesNotContain("Quit the game?", Show());
		Run("key escape", "click no");
		Assert.DoesNotContain("Quit the game?", Show());
		Run("click quit", "click yes");
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void PlayOpensTheSavedLevelWithItsBallsAndTwoToShoot()
	{
		Start();
		Run("click play", "wait 0.5");
		string screen = Show();
		Assert.DoesNotContain("sprite play", screen);
		Assert.Contains("text level \"1/3\"", screen);
		int levelBalls = Game.levels[0].text.Count(char.IsDigit);
		Assert.Equal(levelBalls + 2, Balls.Length);
		Assert.Contains("(0.00, -4.60)", screen);
		Assert.Contains("(-1.60, -5.40)", screen);
	}

	[Fact]
	public void AShotBouncesOffTheSideWallAndDocksInASlot()
	{
		Start();
		Play(pairs);
		Ball shot = Balls.Single(b => b.transform.position.y == -4.6f);
		Click(2.4f, -3.2f);
		float widest = 0, backAfterWall = 9;
		for (int i = 0; i < 120; i++)
		{
			Player.Step();
			float x = shot.transform.position.x;
			widest = System.Math.Max(widest, x);
			if (widest > 2) backAfterWall = System.Math.Min(backAfterWall, x);
		}
		Assert.InRange(widest, 2.0f, 2.4f);
		Assert.True(backAfterWall < 1);
		float row = (4.49f - shot.transform.position.y) / (0.31f * 1.73205f);
		Assert.Equal(System.Math.Round(row), row, 2);
	}

	[Fact]
	public void AMatchOfThreeBurstsScoresAndDropsTheBallsThatNoLongerHang()
	{
		Start();
		Play(pairs);
		Ball loose = Balls.Single(b => b.transform.position.x > 2 && b.transform.position.y < 3);
		Click(-1.86f, 3.95f);
		Wait(1f);
		Assert.Contains("sound: Fall_01", console.ToString());
		Assert.Contains("text FloatingText(Clone) \"3\"", Show());
		Wait(3f);
		Assert.True(loose == null);
		Assert.Contains("text score \"10\"", Show());
		Assert.Equal(2 + 2, Balls.Length);
	}

	[Fact]
	public void SwapExchangesTheCurrentAndTheNextBall()
	{
		Start();
		Play(pairs);
		Ball current = Balls.Single(b => b.transform.position.y == -4.6f);
		Ball next = Balls.Single(b => b.transform.position.y == -5.4f);
		Run("click swap", "wait 0.5");
		Assert.Equal(Game.nextBallPosition.position, current.transform.position);
		Assert.Equal(Game.currentBallPosition.position, next.transform.position);
	}

	[Fact]
	public void AfterTenShotsANewRowComesDownAndABallInTheLastRowLoses()
	{
		Start();
		Play(Level("0-------"));
		Ball top = Balls.First();
		for (int shot = 0; shot < 10; shot++)
		{
			Assert.DoesNotContain("sound: AddRow", console.ToString());
			Click(2f, 4f);
			Wait(1.5f);
		}
		Assert.Contains("sound: AddRow", console.ToString());
		Assert.Equal(3.95f, top.transform.position.y, 2);

		Run("click menu", "wait 0.5");
		Play("0-------\n-------");
		Click(-1.86f, 3.95f);
		Wait(2f);
		Assert.Contains("text result \"Level failed\"", Show());
	}
}
