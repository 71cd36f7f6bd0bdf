/*
 * Plays music, sound effects and voice clips on AudioSource components added to one child object,
 * and keeps three mute flags and three volume levels in PlayerPrefs. Awake indexes the inspector
 * clip lists by clip name and starts a cleanup coroutine. The static play methods look clips up
 * through the singleton instance, create a new source per call and record it in a static list for
 * its category. Changing a flag or volume stores it and pushes the value to every source still
 * listed. The coroutine periodically destroys and unlists sources that have stopped playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DalrilinAudio : SingletonBehaviour<DalrilinAudio>
{
    /// <summary>
    /// Created in Awake and parented under this object; every source from the play methods is added
    /// to it, so Awake must run before any play call.
    /// </summary>
    static GameObject dalrilinAudio; // DalrilinAudio child

    public List<AudioClip> musicList = new List<AudioClip>();
    public List<AudioClip> soundList = new List<AudioClip>();
    public List<AudioClip> voiceList = new List<AudioClip>();
    /// <summary>
    /// Seconds between AutoDestroy cleanup passes; the first pass also waits an extra random delay
    /// of up to this value.
    /// </summary>
    public float autoDestroyInterval = 10f;

    /// <summary>
    /// Keyed by AudioClip.name from the matching inspector list; looking up a name that is not
    /// present throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, AudioClip> musicClips = new Dictionary<string, AudioClip>();
    Dictionary<string, AudioClip> soundClips = new Dictionary<string, AudioClip>();
    Dictionary<string, AudioClip> voiceClips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Static, so shared across instances; a source stays listed until an AutoDestroy pass finds it
    /// not playing.
    /// </summary>
    static List<AudioSource> musicSources = new List<AudioSource>();
    static List<AudioSource> soundSources = new List<AudioSource>();
    static List<AudioSource> voiceSources = new List<AudioSource>();
    /// <summary>
    /// Per-call volume factor of each effect, at its index in soundSources.
    /// </summary>
    static List<float> soundCallVolumes = new List<float>();
    /// <summary>
    /// Not persisted; when false, Play returns null and creates no source, while music and voice
    /// are unaffected.
    /// </summary>
    public static bool SoundEffectsOn = true;

    public static bool Music
    {
        // With no stored key each of the three flags reads false, so music, sound and voice start
        // muted until a setter stores 1.
        get { return PlayerPrefs.GetInt("DalrilinAudio:Music", 0) != 0; }
        set {
            // Persists the choice and applies it to sources already listed; new sources read the
            // getter when they are created.
            PlayerPrefs.SetInt("DalrilinAudio:Music", value ? 1 : 0);
            for (int i = 0; i < musicSources.Count; i++) {
                musicSources[i].mute = !value;
            }
        }
    }
    public static bool Sound
    {
        get { return PlayerPrefs.GetInt("DalrilinAudio:Sound", 0) != 0; }
        set {
            PlayerPrefs.SetInt("DalrilinAudio:Sound", value ? 1 : 0);
            for (int i = 0; i < soundSources.Count; i++) {
                soundSources[i].mute = !value;
            }
        }
    }
    public static bool Voice
    {
        get { return PlayerPrefs.GetInt("DalrilinAudio:Voice", 0) != 0; }
        set {
            PlayerPrefs.SetInt("DalrilinAudio:Voice", value ? 1 : 0);
            for (int i = 0; i < voiceSources.Count; i++) {
                voiceSources[i].mute = !value;
            }
        }
    }

    public static float MusicVolume
    {
        get { return PlayerPrefs.GetFloat("DalrilinAudio:MusicVolume", 1.0f); }
        set {
            PlayerPrefs.SetFloat("DalrilinAudio:MusicVolume", value);
            for (int i = 0; i < musicSources.Count; i++) {
                musicSources[i].volume = value;
            }
        }
    }
    public static float SoundVolume
    {
        get { return PlayerPrefs.GetFloat("DalrilinAudio:SoundVolume", 1.0f); }
        set {
            PlayerPrefs.SetFloat("DalrilinAudio:SoundVolume", value);
            for (int i = 0; i < soundSources.Count; i++) {
                // Each effect keeps its own call factor: with SoundVolume 0.5 and a call volume of
                // 0.8 the source plays at 0.4, and setting SoundVolume to 1 raises it to 0.8.
                // Indexing soundCallVolumes by i relies on Play and AutoDestroy adding and
                // removing both lists together.
                soundSources[i].volume = value * soundCallVolumes[i];
            }
        }
    }
    public static float VoiceVolume
    {
        get { return PlayerPrefs.GetFloat("DalrilinAudio:VoiceVolume", 1.0f); }
        set {
            PlayerPrefs.SetFloat("DalrilinAudio:VoiceVolume", value);
            for (int i = 0; i < voiceSources.Count; i++) {
                voiceSources[i].volume = value;
            }
        }
    }

    public static AudioSource Play(string name)
    {
        return Play(DalrilinAudio.Instance.soundClips[name], 1, false);
    }

    public static AudioSource Play(string name, float volume)
    {
        return Play(DalrilinAudio.Instance.soundClips[name], volume, false);
    }

    public static AudioSource Play(string name, float volume, bool loop)
    {
        return Play(DalrilinAudio.Instance.soundClips[name], volume, loop);
    }

    /// <summary>
    /// Sound effects may loop; a looping source keeps playing, so AutoDestroy does not remove it
    /// while it plays.
    /// </summary>
    public static AudioSource Play(AudioClip clip, float volume, bool loop)
    {
        if (!DalrilinAudio.SoundEffectsOn)
            return null;

        if (clip == null)
            return null;

        var source = dalrilinAudio.AddComponent<AudioSource>();
        source.clip = clip;
        source.mute = !DalrilinAudio.Sound;
        source.volume = DalrilinAudio.SoundVolume * volume;
        source.loop = loop;
        source.Play();

        soundSources.Add(source);
        // Stored at the same index as the source so the SoundVolume setter can reapply this call's
        // factor.
        soundCallVolumes.Add(volume);

        return source;
    }

    public static AudioSource PlayMusic(string name)
    {
        return PlayMusic(DalrilinAudio.Instance.musicClips[name]);
    }

    public static AudioSource PlayMusic(AudioClip clip)
    {
        if (clip == null)
            return null;

        var source = dalrilinAudio.AddComponent<AudioSource>();
        source.clip = clip;
        source.mute = !DalrilinAudio.Music;
        source.volume = DalrilinAudio.MusicVolume;
        // Music always loops, and starting another track adds a new source without stopping the
        // ones already playing.
        source.loop = true;
        source.Play();

        musicSources.Add(source);

        return source;
    }

    public static bool IsMusicPlaying(string name)
    {
        foreach (var source in musicSources) {
            // Compares by clip reference, so this is true when any listed source of that clip is
            // playing.
            if (source.clip == DalrilinAudio.Instance.musicClips[name] && source.isPlaying) {
                return true;
            }
        }
        return false;
    }

    public static AudioSource PlayVoice(string name)
    {
        return PlayVoice(DalrilinAudio.Instance.voiceClips[name]);
    }

    public static AudioSource PlayVoice(AudioClip clip)
    {
        if (clip == null)
            return null;

        var source = dalrilinAudio.AddComponent<AudioSource>();
        source.clip = clip;
        source.mute = !DalrilinAudio.Voice;
        source.volume = DalrilinAudio.VoiceVolume;
        source.loop = false;
        source.Play();

        voiceSources.Add(source);

        return source;
    }

    void Awake()
    {
        dalrilinAudio = new GameObject("DalrilinAudio");
        dalrilinAudio.transform.parent = this.transform;

        foreach (var music in this.musicList) {
            // Dictionary.Add throws ArgumentException if two clips in the same list share a name.
            this.musicClips.Add(music.name, music);
        }
        foreach (var sound in this.soundList) {
            this.soundClips.Add(sound.name, sound);
        }
        foreach (var voice in this.voiceList) {
            this.voiceClips.Add(voice.name, voice);
        }

        StartCoroutine(this.AutoDestroy());
    }

    IEnumerator AutoDestroy()
    {
        // The first pass therefore runs after a random delay between 0 and the interval, plus one
        // full interval.
        yield return new WaitForSeconds(Random.Range(0, this.autoDestroyInterval));

        while (true) {
            yield return new WaitForSeconds(this.autoDestroyInterval);

            for (int i = 0; i < musicSources.Count; i++) {
                if (!musicSources[i].isPlaying) {
                    Destroy(musicSources[i]);
                    musicSources.RemoveAt(i);
                    // Stepping back after RemoveAt makes the loop revisit this index, which now
                    // holds the next source; without it that source would be skipped.
                    i--;
                }
            }
            
            for (int i = 0; i < soundSources.Count; i++) {
                if (!soundSources[i].isPlaying) {
                    Destroy(soundSources[i]);
                    soundSources.RemoveAt(i);
                    // Removed at the same index to keep soundCallVolumes aligned with
                    // soundSources.
                    soundCallVolumes.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < voiceSources.Count; i++) {
                if (!voiceSources[i].isPlaying) {
                    Destroy(voiceSources[i]);
                    voiceSources.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
