using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Type = PF_Character.CharacterType;

/// <summary>
/// Each fighter's special in a versus match against an idle second player. The fighter
/// is picked by typed presses, a group of the special's colour and cost is coloured in under the
/// cursor through the board's own blocks, and a typed attack fires it. The computer's swaps are
/// seen the same way in a practice match.
/// </summary>
[Collection("InProcess")]
public class CharacterSpecialTests
{
    PF_Character me, foe;

    /// <summary>Runs the commands; a game exception the engine caught fails the case, as in a host run.</summary>
    static string Do(params string[] commands)
    {
        string output = string.Concat(commands.Select(GameHost.Execute));
        Assert.Empty(UnityEngine.Engine.Exceptions);
        return output;
    }

    static PF_Block Block(int x, int y)
    {
        return PF_Playfield.instance.GetCell(x, y).block;
    }

    List<PF_Wave> Waves()
    {
        return PF_GameplayManager.WaveList.Where(w => w != null && w.gameObject.activeSelf && w.Owner == me).ToList();
    }

    /// <summary>Picks the fighter on the select grid (six a row, side characters left out) and plays until the countdown ends.</summary>
    void Play(Type type)
    {
        GameHost.Start(HostRun.NewDataFolder());
        int i = Enum.GetValues<Type>().Where(t => t != Type.ENVIRONMENT && t != Type.TEST).ToList().IndexOf(type);
        Do("connect joy", "press kb Return", "wait 0.5", "press kb Return", "wait 0.5");
        for (int k = 0; k < i % 6; k++)
            Do("press kb RightArrow", "wait 0.2");
        for (int k = 0; k < i / 6; k++)
            Do("press kb DownArrow", "wait 0.2");
        Do("press kb Return", "wait 0.5", "press joy1 A", "wait 0.5", "press joy1 A", "wait 0.5", "press kb Return", "wait 1", "press kb Return");
        for (int k = 0; k < 60 && PF_GameplayManager.State != PF_GameplayManager.GameState.PLAYING; k++)
            Do("wait 0.5");
        Assert.Equal(PF_GameplayManager.GameState.PLAYING, PF_GameplayManager.State);
        me = PF_GameplayManager.Players[0];
        foe = PF_GameplayManager.Players[1];
        Assert.Equal(type, me.GetCharacterType());
    }

    /// <summary>Colours the special's cost in blocks, up the cursor's column from row 0 (then the next column), and attacks.</summary>
    string Special(float wait = 0.4f, PF_Block.BlockColor? color = null, int? count = null)
    {
        PF_Special s = me.Specials[0];
        for (int n = 0; n < (count ?? s.cost); n++)
            Block(me.PosX + n / 5, n % 5).SetColor(color ?? s.color);
        return Do("wait 0.1", "press kb Z", "wait " + wait, "screen");
    }

    [Theory]
    [InlineData(Type.POSSESSED)]
    [InlineData(Type.SENSEI)]
    public void SpecialFiresItsWaveColumnAtTheCursor(Type type)
    {
        Play(type);
        Assert.Contains("Special Attack", Special());
        Assert.Equal(new[] { 0, 1, 2 }, Waves().Select(w => w.yCoord).OrderBy(y => y));
    }

    [Fact]
    public void ChameleonPaintsTheSwappedBlockInTheSpecialsColour()
    {
        Play(Type.CHAMELEON);
        Block(2, 1).SetColor(PF_Block.BlockColor.GREEN);
        Assert.Contains("left CHAMELEON: special_attack, meter 1.00", Special());
        Do("wait 0.5", "press kb RightArrow", "wait 0.3", "press kb X", "wait 0.1");
        Assert.Equal(PF_Block.BlockColor.RED, Block(2, 1).blockColor);
        // Each paint spends one of the four charges.
        Assert.Contains("left CHAMELEON: standing, meter 0.75", Do("screen"));
    }

