using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects at SfxVolume and keeps the music and effect volumes. Each sound gets a free
/// AudioSource from a pool kept on a persistent object; the music plays on GameManager's source.
/// 2D sounds ignore AudioListener.pause, so menu sounds still play while the game is paused.
/// </summary>
public static class AudioManager
{
    public static float MusicVolume { get; private set; } = 1f;
    public static float SfxVolume { get; private set; } = 1f;

    private static GameObject root;
    private static readonly List<AudioSource> sources = new List<AudioSource>();

    public static void SetSFXVolume(float volume)
    {
        SfxVolume = volume;
    }

    /// <summary>
    /// Also applies the volume to the music that is playing.
    /// </summary>
    public static void SetMusicVolume(float volume)
    {
        MusicVolume = volume;
        if (GameManager.instance)
        {
            GameManager.Audio.volume = volume;
        }
    }

    /// <summary>
    /// A non-spatial sound for menus and announcements. A missing clip is logged unless ignoreError.
    /// </summary>
    public static void PlayOneShot2D(AudioClip clip, bool ignoreError = false)
    {
        Play(clip, ignoreError, true, Vector3.zero, false);
    }

    /// <summary>
    /// A gameplay sound with no position; it pauses with the AudioListener. varyPitch shifts the
    /// pitch by up to 10% either way.
    /// </summary>
    public static void PlayOneShot(AudioClip clip, bool ignoreError = false, bool varyPitch = false)
    {
        Play(clip, ignoreError, false, Vector3.zero, varyPitch);
    }

    /// <summary>
    /// A gameplay sound played from a point in the world.
    /// </summary>
    public static void PlayOneShot(AudioClip clip, bool ignoreError, Vector3 position, bool varyPitch = false)
    {
        Play(clip, ignoreError, false, position, varyPitch);
    }

    private static void Play(AudioClip clip, bool ignoreError, bool ignorePause, Vector3 position, bool varyPitch)
    {
        if (clip == null)
        {
            if (!ignoreError)
            {
                Debug.LogWarning("AudioManager: no clip to play.");
            }
            return;
        }

        AudioSource source = FreeSource();
        source.transform.position = position;
        source.ignoreListenerPause = ignorePause;
        source.pitch = varyPitch ? Random.Range(0.9f, 1.1f) : 1f;
        source.volume = SfxVolume;
        source.clip = clip;
        source.Play();
    }

    private static AudioSource FreeSource()
    {
        if (!root)
        {
            root = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(root);
            sources.Clear();
        }

        foreach (AudioSource s in sources)
        {
            if (!s.isPlaying)
            {
                return s;
            }
        }

        GameObject child = new GameObject("SoundEffect");
        child.transform.SetParent(root.transform);
        AudioSource source = child.AddComponent<AudioSource>();
        sources.Add(source);
        return source;
    }
}
