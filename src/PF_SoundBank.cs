/*
 * Holds audio clips assigned in the inspector, grouped by use. Two of them are exposed through
 * static properties that read a shared instance set in Awake.
 */
using UnityEngine;
public class PF_SoundBank : MonoBehaviour {
    [Header("Menu")]
    public AudioClip optionConfirmed;
    public AudioClip menuCycle;
    public AudioClip invalidSelection;
    public AudioClip playerJoined;
    public AudioClip uiSlide;
    [Header ("Gameplay UI")]
    public AudioClip soundLevelUp;
    public AudioClip superMeterFull;
    public AudioClip timerCountDown;
    public AudioClip roundStart;
    public AudioClip ko;
    public AudioClip timesup;
    public AudioClip suddenDeath;
    [Header("Character Sounds")]
    public AudioClip takeHit;
    public AudioClip[] footsteps;
    [Header("Object Sounds")]
    public AudioClip waveExplosion;
    public AudioClip waveCrash;
    public AudioClip barrierExplosion;
    public AudioClip[] barrierBuildup;
    public AudioClip[] barrierCountdown;
    public AudioClip waveMovementSound;
    public AudioClip blockLanding;
    public AudioClip blockInstantDrop;
    public AudioClip blockSwap;
    public AudioClip cancelSwap;
    public AudioClip blockSelect;
    public AudioClip playerLevelUp;
    [Header("Generic Character Sounds")]
    public AudioClip attackInterrupt;
    public AudioClip attack;
    public AudioClip secondWind;

    [Header("Music")]
    public AudioClip titleMusic;

    /// <summary>
    /// Static accessors read through instance, so calling them before any bank's Awake has run
    /// throws a NullReferenceException.
    /// </summary>
    public static AudioClip OptionConfirmed {
        get {
            return instance.optionConfirmed;
        }
    }

	public static AudioClip MenuCycle
	{
		get
		{
			return instance.menuCycle;
		}
	}

	/// <summary>
	/// Only the first bank to wake becomes instance. Later banks keep their clips but are never
	/// reached through the static accessors.
	/// </summary>
	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}
	public static PF_SoundBank instance;

}