    [Fact]
    public void GangsterFiresTwoSpecials()
    {
        Play(Type.GANGSTER);
        Special();
        Assert.Equal(6, Waves().Count);
    }

    [Fact]
    public void GhostTeleportsAtTheEdgeAndBurnsItsPath()
    {
        Play(Type.GHOST);
        Do("press kb UpArrow", "wait 0.3", "press kb UpArrow", "wait 0.3");
        Assert.Equal(3, me.PosY);
        Special(0.5f);
        // One wave on each cell walked in the last seconds, not the special's column around the cursor.
        Assert.Equal(new[] { 2, 3 }, Waves().Select(w => w.yCoord).OrderBy(y => y));
        Do("wait 0.5", "press kb LeftArrow", "wait 0.1", "press kb LeftArrow", "wait 0.6");
        Assert.Equal(PF_Playfield.instance.LinePosition - 1, me.PosX);
    }

    [Fact]
    public void GhostsPathOverABarrierFeedsItAndFiresTheRest()
    {
        Play(Type.GHOST);
        Do("press kb UpArrow", "wait 0.3", "press kb RightArrow", "wait 0.3");
        PF_Barrier barrier = Factory.Instantiate(Prefabs.Barrier).GetComponent<PF_Barrier>();
        barrier.CreateBarrier(PF_Playfield.instance.GetCell(me.PosX - 1, 2), 1);
        Special(0.5f);
        // The path's wave on the barrier grows it; the one at the cursor fires.
        Assert.Equal(2, barrier.Height);
        Assert.Equal(new[] { 2 }, Waves().Select(w => w.yCoord));
    }

    [Fact]
    public void GunslingerFiresItsSpecialOnTheSeventhAttack()
    {
        Play(Type.GUNSLINGER);
        for (int attack = 1; attack <= 7; attack++)
        {
            // A red row of four between blue rows: a regular attack's waves stay in row 1.
            for (int x = 0; x < 5; x++)
            {
                Block(x, 0).SetColor(PF_Block.BlockColor.BLUE);
                Block(x, 1).SetColor(x < 4 ? PF_Block.BlockColor.RED : PF_Block.BlockColor.GREEN);
                Block(x, 2).SetColor(PF_Block.BlockColor.BLUE);
            }
            Do("wait 0.1", "press kb Z", "wait 0.4");
            Assert.Equal(attack == 7, Waves().Any(w => w.yCoord != 1));
            Do("wait 0.3");
        }
        // The special's parry window closes too: the opponent's attack along row 4 hits.
        Do("press kb UpArrow", "wait 0.2", "press kb UpArrow", "wait 0.2", "press kb UpArrow", "wait 0.2");
        for (int x = 8; x < 11; x++)
            Block(x, 4).SetColor(PF_Block.BlockColor.BLUE);
        Assert.Contains("hits left 0 right 1", Do("wait 0.1", "press joy1 A", "wait 1.5", "screen"));
    }

    [Fact]
    public void LuchadorNextToTheLineSendsTheSpecialIntoTheOtherSide()
    {
        Play(Type.LUCHADOR);
        Do("press kb UpArrow", "wait 0.2");
        for (int k = 0; k < 4; k++)
            Do("press kb RightArrow", "wait 0.2");
        Assert.Contains("left HAWK JUSTICE: special_attack", Special());
        Assert.Equal(3, Waves().Count);
        Assert.All(Waves(), w => Assert.Equal(PF_Playfield.instance.LinePosition, w.xCoord));
        // On the bottom row the special's wave below the board is dropped; it must not parry the others.
        Do("wait 0.5", "press kb DownArrow", "wait 0.2", "press kb DownArrow", "wait 0.2");
        Assert.DoesNotContain("Parry", Special());
    }

