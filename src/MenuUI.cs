/*
 * Runs the main menu: it shows the tutorial panel on first launch, starts the shared menu music
 * once, applies the saved audio settings, and toggles the quit popup on Escape or the quit button.
 * Play tweens the menu away and activates the game UI, whose enable starts a level.
 */
using UnityEngine;
using System.Collections;

public class MenuUI : SingletonBehaviour<MenuUI> {
    public GameObject quitPopup;
    public GameObject tutorialPanel;
    public tk2dUIItem play;
    public tk2dUIItem help;
    public tk2dUIItem sound;
    public tk2dSprite soundSprite;
    public tk2dUIItem music;
    public tk2dSprite musicSprite;
    public static AudioSource menuMusic;
    public tk2dUIItem quitButton;
    public bool lockEscapeKey = false;

    void Awake() {
        // The flag is saved as soon as the panel is shown, so the tutorial appears on only one
        // launch even if it is not finished.
        if (PlayerPrefs.GetInt("hasPlayedTutorial", 0) == 0)
        {
            this.tutorialPanel.SetActive(true);
            PlayerPrefs.SetInt("hasPlayedTutorial", 1);
        }
    }

    void Start() {
        DalrilinAudio.Music = true;
        DalrilinAudio.Sound = true;
        DalrilinAudio.Voice = true;
    }

    void Update() {
        // lockEscapeKey stays set during the play transition, so Escape cannot open the popup
        // mid-tween.
        if (Input.GetKeyDown(KeyCode.Escape) && !lockEscapeKey) {
            ShowHideQuitPopup();
        }
    }

    void OnEnable() {
        play.OnClick += PlayOnClick;
        help.OnClick += HelpOnClick;
        sound.OnClick += SoundOnClick;
        music.OnClick += MusicOnClick;
        // Handlers are added here and removed in OnDisable, keeping one subscription per enable.
        quitButton.OnClick += ShowHideQuitPopup;
        if (PlayerPrefs.GetInt("audioDisabled") == 1) {
            soundSprite.SetSprite("sound_off");
            DalrilinAudio.SoundEffectsOn = false;
        } else {
            soundSprite.SetSprite("sound_on");
            DalrilinAudio.SoundEffectsOn = true;
        }
        // The static source is created only once, so returning to the menu does not start a second
        // track; GameUI adjusts this same source.
        if (menuMusic == null) {
            menuMusic = DalrilinAudio.PlayMusic("menu_music");
        }
        if (PlayerPrefs.GetInt("musicDisabled") == 1) {
            menuMusic.volume = 0.0f;
            musicSprite.SetSprite("music_off");
        } else {
            menuMusic.volume = 1.0f;
            musicSprite.SetSprite("music_on");
        }
    }

    void OnDisable() {
        play.OnClick -= PlayOnClick;
        help.OnClick -= HelpOnClick;
        sound.OnClick -= SoundOnClick;
        music.OnClick -= MusicOnClick;
        quitButton.OnClick -= ShowHideQuitPopup;
    }

    private void ShowHideQuitPopup() {
        quitPopup.SetActive(!quitPopup.activeSelf);
    }

    private void PlayOnClick() {
        DalrilinAudio.Play("StartGame");
        StartCoroutine(PlayCoroutine());
    }

    private void HelpOnClick() {
    }

    /// <summary>
    /// Flips the 0/1 flag in PlayerPrefs and keeps the sprite and SoundEffectsOn in step, as
    /// GameUI's toggle does.
    /// </summary>
    private void SoundOnClick() {
        if (PlayerPrefs.GetInt("audioDisabled") == 1) {
            soundSprite.SetSprite("sound_on");
            DalrilinAudio.SoundEffectsOn = true;
            PlayerPrefs.SetInt("audioDisabled", 0);
        } else {
            soundSprite.SetSprite("sound_off");
            DalrilinAudio.SoundEffectsOn = false;
            PlayerPrefs.SetInt("audioDisabled", 1);
        }
    }

    /// <summary>
    /// Squashes the menu to zero width, hides it, restores its scale, then activates the game UI.
    /// </summary>
    IEnumerator PlayCoroutine() {
        lockEscapeKey = true;
        yield return DalrilinAnimate.Tween(MenuUI.Instance.transform, Vector3.one, new Vector3(0, 1, 1), CurveType.Acceleration, 0.25f);
        MenuUI.Instance.gameObject.SetActive(false);
        MenuUI.Instance.transform.localScale = Vector3.one;
        GameUI.Instance.gameObject.SetActive(true);
        lockEscapeKey = false;
    }

    /// <summary>
    /// Muting sets the volume to zero rather than stopping the source, so the track keeps its
    /// place.
    /// </summary>
    private void MusicOnClick() {
        if (PlayerPrefs.GetInt("musicDisabled") == 1) {
            musicSprite.SetSprite("music_on");
            menuMusic.volume = 1.0f;
            PlayerPrefs.SetInt("musicDisabled", 0);
        } else {
            menuMusic.volume = 0.0f;
            musicSprite.SetSprite("music_off");
            PlayerPrefs.SetInt("musicDisabled", 1);
        }
    }
}
