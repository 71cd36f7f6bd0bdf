// The start's scene: what a scene file would hold, built in code. Each root is made inactive,
// wired, and the first five are then activated in order; the others wait for the scripts.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// The font given to every text that names none.
	/// </summary>
	static readonly tk2dFontData font = new tk2dFontData { name = "Default" };
	static readonly tk2dFontData titleFont = new tk2dFontData { name = "NewDimbodata" };

	/// <summary>
	/// Roots start inactive, so GameObject.AddComponent does not wake components before Build has
	/// filled in their fields.
	/// </summary>
	static GameObject Root(string name, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// A child follows its root's activity, and its position is relative to the parent's.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x, float y, float z = 0)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static tk2dSprite Sprite(GameObject parent, string name, float x, float y, string sprite)
	{
		var renderer = Child(parent, name, x, y).AddComponent<tk2dSprite>();
		renderer.SetSprite(sprite);
		return renderer;
	}

	/// <summary>
	/// A key adds a localizer. Without one the text stays empty until a script sets it.
	/// </summary>
	static tk2dTextMesh Text(GameObject parent, string name, float x, float y, string key = null, tk2dFontData textFont = null)
	{
		var text = Child(parent, name, x, y).AddComponent<tk2dTextMesh>();
		text.font = textFont ?? font;
		if (key != null) text.gameObject.AddComponent<tk2dTextMeshLocalizer>().key = key;
		return text;
	}

	/// <summary>A sprite with a box collider in front of the screen it is on, and a tk2dUIItem.</summary>
	static tk2dUIItem Button(GameObject parent, string name, float x, float y, string sprite, float width = 1f)
	{
		GameObject go = Sprite(parent, name, x, y, sprite).gameObject;
		// Local z is -1, one unit in front of the button's screen. Physics.Raycast keeps the hit
		// with the lowest z, so a button beats colliders behind it.
		go.transform.localPosition = new Vector3(x, y, -1);
		// Every button is 0.6 high; its width defaults to 1.
		go.AddComponent<BoxCollider>().size = new Vector3(width, 0.6f, 0.1f);
		return go.AddComponent<tk2dUIItem>();
	}

	static AudioClip[] Clips(float length, params string[] names)
	{
		return names.Select(n => new AudioClip(n, length)).ToArray();
	}

	public static void Build()
	{
		// With orthographic size 6.4 and the camera's 1280-pixel-high screen, one pixel is 2 × 6.4
		// / 1280 = 0.01 units, and the view spans y from -6.4 to 6.4.
		GameObject cameraRoot = Root("Camera", 0, 0, -10);
		cameraRoot.AddComponent<Camera>().orthographicSize = 6.4f;
		cameraRoot.AddComponent<DalrilinCamera>();

		GameObject audio = Root("Audio");
		var dalrilinAudio = audio.AddComponent<DalrilinAudio>();
		// Every clip in one call gets the same length: 60 seconds for music and 0.5 for sounds.
		dalrilinAudio.musicList.AddRange(Clips(60f, "menu_music"));
		dalrilinAudio.soundList.AddRange(Clips(0.5f, "Shoot", "Hit", "Fall_01", "Fall_02", "Fall_03", "Fall_04", "Fall_05", "Fall_06", "AddRow", "GameOver", "Victory", "StartGame"));

		GameObject localization = Root("Localization");
		localization.AddComponent<LocalizationManager>();

		GameObject parallax = Root("Parallax", 0, 0, 5);
		var background = parallax.AddComponent<ParallaxBackground>();
		// The parallax edges sit 4.5 units either side of the centre.
		background.LeftEdge = Child(parallax, "left edge", -4.5f, 0).transform;
		background.RightEdge = Child(parallax, "right edge", 4.5f, 0).transform;
		background.Objects = new System.Collections.Generic.List<ParallaxObject>();
		// Two clouds are made, each with its own position and speed, and both are added to the
		// background's list.
		foreach (var cloud in new[] { new { x = -2f, y = 3f, speed = 0.01f }, new { x = 1f, y = -2f, speed = 0.02f } })
		{
			var parallaxObject = Sprite(parallax, "cloud", cloud.x, cloud.y, "cloud").gameObject.AddComponent<ParallaxObject>();
			parallaxObject.Speed = cloud.speed;
			background.Objects.Add(parallaxObject);
		}

		// At z -3 the popup's buttons land at -4, in front of the menu buttons at -1, so a click
		// on an overlap hits the popup.
		GameObject quit = Root("QuitPopup", 0, 0, -3);
		var quitPopup = quit.AddComponent<QuitPopup>();
		Text(quit, "quit question", 0, -3.4f, "QuitQuestion");
		quitPopup.buttonYes = Button(quit, "yes", -1f, -4.4f, "yes");
		quitPopup.buttonNo = Button(quit, "no", 1f, -4.4f, "no");

		GameObject menu = Root("Menu");
		// At z -2 the tutorial's buttons land at -3, ahead of the menu's.
		GameObject tutorial = Root("Tutorial", 0, 3.3f, -2);
		var menuUI = menu.AddComponent<MenuUI>();
		menuUI.quitPopup = quit;
		menuUI.tutorialPanel = tutorial;
		Text(menu, "title", 0, 4f, "Title", titleFont);
		menuUI.play = Button(menu, "play", 0, 1.5f, "play", 2.4f);
		Text(menu, "play label", 0, 1.5f, "Play");
		menuUI.help = Button(menu, "help", 0, 0.3f, "help", 2.4f);
		// The help button also carries a TutorialController pointing at the same panel that MenuUI
		// holds.
		menuUI.help.gameObject.AddComponent<TutorialController>().TutotrialPanel = tutorial;
		Text(menu, "help label", 0, 0.3f, "Help");
		menuUI.sound = Button(menu, "sound", -1f, -1f, "sound_on");
		// The button's own sprite is kept so that its image can be changed later.
		menuUI.soundSprite = menuUI.sound.GetComponent<tk2dSprite>();
		menuUI.music = Button(menu, "music", 1f, -1f, "music_on");
		menuUI.musicSprite = menuUI.music.GetComponent<tk2dSprite>();
		menuUI.quitButton = Button(menu, "quit", 0, -2.2f, "quit");

		var tutorialManager = tutorial.AddComponent<TutorialManager>();
		tutorialManager.tutorialText = Text(tutorial, "tutorial text", 0, 0);
		tutorialManager.continueButton = Button(tutorial, "continue", 1.8f, -0.8f, "continue", 1.6f);
		tutorialManager.backButton = Button(tutorial, "tutorial back", -1.8f, -0.8f, "back", 1.6f);
		tutorialManager.Menu = menu;

		GameObject screen = Root("Game");
		var gameUI = screen.AddComponent<GameUI>();
		var game = screen.AddComponent<Game>();
		game.status = Child(screen, "status", 0, 5.3f);
		game.levelText = Text(game.status, "level", -0.8f, 0);
		game.scoreText = Text(game.status, "score", 0.8f, 0);
		// The corners give a field from (-2.48, -6.4) to (2.48, 4.8), which is 4.96 wide and 11.2
		// high.
		game.bottomLeftCorner = Child(screen, "bottom left", -2.48f, -6.4f).transform;
		game.topRightCorner = Child(screen, "top right", 2.48f, 4.8f).transform;
		game.initialPosition = Child(screen, "initial", -2.17f, 4.49f).transform;
		game.currentBallPosition = Child(screen, "current", 0, -4.6f).transform;
		game.nextBallPosition = Child(screen, "next ball", -1.6f, -5.4f).transform;
		game.ballContainer = Child(screen, "balls", 0, 0).transform;
		// Centred at y -0.2 and 10 high, the background box spans y from -5.2 to 4.8, across the
		// full field width.
		var backgroundCollider = Child(screen, "background", 0, -0.2f).AddComponent<BoxCollider>();
		backgroundCollider.size = new Vector3(4.96f, 10f, 0.1f);
		game.backgroundCollider = backgroundCollider;
		// The swap box sits on the next-ball spot at z -1, in front of the background box at z 0.
		var swapCollider = Child(screen, "swap", -1.6f, -5.4f, -1).AddComponent<BoxCollider>();
		swapCollider.size = new Vector3(1f, 1f, 0.1f);
		game.swapCollider = swapCollider;
		// The top bar sits at y 6, inside the camera's half-height of 6.4.
		gameUI.back = Button(screen, "back", -3f, 6f, "back");
		game.backButton = gameUI.back.gameObject;
		gameUI.menu = Button(screen, "menu", -1.9f, 6f, "menu");
		gameUI.sound = Button(screen, "sound", 1.9f, 6f, "sound_on");
		gameUI.soundSprite = gameUI.sound.GetComponent<tk2dSprite>();
		gameUI.music = Button(screen, "music", 3f, 6f, "music_on");
		gameUI.musicSprite = gameUI.music.GetComponent<tk2dSprite>();
		gameUI.ParallaxManager = parallax;
		gameUI.tutorialManager = tutorialManager;
		game.tutorialPanel = tutorial;
		// Every .txt file in the Levels folder beside the program becomes one level named after
		// its file, in the order Directory.GetFiles returns them, which .NET does not promise to
		// be sorted. A missing folder makes Directory.GetFiles throw.
		game.levels = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Levels"), "*.txt")
			.Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();

		GameObject summary = Root("Summary", 0, 0, -1);
		var summaryUI = summary.AddComponent<SummaryUI>();
		summaryUI.level = Text(summary, "result", 0, 3f);
		Text(summary, "score label", -1.2f, 2f, "Score");
		summaryUI.score = Text(summary, "summary score", 1.2f, 2f);
		Text(summary, "time label", -1.2f, 1.2f, "Time");
		summaryUI.time = Text(summary, "time", 1.2f, 1.2f);
		summaryUI.menu = Button(summary, "menu", -1.8f, -1f, "menu");
		summaryUI.restart = Button(summary, "restart", 0, -1f, "restart");
		summaryUI.next = Button(summary, "next", 1.8f, -1f, "next");
		summaryUI.nextSprite = summaryUI.next.GetComponent<tk2dSprite>();

		GameObject prefabs = Root("Prefabs");
		game.ballPrefabs = new System.Collections.Generic.List<Ball>();
		// One prefab is made per enum value, in enum order. Its sprite name is the lower-case type
		// name, for example "ball_red" for Red.
		foreach (Ball.Type type in Enum.GetValues(typeof(Ball.Type)))
		{
			var ball = Sprite(prefabs, type.ToString(), 0, 0, "ball_" + type.ToString().ToLowerInvariant()).gameObject.AddComponent<Ball>();
			ball.type = type;
			game.ballPrefabs.Add(ball);
		}
		var floatingText = Text(prefabs, "FloatingText", 0, 0).gameObject.AddComponent<FloatingText>();
		// The text mesh here is the one that Text added to this same object.
		floatingText.tm = floatingText.GetComponent<tk2dTextMesh>();
		game.floatingTextPrefab = floatingText;

		// Only these five roots are activated, one after another in this order. Quit, Tutorial,
		// Game, Summary and Prefabs stay inactive until scripts turn them on.
		foreach (GameObject root in new[] { cameraRoot, audio, localization, parallax, menu }) root.SetActive(true);
	}
}
