/*
 * Drives the in-game panel. On enable it applies the saved sound and music settings and subscribes
 * the button handlers; OnDisable removes them, so re-enabling never doubles a handler. Back, by
 * button or Escape, tweens this panel away and shows the menu, while the menu button cross-fades
 * the two instead.
 */
using UnityEngine;
using System.Collections;

public class GameUI : SingletonBehaviour<GameUI>
{
    public tk2dUIItem menu;
    public tk2dUIItem back;
    public GameObject ParallaxManager;
    public tk2dUIItem sound;
    public tk2dSprite soundSprite;
    public tk2dUIItem music;
    public tk2dSprite musicSprite;
    public bool lockEscapeKey = false;
    public TutorialManager tutorialManager;

    void OnEnable()
    {
        // GetInt returns 0 for a missing key, so audio stays on unless the key holds 1.
        if (PlayerPrefs.GetInt("audioDisabled") == 1)
        {
            soundSprite.SetSprite("sound_off");
            DalrilinAudio.SoundEffectsOn = false;
        }
        else
        {
            soundSprite.SetSprite("sound_on");
            DalrilinAudio.SoundEffectsOn = true;
        }

        if (PlayerPrefs.GetInt("musicDisabled") == 1)
        {
            musicSprite.SetSprite("music_off");
            // menuMusic is the static source that MenuUI.OnEnable creates, so the menu must have
            // been enabled before this panel.
            MenuUI.menuMusic.volume = 0.0f;
        }
        else
        {
            musicSprite.SetSprite("music_on");
            MenuUI.menuMusic.volume = 1.0f;
        }

        GameUI.Instance.lockEscapeKey = false;
        menu.OnClick += MenuOnClick;
        back.OnClick += this.Back_OnClick;
        sound.OnClick += this.SoundOnClick;
        music.OnClick += MusicOnClick;
    }

    void ParallaxSetParent()
    {
        ParallaxManager.transform.SetParent(transform);
    }

    void Update()
    {
        // lockEscapeKey blocks this while the back transition or the level summary is running.
        if (Input.GetKeyDown(KeyCode.Escape) && !lockEscapeKey)
        {
            Back_OnClick();
        }
    }

    void OnDisable()
    {
        menu.OnClick -= MenuOnClick;
        back.OnClick -= Back_OnClick;
        sound.OnClick -= SoundOnClick;
        music.OnClick -= MusicOnClick;
    }

    private void Back_OnClick()
    {
        // During the tutorial, back is refused while the Game on this object can still shoot; Game
        // turns canShoot off once the tutorial panel closes.
        if (tutorialManager.gameObject.activeSelf && GetComponent<Game>().canShoot)
        {
            return;
        }

        StartCoroutine(BackCoroutine());
    }

    private void MenuOnClick()
    {
        DalrilinOverlay.FadeOut(GameUI.Instance.gameObject);
        DalrilinOverlay.FadeIn(MenuUI.Instance.gameObject);
    }

    /// <summary>
    /// Squashes this panel to zero width, hides it, restores its scale for the next show, then
    /// grows the menu in from zero width.
    /// </summary>
    IEnumerator BackCoroutine()
    {
        lockEscapeKey = true;
        yield return DalrilinAnimate.Tween(GameUI.Instance.transform, Vector3.one, new Vector3(0, 1, 1), CurveType.Acceleration, 0.25f);
        GameUI.Instance.gameObject.SetActive(false);
        GameUI.Instance.transform.localScale = Vector3.one;
        MenuUI.Instance.gameObject.SetActive(true);
        yield return DalrilinAnimate.Tween(MenuUI.Instance.transform, new Vector3(0, 1, 1), Vector3.one, CurveType.Deceleration, 0.25f);
        lockEscapeKey = false;
    }

    /// <summary>
    /// Each toggle flips the stored flag between 0 and 1 and updates the sprite and the audio
    /// setting to match.
    /// </summary>
    private void SoundOnClick() {
        if (PlayerPrefs.GetInt("audioDisabled") == 1)
        {
            soundSprite.SetSprite("sound_on");
            DalrilinAudio.SoundEffectsOn = true;
            PlayerPrefs.SetInt("audioDisabled", 0);
        }
        else
        {
            soundSprite.SetSprite("sound_off");
            DalrilinAudio.SoundEffectsOn = false;
            PlayerPrefs.SetInt("audioDisabled", 1);
        }
    }

    private void MusicOnClick()
    {
        if (PlayerPrefs.GetInt("musicDisabled") == 1)
        {
            musicSprite.SetSprite("music_on");
            MenuUI.menuMusic.volume = 1.0f;
            PlayerPrefs.SetInt("musicDisabled", 0);
        }
        else
        {
            MenuUI.menuMusic.volume = 0.0f;
            musicSprite.SetSprite("music_off");
            PlayerPrefs.SetInt("musicDisabled", 1);
        }
    }
}
