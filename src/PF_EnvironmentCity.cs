/*
 * On the city stage with its gimmick on, every player hit reshuffles the playfield's blocks among
 * the five listed colors; the subscription happens in Start, so GimmickEnabled must be set before
 * then.
 */
using UnityEngine;

public class PF_EnvironmentCity : PF_Environment {

    PF_Block.BlockColor[] shuffleColors = {PF_Block.BlockColor.RED, PF_Block.BlockColor.GREEN, PF_Block.BlockColor.BLUE, PF_Block.BlockColor.PURPLE, PF_Block.BlockColor.YELLOW};

    private void Start()
    {
        if (GimmickEnabled)
        {
            //Add events to the players
            for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
            {
                PF_GameplayManager.Players[i].ScoreHitDelegate += ShuffleOnPlayerHit;
            }
        }
    }

    private void ShuffleOnPlayerHit()
    {
        //Shuffle Callback
        PF_Playfield.RandomizeBlocks(shuffleColors);
    }
}
