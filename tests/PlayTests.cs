/*
 * Plays the example game through input, as a player would: clicks on named buttons and on world
 * points, key presses and waits. The test then reads the screen text that Show returns and the
 * sound lines written to console. Levels are text with one line per board row, alternating eight
 * and seven slots, where a digit is a ball and '-' an empty slot. Settings such as sound, music
 * and the level reached must survive Player.Clear and a fresh Start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What a player does from the start, through the scene that example/ builds and the player's input.</summary>
public class PlayTests : SceneTest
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

		// The second start asks for a first run again, yet the tutorial stays closed, so its first
		// showing outlives the cleared scene.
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
		// With sound off, starting a level plays no StartGame sound.
		Assert.DoesNotContain("sound: StartGame", console.ToString());
		Assert.Contains("sprite sound sound_off", Show());
		Run("click sound");
		// A shot fired after sound is back on is heard as Shoot.
		Click(0, 2);
		Assert.Contains("sprite sound sound_on", Show());
		Assert.Contains("sound: Shoot", console.ToString());
	}

	[Fact]
	public void MusicTogglesOnTheMenuAndTheGameScreenAndIsKept()
	{
		Start();
		Run("click music");
		// Turning music off brings the menu track to volume 0 rather than removing it.
		Assert.Contains("sound menu_music volume 0", Show());
		Player.Clear();
		Start();
		Assert.Contains("sprite music music_off", Show());
		Play(pairs);
		Assert.Contains("sound menu_music volume 0", Show());
		Run("click music");
		Assert.Contains("sprite music music_on", Show());
		Assert.Contains("sound menu_music volume 1", Show());
		// Turning music back on stores 0 under musicDisabled.
		Assert.Equal(0, PlayerPrefs.GetInt("musicDisabled"));
	}

	[Fact]
	public void QuitShowsAndHidesThePopupAndYesEndsTheProgram()
	{
		Start();
		Run("click quit", "wait 0.1");
		Assert.Contains("Quit the game?", Show());
		// Escape closes the popup. The next escape opens it again, and No closes it.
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
		// Each digit in the level text is a ball, plus two waiting to be shot: the current one at
		// (0, −4.6) and the next at (−1.6, −5.4).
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
		// Aimed up and to the right, the shot must reach the side wall between x 2.0 and 2.4 and
		// come back below x 1 within 120 frames (2 s).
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
		// Rows lie 0.31 × √3 ≈ 0.537 apart below the top row at y 4.49, so a docked ball's row
		// index must be whole to within 0.01. Row 1 sits at about 3.95, the height other tests
		// click at.
		float row = (4.49f - shot.transform.position.y) / (0.31f * 1.73205f);
		Assert.Equal(System.Math.Round(row), row, 2);
	}

	[Fact]
	public void AMatchOfThreeBurstsScoresAndDropsTheBallsThatNoLongerHang()
	{
		Start();
		Play(pairs);
		// The lone ball in the last line of pairs (row 4, about y 2.34) has no link to the top
		// row, so the burst leaves it to drop.
		Ball loose = Balls.Single(b => b.transform.position.x > 2 && b.transform.position.y < 3);
		// The shot docks in row 1 beside the top-left pair and makes three of the one colour.
		Click(-1.86f, 3.95f);
		Wait(1f);
		Assert.Contains("sound: Fall_01", console.ToString());
		Assert.Contains("text FloatingText(Clone) \"3\"", Show());
		Wait(3f);
		Assert.True(loose == null);
		Assert.Contains("text score \"10\"", Show());
		// Left are the top-right pair and the two balls to shoot.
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
		// Ten shots at the upper right, 1.5 s apart, with no AddRow sound before the tenth.
		for (int shot = 0; shot < 10; shot++)
		{
			Assert.DoesNotContain("sound: AddRow", console.ToString());
			Click(2f, 4f);
			Wait(1.5f);
		}
		Assert.Contains("sound: AddRow", console.ToString());
		// The new row moves the top ball down one row, from 4.49 to about 3.95.
		Assert.Equal(3.95f, top.transform.position.y, 2);

		Run("click menu", "wait 0.5");
		Play("0-------\n-------");
		// This shot docks in the second of the level's two text rows, and the level is expected to
		// fail.
		Click(-1.86f, 3.95f);
		Wait(2f);
		Assert.Contains("text result \"Level failed\"", Show());

		// A new row that pushes a ball past the last row loses at once.
		Run("click menu", "wait 0.5");
		// With a new row after every shot, the one shot pushes the second row's ball a row lower,
		// and the level is expected to fail.
		Game.shotsToSpawn = 1;
		Play("0-------\n1------");
		Click(2f, 4f);
		Wait(2f);
		Assert.Contains("text result \"Level failed\"", Show());
	}

	// One colour: a pair at the top left, which one shot clears.
	static readonly string pair = Level("00------");

	static void WinTheLevel()
	{
		// The shot makes three with the pair at the top left and clears the board.
		Click(-1.86f, 3.95f);
		Wait(2f);
	}

	[Fact]
	public void ClearingTheBoardOpensTheSummaryAndSavesTheNextLevelWhichWrapsPastTheLast()
	{
		Start();
		Play(pair, pair);
		WinTheLevel();
		string screen = Show();
		Assert.Contains("text result \"Level completed\"", screen);
		Assert.Contains("text summary score \"10\"", screen);
		// The level took one or two seconds, shown as mm:ss.
		Assert.Matches("text time \"00:0[12]\"", screen);
		Assert.Contains("sound: Victory", console.ToString());
		// Level 2 is saved as soon as level 1 is won.
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));

		Run("click next", "wait 0.5");
		Assert.Equal(Color.white, Game.levelText.color);
		WinTheLevel();
		Run("click menu", "wait 0.5", "click play", "wait 0.5");
		// Winning the last of two levels wraps the saved level back to 1.
		Assert.Contains("text level \"1/2\"", Show());
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
	}

	[Fact]
	public void TheSummaryPlaysTheNextLevelReplaysOrGoesToTheMenu()
	{
		Start();
		Play(pair, pair, pair);
		WinTheLevel();
		Run("click next", "wait 0.5");
		Assert.Contains("text level \"2/3\"", Show());
		WinTheLevel();
		Run("click restart", "wait 0.5");
		Assert.Contains("text level \"2/3\"", Show());
		WinTheLevel();
		Run("click menu", "wait 0.5");
		Assert.Contains("sprite play play", Show());
		Run("click play", "wait 0.5");
		WinTheLevel();
		// Escape on the summary also leads to the menu.
		Run("key escape", "wait 0.5");
		Assert.Contains("sprite play play", Show());
	}

	[Fact]
	public void BackOrEscapeFoldsTheGameAwayAndTheMenuButtonFadesToTheMenu()
	{
		Start();
		Play(pairs);
		Click(-1.86f, 3.95f);
		// Back is pressed one second after a burst, while things are still falling or floating.
		Run("wait 1", "click back", "wait 0.5");
		Assert.Contains("sprite play play", Show());
		Assert.DoesNotContain("ball_red", Show());
		// What was still falling or floating is gone with the level.
		Run("click play", "wait 0.5");
		Assert.DoesNotContain("FloatingText", Show());
		// A fresh level again: the five balls of pairs and the two to shoot.
		Assert.Equal(5 + 2, Balls.Length);
		Run("key escape", "wait 0.5");
		Assert.Contains("sprite play play", Show());
		Run("click play", "wait 0.5", "click menu", "wait 0.1");
		// 0.1 s after the menu button, the level label is only part way through fading.
		Assert.True(Game.levelText.color.a < 1);
		Run("wait 0.5");
		Assert.Contains("sprite play play", Show());
		Assert.False(Game.gameObject.activeSelf);
		// At the menu the game object is inactive and the label's alpha is back to 1.
		Assert.Equal(1f, Game.levelText.color.a);
	}

	[Fact]
	public void TheTutorialStepsThroughItsHintsDuringTheFirstLevel()
	{
		Start(firstRun: true);
		Run("wait 0.5", "click continue", "wait 1", "click 3 -6", "wait 1.5");
		Assert.DoesNotContain("tutorial text", Show());
		// The next play opens pairs as its only level, shown as 1/1.
		Game.levels = new[] { new TextAsset(pairs) };
		Run("click play", "wait 1.5");
		Assert.Contains("text tutorial text \"Three or more", Show());
		Assert.Contains("text level \"1/1\"", Show());
		// At least one ball is still below full scale.
		Assert.Contains(Balls, b => b.transform.localScale.x < 1);
		Click(-1.86f, 3.95f);
		Run("wait 2", "click continue", "wait 1", "click 3 -6", "wait 1.5");
		Assert.Contains("text tutorial text \"Tap the next ball", Show());
		Click(-1, 2);
		Assert.Equal(2, console.ToString().Split("sound: Shoot").Length - 1);
		Run("click continue", "wait 1", "click 3 -6", "wait 1.5");
		Assert.Contains("text tutorial text \"Press the back button", Show());
		Run("click continue", "wait 0.4");
		Assert.DoesNotContain("tutorial text", Show());
		// The back button is still below full scale after the last hint.
		Assert.True(Game.backButton.transform.localScale.x < 1);
		Click(0, 2);
		// The Shoot count is still 2, so this click at (0, 2) fires nothing.
		Assert.Equal(2, console.ToString().Split("sound: Shoot").Length - 1);
		Run("click back", "wait 1", "click help", "wait 0.5");
		// Help on the menu reopens the first hint.
		Assert.Contains("text tutorial text \"Tap above the shooter", Show());
	}

	[Fact]
	public void LabelsAreLocalizedOnStartAndAnUnknownKeyIsLoggedAndLeftEmpty()
	{
		Start();
		var label = new GameObject("unknown").AddComponent<tk2dTextMesh>();
		label.font = new tk2dFontData();
		label.gameObject.AddComponent<tk2dTextMeshLocalizer>().key = "NoSuchKey";
		Player.Step();
		Assert.Contains("text play label \"Play\"", Show());
		Assert.Equal("", label.text);
		var title = Player.Objects.Single(go => go.name == "title").GetComponent<tk2dTextMesh>();
		Assert.Equal(0.7f, title.scale.x, 4);
		// Debug keeps Player.log open for appending, so the file is opened read-only with
		// ReadWrite sharing to read it alongside.
		using (var log = new System.IO.StreamReader(new System.IO.FileStream("Player.log", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
			Assert.Contains("STRING DOESN'T EXIST: ( NoSuchKey )", log.ReadToEnd());
	}
}
