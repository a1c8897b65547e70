/*
 * Plays two music tracks at once, one on the game's soundtrack source and one on this stage's own
 * source, and cross-fades between them. While the playfield line sits at the center, the tracks
 * trade places near the end of the audible clip. Once a score hit moves the line off center, the
 * track for that side takes over. With the gimmick on, the mode draws blocks from
 * gimmickRandomBlock, and a player standing on a GIMMICK block after moving or after a playfield
 * update fires a side-specific wave from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_EnvironmentPark : PF_Environment
{
    public float gimmickWaveSpeed = 5;
    public AudioClip secondaryMusic;
    public SpriteRenderer[] animatedProps;
    public GameObject leftGimmickWavePrefab;
    public GameObject rightGimmickWavePrefab;
    public PooledRandomObject gimmickRandomBlock;

    private AudioSource nextAudio;
    /// <summary>
    /// True while the line is at the center; the tracks then alternate by clip end instead of
    /// following a side.
    /// </summary>
    private bool tied = true;
    /// <summary>
    /// Stops repeated cross-fades during a clip's last second; FadeCallback clears it two seconds
    /// later.
    /// </summary>
    private bool inFade;
    /// <summary>
    /// Factor that stretches the split around 0.5 before it reaches animatedProps.
    /// </summary>
    public float splitScale = 1.1282052f;

    private void Start()
    {
        for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
        {
            PF_GameplayManager.Players[i].ScoreHitDelegate += UpdateSoundMix;
        }

        if (GimmickEnabled)
        {
            for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
            {
                // A per-iteration copy is needed because a lambda capturing i would see the loop's
                // final value.
                int index = i;
                PF_GameplayManager.Players[i].MovementCompleteDelegate += () => CheckGimmickBlock(index);
            }
            PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate += CheckAllGimmickBlocks;
        }
    }

    private void Awake()
    {
        environmentAudio = GetComponent<AudioSource>();
        if(environmentAudio != null)
        {
            environmentAudio.volume = AudioManager.MusicVolume;
        }
    }

    public override void SetupEnvironment()
    {
        if (GimmickEnabled)
        {
            // PF_GameMode.SpawnBlock takes colors from pooledRandomBlock, so blocks spawned from
            // here on come from the gimmick pool.
            PF_GameplayManager.Mode.pooledRandomBlock = gimmickRandomBlock;
        }

        tied = true;
        // The stage source starts silent and runs the other track beside the soundtrack, so a
        // cross-fade can move between two playing sources.
        environmentAudio.volume = 0;
        AudioUtility.CurMusicSource = GameManager.Audio;
        nextAudio = environmentAudio;

        // A coin flip picks which track is audible first, and the stage source always gets the
        // other one.
        if (Random.Range(0, 2) == 0)
        {
            Debug.Log("Start with Cat Music");
            environmentAudio.clip = secondaryMusic;
            GameManager.PlaySoundTrack(music, false);
        }
        else
        {
            Debug.Log("Start with Dog Music");
            environmentAudio.clip = music;
            GameManager.PlaySoundTrack(secondaryMusic, false);
        }
        
        environmentAudio.Play();
        
    }

    public override void UpdateEnvironment()
    {
        base.UpdateEnvironment();
        if (tied)
        {
            // Example: with a 60-second clip, the fade starts once playback passes 59 seconds.
            if (AudioUtility.CurMusicSource.clip.length - AudioUtility.CurMusicSource.time < 1 && !inFade)
            {
                inFade = true;
                CrossFadeMusic();
                StartCoroutine(FadeCallback());
            }
        }
    }

    private void Update()
    {
    }

    private IEnumerator FadeCallback()
    {
        yield return new WaitForSeconds(2);
        inFade = false;
    }

    private void CrossFadeMusic()
    {
        AudioSource oldAudio = AudioUtility.CurMusicSource;
        // The source that was audible before the call becomes nextAudio, so each call swaps the
        // two sources' roles.
        AudioUtility.FadeSwitchMusic(AudioUtility.CurMusicSource, nextAudio, 1, AudioManager.MusicVolume);
        nextAudio = oldAudio;
    }

    private void UpdateSoundMix()
    {
        if (tied)
        {
            if (PF_GameplayManager.Playfield.LinePosition < PF_GameplayManager.Playfield.Width / 2 && AudioUtility.CurMusicSource.clip != secondaryMusic)
            {
                Debug.Log("Fade to Dog Music");
                CrossFadeMusic();
            }
            else if (PF_GameplayManager.Playfield.LinePosition > PF_GameplayManager.Playfield.Width / 2 && AudioUtility.CurMusicSource.clip != music)
            {
                Debug.Log("Fade to Cat Music");
                CrossFadeMusic();
            }
            tied = false;
        }
        else if(PF_GameplayManager.Playfield.LinePosition == PF_GameplayManager.Playfield.Width / 2)
            tied = true;
    }

    protected override void SetMaterialSplits(float split)
    {
        base.SetMaterialSplits(split);

        // Example: split 0.75 gives 0.5 + 0.25 × 1.1282052 ≈ 0.782, while split 0.5 stays 0.5.
        float s = 0.5f + (split - 0.5f) * splitScale;

        foreach(SpriteRenderer sr in animatedProps)
        {
            Material m = sr.material;
            m.SetFloat("_Split", s);
            sr.material = m;
        }
    }

    private void CheckAllGimmickBlocks()
    {
        for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
        {
            CheckGimmickBlock(i);
        }
    }

    private void CheckGimmickBlock(int index)
    {
        // Acts only during PLAYING and only when the player's current cell holds a valid block
        // whose color is GIMMICK.
        if(PF_GameplayManager.State == PF_GameplayManager.GameState.PLAYING && PF_GameplayManager.Players[index].CurCell.IsBlockValid() && PF_GameplayManager.Players[index].CurCell.block.blockColor == PF_Block.BlockColor.GIMMICK)
        {
            DoGimmickBlock(index, PF_GameplayManager.Players[index].CurCell.block);
        }
    }

    private void DoGimmickBlock(int index, PF_Block b)
    {
        PF_Character c = PF_GameplayManager.Players[index];
        GameObject go = null;

        if(c.MySide == PF_Character.Side.LEFT)
        {
            go = Instantiate(leftGimmickWavePrefab);
        }
        else
        {
            go = Instantiate(rightGimmickWavePrefab);
        }

        go.GetComponent<PF_Wave>().SetCell(b.cell);
        // Speed is gimmickWaveSpeed times the mode's multiplier, for example 5 × 1 = 5 with this
        // class's default and PF_GameMode's base multiplier.
        go.GetComponent<PF_Wave>().FireWave(c, b.cell, gimmickWaveSpeed * PF_GameplayManager.Mode.GetSpeedMultiplier(), 0);
        c.AttackQ = false;
        // After firing, the player's queued attack flag is cleared and the block is destroyed.
        b.DestroyBlock();      
    }
}
