/*
 * Base class for stage backgrounds. It sets a shader split value on the background and floor
 * sprites from the playfield's dividing line, either at once or smoothed over half a second, and
 * starts the stage music. UpdateEnvironment advances the smoothing, so a transition finishes only
 * while it is called each frame. Subclasses extend the split, setup and round hooks.
 */
using UnityEngine;

public class PF_Environment : MonoBehaviour 
{
    public enum EnvironmentType
    {
        TRAINING = 0,
        FOREST,
        CITY,
        PARK,
        FOOD_FEST,
        TODO,
    }
    public EnvironmentType environmentType;

    public SpriteRenderer backgroundSprite;
    public SpriteRenderer floorSprite;

    protected AudioSource environmentAudio;
    public AudioClip music;

    /// <summary>
    /// The split runs from 0 to 1; currentSplit is what the materials show, and targetSplit is
    /// where a transition ends.
    /// </summary>
    public float currentSplit = 0.5f;
    float targetSplit = 0.5f;
    const float SPLIT_SHIFT_DURATION = 0.5f;
    float initialSplit;
    float splitLerp;

    private bool gimmickEnabled;
    public bool GimmickEnabled
    {
        get { return gimmickEnabled; }
        set { gimmickEnabled = value; }
    }
    public bool debug = false;

    private void Awake()
    {
        environmentAudio = GetComponent<AudioSource>();
        
        if (environmentAudio != null)
        {
			environmentAudio.volume = AudioManager.SfxVolume;
		}
        
    }

    public virtual void UpdateEnvironment()
    {
        //Linear smoothing to -1 or 1
        if(splitLerp > 0)
        {
            splitLerp -= Time.deltaTime;
            // Progress is 1 - splitLerp/0.5, and Mathf.Lerp clamps it, so the last frame lands on
            // targetSplit even if splitLerp dips below zero.
            currentSplit = Mathf.Clamp01(Mathf.Lerp(initialSplit, targetSplit, 1.0f - splitLerp/SPLIT_SHIFT_DURATION));
            SetMaterialSplits(currentSplit);
        }
    }

    public virtual void StartGame()
    {
        
    }

    public virtual void SetLinePosition(int pos, bool transition = false)
    {
        // Edge positions map to 0 and 1; other positions step 0.039 per column away from 0.5,
        // measured from the integer half-width. Example: width 12 and position 8 give 0.5 + 2 ×
        // 0.039 = 0.578.
        float newSplit = 0;

        //Special case for the at the edges
        if (pos == 0)
        {
            newSplit = 0.0f;
        }
        else if (pos == PF_GameplayManager.Playfield.Width)
        {
            newSplit = 1.0f;
        }
        else
        {
            //When making the line movable, adjust this
            newSplit = 0.5f + (pos-PF_GameplayManager.Playfield.Width / 2) * 0.039f;
        }

        if(transition)
        {
            initialSplit = currentSplit;
            targetSplit = newSplit;
            splitLerp = SPLIT_SHIFT_DURATION;
    
        }
        else 
        {
            SetMaterialSplits(newSplit);
            currentSplit = targetSplit = newSplit;
            splitLerp = 0;
        }
    }


    protected virtual void SetMaterialSplits(float split)
    {
        //Needed to create indiviual material instances and not share the material with anyone else
        Material newMat = backgroundSprite.material;
        newMat.SetFloat("_Split", split);
        backgroundSprite.material = newMat;

        Material newMat2 = floorSprite.material;
        newMat2.SetFloat("_Split", split);
    }

    public virtual void RoundEnd()
    {

    }

    public virtual void SetupEnvironment()
    {
        GameManager.PlaySoundTrack(music);
    }
}
