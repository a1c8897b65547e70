/*
 * Gives the character a small stock of paint charges. A swap on a valid block while the stock is
 * empty destroys that block and loads maxPaint charges of its colour. Later swaps recolour a
 * plain-coloured block under the cursor and spend one charge each. The super meter is read
 * straight from the remaining charges, so meter gains passed to UpdateSuper have no effect. Spawn
 * empties the stock, and the special reloads it after a regular attack, using the colour of the
 * block under the character.
 */
using System.Linq;
using Rewired;
using UnityEngine;

public class PF_Character_Chameleon : PF_Character {
    public int maxPaint = 4;
    public float traitChance = 0.05f;
    public PF_Block.BlockColor currentPaintColor;
    /// <summary>
    /// Only these five colours can be painted over; a block of any other colour is left alone by
    /// the recolour branch.
    /// </summary>
    private PF_Block.BlockColor[] paintColors = {PF_Block.BlockColor.RED, PF_Block.BlockColor.GREEN, PF_Block.BlockColor.BLUE, PF_Block.BlockColor.PURPLE, PF_Block.BlockColor.YELLOW};
    private int currentPaints;

    public override string GetTraitName()
    {
        return "Chameleon-aire";
    }

    public override string GetTraitDescription()
    {
        return "Wild blocks fall on his side of the board.";
    }

    public override string GetSpecialName()
    {
        return "Refill";
    }

    public override string GetSpecialDescription()
    {
        return "Pause the board for a few seconds";
    }

    public override CharacterType GetCharacterType()
    {
        return CharacterType.CHAMELEON;
    }

    void Start()
    {
        base.Start();
        // Both the base and the current wild chance start from traitChance, so later resets of
        // WildChance return to this value rather than the base class default.
        baseWildChance = WildChance = traitChance;
    }

    /// <summary>
    /// Example: with maxPaint 4 and 3 charges left the meter reads 0.75; with an empty stock it
    /// reads 0.
    /// </summary>
    public override float SuperMeter { get { return ((float)currentPaints / (float)maxPaint); } }
    /// <summary>
    /// Left empty so that attack and hit gains never move the meter; only paint charges do.
    /// </summary>
    public override void UpdateSuper(float amount) {}

    public override void Spawn(Vector2 vect)
    {
        base.Spawn(vect);
        currentPaints = 0;
    }

    public override void Swap()
    {
        SwapCommandDelegate();

        // If we're not switching, bail out
        if (!swapQ) {
            return;
        }

        // Clearing the flag means one queued swap is handled exactly once.
        swapQ = false;


        if (curCell.IsBlockValid()) {
            if (currentPaints == 0) {
                currentPaints = maxPaint;
                currentPaintColor = curCell.block.blockColor;
                PF_Playfield.DestroyBlock(curCell.block);

                // When a swap cell is set, its block's colour replaces the colour taken from the
                // absorbed block.
                if (swapCell) {
                    currentPaintColor = swapCell.block.blockColor;
                }

                AudioManager.PlayOneShot(PF_SoundBank.instance.blockSelect);
            }

            else if (paintColors.Contains(curCell.block.blockColor)) {
                SwapFrameDelegate();
                AudioManager.PlayOneShot(PF_SoundBank.instance.blockSwap);

                // This branch is only reached when currentPaints is nonzero, so the decrement
                // never takes the stock below zero.
                curCell.block.SetColor(currentPaintColor);
                currentPaints--;

                // The board's wild blocks are recomputed for this character after each recolour.
                PF_Playfield.UpdateWildBlocks(this);

                swapCursor.SetCell(null);
                swapCell = null;
            }
        }

        // Runs for every handled swap, including one on a cell with no valid block, so the UI
        // always reflects currentPaints.
        PF_UI.UpdateSuperMeter(this);
    }

    protected override void DoSpecialAttack()
    {
        // Destroy a bunch of blocks near gamepiece and change colors based on that block
        CurCell.block.GetBlockGroup();
        DoRegularAttack();
        currentPaintColor = CurCell.block.blockColor;
        currentPaints = maxPaint;
    }
}
