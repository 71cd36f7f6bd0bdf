using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Library code that the game does not itself run.</summary>
public class LibraryTests : SceneTest
{
	[Fact]
	public void AudioKeepsAndAppliesItsSettingsScalesEachCallAndCleansUpFinishedSources()
	{
		var go = new GameObject("audio");
		// The object stays inactive while its component is filled in. SetActive(true) below is
		// what lets OnEnable run, after the clip lists and the interval are set.
		go.SetActive(false);
		var audio = go.AddComponent<DalrilinAudio>();
		audio.autoDestroyInterval = 1f;
		audio.soundList.Add(new AudioClip("Hit", 0.1f));
		audio.musicList.Add(new AudioClip("tune", 5f));
		audio.musicList.Add(new AudioClip("jingle", 0.1f));
		go.SetActive(true);
		DalrilinAudio.SoundEffectsOn = true;
		DalrilinAudio.Sound = true;
		DalrilinAudio.SoundVolume = 0.8f;
		AudioSource hit = DalrilinAudio.Play("Hit", 0.5f);
		AudioSource tune = DalrilinAudio.PlayMusic("tune");
		// SoundVolume 0.8 times the 0.5 passed to Play gives 0.4.
		Assert.Equal(0.4f, hit.volume, 4);
		Assert.True(tune.mute);
		Assert.True(DalrilinAudio.IsMusicPlaying("tune"));
		DalrilinAudio.PlayMusic("jingle").loop = false;
		// Ten frames are about 0.167 s, longer than the 0.1 s non-looping jingle.
		for (int i = 0; i < 10; i++) Player.Step();
		Assert.False(DalrilinAudio.IsMusicPlaying("jingle"));

		DalrilinAudio.Sound = false;
		DalrilinAudio.Music = true;
		DalrilinAudio.MusicVolume = 0.5f;
		Assert.True(hit.mute);
		Assert.False(tune.mute);
		Assert.Equal(0.5f, tune.volume);
		// Turning sound off is saved under this key as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("DalrilinAudio:Sound"));

		// 150 frames are 2.5 s. The 0.1 s hit has ended and, with the 1 s interval, has been
		// destroyed. The 5 s tune is still alive.
		for (int i = 0; i < 150; i++) Player.Step();
		Assert.True(hit == null);
		Assert.True(tune != null);
		DalrilinAudio.SoundEffectsOn = false;
		// With sound effects off, Play gives no source.
		Assert.Null(DalrilinAudio.Play("Hit"));
	}

	[Fact]
	public void ParallaxObjectsDriftAndWrapToTheLeftEdge()
	{
		var go = new GameObject("parallax");
		var background = go.AddComponent<ParallaxBackground>();
		background.LeftEdge = new GameObject("left").transform;
		background.LeftEdge.position = new Vector3(-4, 0, 0);
		background.RightEdge = new GameObject("right").transform;
		background.RightEdge.position = new Vector3(3.9f, 0, 0);
		var cloud = new GameObject("cloud").AddComponent<ParallaxObject>();
		cloud.Speed = 0.5f;
		cloud.transform.position = new Vector3(3, 2, 1);
		background.Objects = new System.Collections.Generic.List<ParallaxObject> { cloud };
		Player.Step();
		// One frame moves the cloud 0.5 to the right, to x 3.5. The next frame would take it to 4,
		// past the right edge at 3.9, so it wraps to the left edge's x of −4 and keeps its y and
		// z.
		Assert.Equal(new Vector3(3.5f, 2, 1), cloud.transform.position);
		Player.Step();
		Assert.Equal(new Vector3(-4, 2, 1), cloud.transform.position);
	}

	[Fact]
	public void SplashResizerScalesToTheScreenWidth()
	{
		var splash = new GameObject("splash").AddComponent<SplashResizer>();
		Player.Step();
		Assert.Equal(new Vector3(720 / 2560f, 720 / 2560f, 0), splash.transform.localScale);
	}

	/// <summary>
	/// The modifier is added and set up before the text is assigned, so it is in place when the
	/// text is set.
	/// </summary>
	static CCText Text<T>(string content, System.Action<T> setUp) where T : CCTextModifier
	{
		var go = new GameObject("text");
		var text = go.AddComponent<CCText>();
		setUp(go.AddComponent<T>());
		text.text = content;
		return text;
	}

	[Fact]
	public void TheColourersColourMarkedRangedAndVerticalText()
	{
		CCText marked = Text<CCTextMarkedColorer>("a[b]c d", m => m.color = Color.red);
		// Only every fourth vertex colour is compared.
		Assert.Equal(new[] { Color.white, Color.white, Color.red, Color.white, Color.white, Color.white }, marked.mesh.colors.Where((c, i) => i % 4 == 0));

		CCText ranged = Text<CCTextRangeColorer>("aB c", r => r.color = Color.red);
		Assert.Equal(new[] { Color.white, Color.red, Color.white }, ranged.mesh.colors.Where((c, i) => i % 4 == 0));

		CCText vertical = Text<CCTextVerticalColorer>("a\nb", v => { });
		// Here every second vertex colour is compared; Color.Lerp(red, white, 0.5) is (1, 0.5,
		// 0.5, 1).
		Assert.Equal(new[] { Color.Lerp(Color.red, Color.white, 0.5f), Color.white, Color.red, Color.Lerp(Color.red, Color.white, 0.5f) }, vertical.mesh.colors.Where((c, i) => i % 2 == 0));
	}

