using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Large attacks blacken a random opposing block. The special destroys every black block on that
/// side that no barrier covers.
/// </summary>
public class PF_Character_Villain : PF_Character 
{
    public int blocksForTrait = 5;
    private List<PF_Block.BlockColor> colorList;
    private List<PF_Block.BlockColor> blightColorList;
    public bool useOldSpecial = false;

    public override CharacterType GetCharacterType()
    {
        return CharacterType.VILLAIN;
    }

    private void Start()
    {
        //Black is not an option
        colorList = new List<PF_Block.BlockColor>();
        colorList.Add(PF_Block.BlockColor.BLUE);
        colorList.Add(PF_Block.BlockColor.GREEN);
        colorList.Add(PF_Block.BlockColor.PURPLE);
        colorList.Add(PF_Block.BlockColor.YELLOW);
        colorList.Add(PF_Block.BlockColor.RED);

        base.Start();

        blightColorList = new List<PF_Block.BlockColor>();
        blightColorList.Add(PF_Block.BlockColor.BLACK);
    }

    //This is to make attack groups work
    public override void Attack() 
    {
        // The trait applies only to normal attacks with a group of at least blocksForTrait, 5 by
        // default.
        if (CurState != State.SPECIAL_ATTACK && CurCell.block != null && CurCell.block.GroupSize >= blocksForTrait)
        {
            BlightABlock();
        }
        //Then we want an end lag
        base.Attack();
    }

    private void BlightABlock()
    {
        // Black is absent from colorList, so a blighted block is never picked again. Returns null
        // when no candidate exists.
        PF_Block targetBlock = PF_Playfield.GetRandomBlockOfColor(OppositeSide(), colorList);
        if (targetBlock != null)
        {
            targetBlock.SetColor(PF_Block.BlockColor.BLACK, false);
            targetBlock.Anim.Play("BlockSwap");
        }
    }
		
    public override void AttackEnter()
    {
        base.AttackEnter();

        if (CurState == State.SPECIAL_ATTACK)
        {
            BlightABlock();
            // Shakes every black block, including the one just blighted.
            PF_Block[] blackBlocks = PF_Playfield.GetAllBlocksOfColor(OppositeSide(), blightColorList);
            for (int i = 0; i < blackBlocks.Length; i++)
            {
                blackBlocks[i].mesh.DOShakePosition(1.0f, new Vector3(0.07f, 0.0f, 0.07f), 30, 90, false, false);
            }
        }
    }

    //Explicity call attack becuase the anim doesn't have events sometimes
    //weird glitch in the old system, but maybe necessary to make faster
    protected override void DoSpecialAttack()
    {
        if(IsHype && IsImmune() && IsHuman)
        {
            PF_UnlockManager.UnlockAchievement("PLUS_ULTRA");
        }
        //ATTACK!
        PF_Block[] blackBlocks = PF_Playfield.GetAllBlocksOfColor(OppositeSide(), blightColorList);
        if (blackBlocks == null)
            return;
        // More than 10 black blocks at once unlocks, for humans only.
        if (blackBlocks.Length > 10 && IsHuman)
        {
            PF_UnlockManager.UnlockAchievement("BELMONT_SPECIAL");
        }
        for (int i = 0; i < blackBlocks.Length; i++)
        {
            //Need to check barrier. Otherwise, we kill off enemy blocks while they are behind barriers.
            if (blackBlocks[i].cell.barrierState != PF_Cell.BarrierState.BLOCKED)
            {
                if(useOldSpecial)
                {
                    specials[0].speed = 0;
                }
                GameObject o = specials[0].Fire(this, blackBlocks[i].cell.xCoord, blackBlocks[i].cell.yCoord, false);

                if (blackBlocks.Length > 2)
                {
                    // Splits volume across many projectiles, e.g. 6 blocks plays each at SfxVolume
                    // / 3.
                    o.GetComponentInChildren<AudioSource>().volume = AudioManager.SfxVolume / (blackBlocks.Length * 0.5f);
                }

                if (useOldSpecial)
                {
                    //Do a grow and shrink
                    Sequence s = DOTween.Sequence();
                    s.Append(o.transform.GetChild(0).DOScaleY(3, 0.1f));
                    s.AppendInterval(1.30f);
                    s.Append(o.transform.GetChild(0).DOScaleY(0.5f, 0.1f));
                    s.Play();
                }

                // Stops tweens on the block before it is destroyed.
                blackBlocks[i].transform.DOKill();
                blackBlocks[i].DestroyBlock(); 
            }
        }
    }

}
