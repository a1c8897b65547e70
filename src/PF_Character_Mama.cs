/*
 * Turns the regular attack into a charge. ChargeAmount is reset when an attack starts,
 * GetWavePrefab picks a weak, normal or strong wave by how far the charge got, and a meter appears
 * once the charge passes the normal threshold. Human players drive the AttackHeld animator flag
 * from the button; the AI holds until the charge reaches a random target. The special spawns a
 * shockwave on the opponent's explosion-trigger layer, shakes the UI and stuns the opposing team's
 * active character. For human players, waves of power 2 or more unlock an achievement if they hit
 * a stunned character.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PF_Character_Mama : PF_Character {
    public GameObject specialShockwavePrefab;
    public GameObject weakWavePrefab;
    public GameObject strongWavePrefab;
    public SpriteRenderer overlay;

    public int blocksForTrait = 3;
    public float stunDuration = 5f;

    /// <summary>
    /// The colours allowed when picking a random block; filled in Start.
    /// </summary>
    private List<PF_Block.BlockColor> colorList = new List<PF_Block.BlockColor>();
    private float aiAttackTimer;

    AudioSource myAudio;
    public AudioSource Audio { get { return myAudio; } }

    public GameObject chargeMeter;
    Animator chargeAnim;

    public const float NORMAL_ATTACK_CHARGE = 0.45f;
    public const float MAX_ATTACK_CHARGE = 1f;

    [SerializeField]
    private float chargeAmount;
    public float ChargeAmount
    {
        get { return chargeAmount; }
        set {
            // Only an upward crossing of the threshold shows and restarts the meter. Example: 0.4
            // to 0.5 triggers it, 0.5 to 0.6 does not, and a reset to 0 never does.
            if(chargeAmount < NORMAL_ATTACK_CHARGE && value > NORMAL_ATTACK_CHARGE) {
                chargeMeter.SetActive(true);
                chargeAnim.SetTrigger("Reset");
                chargeAnim.ResetTrigger("Exit");
            }
            chargeAmount = value;
        }
    }

    void Awake ()
    {
        base.Awake();

        myAudio = GetComponent<AudioSource>();
        myAudio.volume = AudioManager.SfxVolume;

        overlay.enabled = false;

        chargeAnim = chargeMeter.GetComponent<Animator>();
    }

    public override void Spawn(Vector2 vect)
    {
        base.Spawn(vect);

        overlay.flipX = (MySide == Side.LEFT);
        if(MySide == Side.RIGHT) {
            // On the right side the meter is turned 180 degrees about Y so it faces the other way.
            chargeMeter.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }

        // Stays hidden until the charge crosses NORMAL_ATTACK_CHARGE.
        chargeMeter.SetActive(false);
    }

    public override string GetDisplayName() { return "DARLENE"; }
    public override CharacterType GetCharacterType() { return CharacterType.MAMA; }

    protected override void UpdateInput()
    {
        base.UpdateInput();
        animator.SetBool("AttackHeld", rewiredPlayer.GetButton("Attack") );
    }

    public override void UpdateInputAI() {
        // The AI keeps AttackHeld true while the charge is below its target.
        animator.SetBool("AttackHeld", ChargeAmount < aiAttackTimer);
    }

    public override GameObject GetWavePrefab() {
        // Example: a charge of 1 or more gives the strong wave, 0.45 up to 1 the normal one, and
        // below 0.45 the weak one.
        if ( ChargeAmount >= MAX_ATTACK_CHARGE ) { return strongWavePrefab; }
        if( ChargeAmount >= NORMAL_ATTACK_CHARGE) { return wavePrefab; }
        return weakWavePrefab;
    }

    void Start ()
    {
        // The colour list and the achievement hook are set up before base.Start runs.
        colorList = new List<PF_Block.BlockColor>();
        colorList.Add(PF_Block.BlockColor.BLUE);
        colorList.Add(PF_Block.BlockColor.GREEN);
        colorList.Add(PF_Block.BlockColor.PURPLE);
        colorList.Add(PF_Block.BlockColor.YELLOW);
        colorList.Add(PF_Block.BlockColor.RED);

        if ( IsHuman ) {
            WavesDelegate += AddAchievementCheck;
        }

        base.Start ();
    }

    public override void AttackEnter()
    {
        ChargeAmount = 0;
        base.AttackEnter ();
    }

    protected override void StartAttack()
    {
        ChargeAmount = 0f;
        if(!IsHuman) {
            // The average of two draws from 0 to 1.25 clusters near 0.625; targets above 1 let the
            // AI reach the strong wave.
            aiAttackTimer = (Random.Range(0, 1.25f) + Random.Range(0, 1.25f))/2f;
            animator.SetBool("AttackHeld", true);
        }
        base.StartAttack();
    }

    protected override void DoRegularAttack()
    {
        base.DoRegularAttack();
    }

    protected override void DoSpecialAttack()
    {
        PhysicsUtility.SetLayerRecursively(
            Instantiate<GameObject>(specialShockwavePrefab, transform.position, Quaternion.identity),
            PF_GameplayManager.Players[PF_GameplayManager.GetOppositePlayerIndex(TeamSlot)].ExplosionTriggerLayer
        );

		PF_UI.HitShake();
        PF_GameplayManager.Teams[PF_GameplayManager.GetOppositePlayerIndex(PlayerSlot)].GetActiveCharacter().Stun( stunDuration );
    }

    void GiveAWildBlock ()
    {
        // Re-applies a random opposite-side block's own colour through SetColorInitial with both
        // flags set and plays its swap animation; nothing happens if no such block is found.
        PF_Block blk = PF_Playfield.GetRandomBlockOfColor(OppositeSide(), colorList, true);
        if(blk != null) {
            blk.SetColorInitial(blk.blockColor, true, true);
            blk.Anim.Play("BlockSwap");
        }
    }

    void CantBeParried (PF_Wave[] waves)
    {
        for ( int j = 0; j < waves.Length; ++j ) {
            waves[j].CanBeParried = false; // Like a curse/tattoo/mark!
        }
    }

    // Triggers that look for waves with 2+ power and attaches a delegate
    // if stunned, check for 2+ power and unlock the achievement.
    public void AddAchievementCheck (PF_Wave[] waves)
    {
        foreach (var wave in waves) {
            // The loop stops at the first wave below power 2, so later waves in the array get no
            // callback even if they are strong.
            if(wave.power < 2f) {
                return;
            }
            else {
                wave.HitCharacterCallback += CheckAchievement;
            }
        }
    }

    public void CheckAchievement (PF_Wave w, PF_Character c)
    {
        // Both the stun and the power are checked at hit time.
        if (c.Stunned && w.power >= 2f) {
            PF_UnlockManager.UnlockAchievement( "MAMA_SPECIAL" );
        }
    }

    public override void CharacterAnimationAction(int index) {
        if ( index == 0 ) {
            // Animation event 0 hides the meter at once, while HideChargeMeter plays its exit
            // animation instead.
            chargeMeter.SetActive(false);
        }
    }

    public void HideChargeMeter() {
        chargeAnim.SetTrigger("Exit");
    }
}