	[Fact]
	public void CloneCopiesPlacesAndNamesAnObject()
	{
		var original = new GameObject("ball");
		original.transform.position = new Vector3(1, 2, 3);
		var text = new GameObject("points").AddComponent<tk2dTextMesh>();
		text.transform.SetParent(original.transform);
		var floating = original.AddComponent<FloatingText>();
		floating.tm = text;

		// The copy's tm must point at the copied child text mesh, not at the original one.
		FloatingText copy = floating.Clone();
		Assert.Equal("ball(Clone)", copy.name);
		Assert.Equal(new Vector3(1, 2, 3), copy.transform.position);
		Assert.NotSame(text, copy.tm);
		Assert.Same(copy.transform.GetChild(0).gameObject, copy.tm.gameObject);

		GameObject named = original.Clone("other", new Vector3(5, 0, 0));
		Assert.Equal("other", named.name);
		Assert.Equal(new Vector3(5, 0, 0), named.transform.position);
		// Without a position the clone is expected at the origin, not at the original's (1, 2, 3).
		Assert.Equal(Vector3.zero, original.Clone("origin").transform.position);
	}

	[Fact]
	public void StringHelpersCapitalizeNumberEncodeAndHash()
	{
		Assert.Equal("Hello", "hello".Capitalize());
		// Numbers are padded to four digits; longer ones are kept whole.
		Assert.Equal("hit_0007", "hit".Variation(7));
		Assert.Equal("hit_12345", "hit".Variation(12345));
		// é takes two bytes in UTF-8, so the six bytes of héllo encode to eight Base64 characters.
		Assert.Equal("aMOpbGxv", "héllo".ToBase64());
		Assert.Equal("héllo", "aMOpbGxv".FromBase64());
		// The well-known SHA-1 digest of "abc", written as lowercase hex.
		Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", "abc".ToSHA1());
	}

	[Fact]
	public void PlayerPrefsProxyKeepsBooleansAndDefaultsOnlyForMissingKeys()
	{
		Assert.True(PlayerPrefsProxy.GetBool("flag", true));
		PlayerPrefsProxy.SetBool("flag", false);
		Assert.False(PlayerPrefsProxy.GetBool("flag", true));
		PlayerPrefs.SetInt("flag", 2);
		// A stored 2 reads as false, so not every nonzero value counts as true.
		Assert.False(PlayerPrefsProxy.GetBool("flag"));
		PlayerPrefsProxy.SetBool("flag", true);
		Assert.True(PlayerPrefsProxy.GetBool("flag"));
	}

	[Fact]
	public void PhysicsExtFindsWhatIsUnderTheMouse()
	{
		var eye = new GameObject("eye");
		eye.transform.position = new Vector3(0, 0, -10);
		eye.AddComponent<Camera>();
		var box = new GameObject("box");
		box.transform.position = new Vector3(1, 1, 0);
		box.AddComponent<BoxCollider>();
		// The box sits at (1, 1). The point (1.2, 0.8) falls on it, and (−1, 0) misses it. Click
		// only sets the mouse position and the next frame's button-down, and no frame runs before
		// the raycasts read it.
		Player.Click(Camera.main.WorldToScreenPoint(new Vector3(1.2f, 0.8f, 0)));
		Assert.Same(box, PhysicsExt.Raycast());
		Assert.Equal(0.8f, PhysicsExt.RaycastPoint().Value.y, 4);
		Player.Click(Camera.main.WorldToScreenPoint(new Vector3(-1, 0, 0)));
		Assert.Null(PhysicsExt.Raycast());
		Assert.Null(PhysicsExt.RaycastPoint());
	}

	[Fact]
	public void TheDalrilinCameraWinsOverOthersAndLaterOnesGo()
	{
		GameObject plain = new GameObject("Camera");
		plain.AddComponent<Camera>();
		plain.AddComponent<DalrilinCamera>();
		Assert.Same(plain.GetComponent<Camera>(), DalrilinCamera.main);

		var dalrilin = new GameObject("Dalrilin Camera");
		dalrilin.AddComponent<Camera>();
		dalrilin.AddComponent<DalrilinCamera>();
		var second = new GameObject("Dalrilin Camera 2");
		second.AddComponent<Camera>();
		second.AddComponent<DalrilinCamera>();
		Assert.Same(dalrilin.GetComponent<Camera>(), DalrilinCamera.main);
		// No frame runs between adding the cameras and these checks.
		Assert.True(plain == null && second == null);
	}
}
