using DG.Tweening;
using UnityEngine;

/// <summary>
/// Crossfades between music sources, keeping track of the one that is meant to be heard.
/// </summary>
public static class AudioUtility
{
    /// <summary>
    /// The music source that is audible, or fading in.
    /// </summary>
    public static AudioSource CurMusicSource { get; set; }

    /// <summary>
    /// Fades the from source out to silence and the to source up to targetVolume over duration
    /// seconds. The to source becomes CurMusicSource at once.
    /// </summary>
    public static void FadeSwitchMusic(AudioSource from, AudioSource to, float duration, float targetVolume)
    {
        from.DOFade(0, duration);
        to.DOFade(targetVolume, duration);
        CurMusicSource = to;
    }
}