    [Fact]
    public void MamasShockwaveStunsTheOpponent()
    {
        Play(Type.MAMA);
        Assert.Contains("right CHAMELEON: standing, meter 0.00, stunned", Special());
        int x = foe.PosX;
        Do("press joy1 DPadLeft", "wait 0.5");
        Assert.Equal(x, foe.PosX);
        Do("wait 5", "press joy1 DPadLeft", "wait 0.5");
        Assert.Equal(x - 1, foe.PosX);
    }

    [Fact]
    public void MonkLevelsUpWithEachSpecial()
    {
        Play(Type.MONK);
        Assert.Contains("levelLabel: Level 1", Special());
        Do("wait 0.5");
        Assert.Contains("levelLabel: Level 2", Special());
        Assert.Equal(1.2f, me.SpeedMod, 3);
    }

    [Fact]
    public void RobotsShieldAbsorbsTheNextHit()
    {
        Play(Type.ROBOT);
        // The shield lasts 15 s and a second more for each block past the cost, of at most 30 s.
        Special();
        Assert.True(me.SuperMeter >= 0.5f);
        // The opponent attacks along row 4, where the robot stands.
        Do("wait 0.3", "press kb UpArrow", "wait 0.2", "press kb UpArrow", "wait 0.2", "press kb UpArrow", "wait 0.2");
        for (int x = 8; x < 11; x++)
            Block(x, 4).SetColor(PF_Block.BlockColor.BLUE);
        string screen = Do("wait 0.1", "press joy1 A", "wait 1.5", "screen");
        Assert.Contains("board: line 6 of 12, hits left 0 right 0", screen);
        Assert.Contains("left ROBOT: standing, meter 0.00", screen);
    }

    [Fact]
    public void SchoolgirlFiresFourWavesOnDifferentRows()
    {
        Play(Type.SCHOOLGIRL);
        // Her blocks fall slowly while she stands still.
        for (int t = 0; t < 30 && Enumerable.Range(0, 5).Any(y => Block(1, y) == null || Block(1, y).CurrentlyFalling()); t++)
            Do("wait 1");
        Special(0.85f);
        Assert.Equal(4, Waves().Select(w => w.yCoord).Distinct().Count());
    }

    [Fact]
    public void VillainHarvestsEveryBlackBlockOnTheOtherSide()
    {
        Play(Type.VILLAIN);
        Block(8, 2).SetColor(PF_Block.BlockColor.BLACK);
        Block(9, 5).SetColor(PF_Block.BlockColor.BLACK);
        Block(11, 3).SetColor(PF_Block.BlockColor.BLACK);
        Factory.Instantiate(Prefabs.Barrier).GetComponent<PF_Barrier>().CreateBarrier(PF_Playfield.instance.GetCell(11, 3), 1);
        Special(0.5f);
        Assert.DoesNotContain(PF_Playfield.GetCellsForSide(PF_Character.Side.RIGHT), c => c.IsBlockValid() && c.block.blockColor == PF_Block.BlockColor.BLACK);
        Assert.Contains(Waves(), w => w.yCoord == 5);
        // The black block behind the barrier is spared.
        Assert.Equal(PF_Block.BlockColor.BLACK, Block(11, 3)?.blockColor);
        // The opponent clears a whole column just before the next special hits: the refill still
        // stacked in the spawners above the board is harvested where it blackens, top and bottom.
        Do("wait 1");
        int x = foe.PosX;
        for (int y = 0; y < 6; y++)
            Block(x, y).SetColor(PF_Block.BlockColor.BLUE);
        for (int n = 0; n < me.Specials[0].cost; n++)
            Block(me.PosX + n / 5, n % 5).SetColor(me.Specials[0].color);
        Do("wait 0.1", "press joy1 A", "wait 0.05", "press kb Z");
        for (int t = 0; t < 10 && Block(x, 11) == null; t++)
            Do("wait 0.0167");
        Block(x, 6).SetColor(PF_Block.BlockColor.BLACK);
        Block(x, 11).SetColor(PF_Block.BlockColor.BLACK);
        Do("wait 1.5");
        Assert.All(Enumerable.Range(0, 6), y => Assert.NotNull(Block(x, y)));
    }

