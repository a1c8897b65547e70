/*
 * Game mode whose lifecycle hooks are all empty; pausing only toggles the pause UI.
 */
using UnityEngine;

public class PF_GameModeScoreAttack : PF_GameMode
{
    public override void CreateGame()
    {
        
    }

    public override void PrepareRound()
    {
       
    }

    public override void StartGame()
    {
        
    }

    public override void WrapupGame()
    {
    }

    public override void EndGame() { }

    public override void SetPause(bool pause)
    {
        PF_UI.ShowPause(pause);
    }

    public override PF_Block SpawnBlock(PF_Cell c)
    {
        // Returns null for every cell, so this mode spawns no blocks.
        return null;
    }
}
