/*
 * Runs two music tracks at once on the food festival stage and crossfades between them as the
 * dividing line moves to one side, tying them back when it returns to the center. It also
 * stretches a mask with the split and, with the gimmick on, raises each player's wild chance.
 * nextAudio holds the source that the next crossfade will fade in.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PF_EnvironmentFoodFest : PF_Environment 
{
    public AudioClip secondaryMusic;
    public SpriteRenderer[] bgSprites;

    public Transform maskScaler;
    public float materialTestSlider;

    private bool tied = true;
    AudioSource nextAudio;

    private void Start()
    {
        for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
        {
            PF_GameplayManager.Players[i].ScoreHitDelegate += UpdateSoundMix;
        }
    }

    protected override void SetMaterialSplits(float split)
    {
        base.SetMaterialSplits(split);

        foreach(SpriteRenderer s in bgSprites)
        {
            Material newMat = s.material;
            newMat.SetFloat("_Split", split);
            s.material = newMat;
        }

        maskScaler.localScale = new Vector3(split, 1.0f, 1.0f);
    }

    public override void SetupEnvironment()
    {
        tied = true;

        // One track starts through GameManager while the other plays silently on this stage's own
        // source, ready to be faded in; which track goes where is chosen at random.
        environmentAudio.volume = 0.0f;
        AudioUtility.CurMusicSource = GameManager.Audio;
       
        nextAudio = environmentAudio;
       
        if(Random.Range(0,2) == 0)
        {
             environmentAudio.clip = secondaryMusic;
             GameManager.PlaySoundTrack(music);
        }
        else
        {
            environmentAudio.clip = music;
       
            GameManager.PlaySoundTrack(secondaryMusic);
        }

        if (GimmickEnabled)
        {
            for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
            {
                PF_GameplayManager.Players[i].WildChance += 0.1f;
            }
        }

        environmentAudio.Play();
    }

    private void UpdateSoundMix()
    {
        if(tied)
        {
            //fade to the left side
            if(PF_GameplayManager.Playfield.LinePosition < PF_GameplayManager.Playfield.Width / 2 && AudioUtility.CurMusicSource.clip != secondaryMusic)
            {
                CrossFadeMusic();
            }
            else if(PF_GameplayManager.Playfield.LinePosition > PF_GameplayManager.Playfield.Width / 2 && AudioUtility.CurMusicSource.clip != music)
            {
                CrossFadeMusic();
            }
            tied = false;
            return;
        }

        if(PF_GameplayManager.Playfield.LinePosition == PF_GameplayManager.Playfield.Width / 2)
        {
            tied = true;
        }
    }

    public override void UpdateEnvironment()
    {
        base.UpdateEnvironment();
        //Loops back to start
        if(tied && AudioUtility.CurMusicSource.clip.length - AudioUtility.CurMusicSource.time < 1.0f && !inFade )
        {
            // Near the end of a clip in the tied state, inFade blocks another crossfade until
            // FadeCallback clears it two seconds later.
            inFade = true;
            CrossFadeMusic();
            StartCoroutine( FadeCallback());
        }
    }

    private IEnumerator FadeCallback()
    {
        yield return new WaitForSeconds(2.0f);
        inFade = false;
    }
    bool inFade = false;
    private void CrossFadeMusic()
    {
        AudioSource fadeSource = AudioUtility.CurMusicSource;
        // After the fade, the previous current source becomes the next one to fade in, so repeated
        // calls alternate between the two sources.
        AudioUtility.FadeSwitchMusic(AudioUtility.CurMusicSource, nextAudio, 1f, AudioManager.MusicVolume);
        nextAudio = fadeSource;
    } 
}