    /// <summary>
    /// PRACTICE: before the computer's first plan its side holds lone blocks only, two of them
    /// purple: the side's first cell and the one under its cursor. It brings its own purple block
    /// beside the other, starting with the swap on the cell it stands on.
    /// </summary>
    [Fact]
    public void TheComputerSwapsALoneBlockBesideItsTwin()
    {
        GameHost.Start(HostRun.NewDataFolder());
        Do("press kb Return", "press kb DownArrow", "press kb DownArrow", "press kb DownArrow", "press kb Return",
            "press kb Return", "press kb RightArrow", "press kb Return", "press kb Return", "press kb Return", "press kb Return");
        for (int k = 0; k < 60 && (PF_GameplayManager.instance == null || PF_GameplayManager.State != PF_GameplayManager.GameState.PREGAME); k++)
            Do("wait 0.1");
        foe = PF_GameplayManager.Players[1];
        PF_Block.BlockColor[] colors = { PF_Block.BlockColor.RED, PF_Block.BlockColor.GREEN, PF_Block.BlockColor.BLUE, PF_Block.BlockColor.YELLOW };
        foreach (PF_Cell cell in PF_Playfield.GetCellsForSide(PF_Character.Side.RIGHT))
            cell.block.SetColor(colors[(cell.xCoord + 2 * cell.yCoord) % 4]);
        PF_Cell first = PF_Playfield.GetCellsForSide(PF_Character.Side.RIGHT)[0];
        first.block.SetColor(PF_Block.BlockColor.PURPLE);
        foe.CurCell.block.SetColor(PF_Block.BlockColor.PURPLE);
        for (int t = 0; t < 80 && first.block.GroupSize < 2; t++)
            Do("wait 0.1");
        Assert.Equal(PF_Block.BlockColor.PURPLE, first.block.blockColor);
        Assert.Equal(2, first.block.GroupSize);
    }

    [Fact]
    public void HypeZoomsTheCameraInAtOnce()
    {
        Play(Type.SENSEI);
        // One attack on a group of 25 fills the meter.
        for (int n = 0; n < 25; n++)
            Block(n / 5, n % 5).SetColor(PF_Block.BlockColor.YELLOW);
        Do("wait 0.1", "press kb Z", "wait 1");
        Assert.True(me.SuperMeter >= 1f);
        float fieldOfView = UnityEngine.Camera.main.fieldOfView;
        // The hold between zooming in and out comes after the zoom-in, not before it.
        Do("press kb C", "wait 0.1");
        Assert.True(UnityEngine.Camera.main.fieldOfView < fieldOfView);
    }

    [Fact]
    public void MamasWaveIsWeakAfterATapAndStrongAfterALongHold()
    {
        Play(Type.MAMA);
        Assert.Contains("power 0.5", Special(0.4f, PF_Block.BlockColor.BLUE, 3));
        Do("wait 0.5");
        for (int y = 0; y < 3; y++)
            Block(me.PosX, y).SetColor(PF_Block.BlockColor.BLUE);
        Assert.Contains("power 2", Do("wait 0.1", "hold kb Z", "wait 2", "release kb Z", "wait 0.4", "screen"));
    }

    [Fact]
    public void RobotsHeldAttackPullsABlockIntoItsGroup()
    {
        Play(Type.ROBOT);
        for (int y = 0; y < 3; y++)
            Block(me.PosX, y).SetColor(PF_Block.BlockColor.BLUE);
        int size = me.CurCell.block.GroupSize;
        Do("wait 0.1", "hold kb Z", "wait 1.2");
        Assert.True(me.CurCell.block.GroupSize > size);
        Do("release kb Z", "wait 0.4");
        Assert.False(((PF_Character_Robot)me).isCharging);
    }
}
