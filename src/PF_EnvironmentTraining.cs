/*
 * With the gimmick on, the standard mode's time-per-hit gain is set to zero. Being hit instead
 * drops the speed level by one and resets its timer. Each attack frame passes timePerAttack, -5 by
 * default, to UpdateSpeedLevel. The cast in Start requires the mode to be a PF_GameModeStandard.
 */
using UnityEngine;

public class PF_EnvironmentTraining : PF_Environment
{
    public float timePerAttack = -5;
    private PF_GameModeStandard mode;

    private void Start()
    {
        if (GimmickEnabled)
        {
            mode = (PF_GameModeStandard)PF_GameplayManager.Mode;
            mode.timePerHit = 0;
            for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
            {
                PF_GameplayManager.Players[i].ScoreHitDelegate += LowerSpeedOnPlayerHit;
                PF_GameplayManager.Players[i].AttackFrameDelegate += GainTimeOnAttack;
            }
        }
    }

    private void LowerSpeedOnPlayerHit()
    {
        mode.SetLevel(mode.CurLevel - 1, true);
        mode.ResetTimer();
    }

    private void GainTimeOnAttack()
    {
        mode.UpdateSpeedLevel(timePerAttack);
    }
}
