using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What `screen` prints: the scene, every active label in hierarchy order as `path: text`, the
/// music playing and, in gameplay, the board.
/// Board letters: R G B Y P red green blue yellow purple, K black (skull), X gimmick, W wild,
/// . empty, # barrier, &gt; &lt; a wave and its way; a lower-case letter is a block marked by a swap
/// cursor (the block picked for a swap, or a tutorial highlight); [ ] marks the left player's
/// cursor, ( ) the right's; | is the dividing line. Above the rows, a line per active fighter.
/// </summary>
public static class GameScreen
{
    public static string Render()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene: ").Append(Engine.ActiveScene).Append('\n');
        foreach (GameObject root in Engine.RootObjects)
            Walk(root.transform, root.name, sb);
        Music(sb);
        if (Engine.ActiveScene == "PF_Gameplay" && PF_Playfield.instance != null && PF_Playfield.instance.Cells != null)
            Board(PF_Playfield.instance, sb);
        return sb.ToString();
    }

    static void Walk(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
            return;
        TMPro.TextMeshProUGUI tmp = t.GetComponent<TMPro.TextMeshProUGUI>();
        Text text = t.GetComponent<Text>();
        string s = tmp != null && tmp.enabled ? tmp.text : text != null && text.enabled ? text.text : null;
        if (s != null)
        {
            // An inline sprite shows as its name (the cost's "greenblock" icon).
            s = Regex.Replace(s, "<sprite[^>]*name=\"([^\"]*)\"[^>]*>", "$1");
            s = Regex.Replace(Regex.Replace(s, "<[^>]*>", ""), @"\s*\n\s*", " / ").Trim();
            if (s.Length > 0)
                sb.Append(path).Append(": ").Append(s).Append('\n');
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            Walk(c, path + "/" + c.name, sb);
        }
    }

    static void Music(StringBuilder sb)
    {
        AudioSource music = GameManager.instance != null ? GameManager.instance.GetComponent<AudioSource>() : null;
        if (music != null && music.isPlaying && music.clip != null)
            sb.Append("music: ").Append(music.clip.name).Append(" (volume ").Append(music.volume.ToString("0.00")).Append(AudioListener.pause ? ", paused" : "").Append(")\n");
        else
            sb.Append("music: none\n");
    }

    static void Board(PF_Playfield field, StringBuilder sb)
    {
        int left = Hits(0), right = Hits(1);
        sb.Append("board: line ").Append(field.LinePosition).Append(" of ").Append(field.Width)
          .Append(", hits left ").Append(left).Append(" right ").Append(right).Append('\n');
        foreach (PF_Character c in PF_GameplayManager.Players)
        {
            if (c == null || !c.IsActivePlayer())
                continue;
            sb.Append(c.MySide == PF_Character.Side.LEFT ? "left " : "right ").Append(c.GetDisplayName()).Append(": ")
              .Append(c.CurState.ToString().ToLowerInvariant()).Append(", meter ").Append(c.SuperMeter.ToString("0.00"));
            if (c.Stunned)
                sb.Append(", stunned");
            if (c.IsHype)
                sb.Append(", hype");
            sb.Append('\n');
        }
        HashSet<PF_Cell> marked = new HashSet<PF_Cell>();
        foreach (PF_SwapCursor s in Object.FindObjectsOfType<PF_SwapCursor>())
        {
            Vector3 d = s.transform.position - field.grid.transform.position;
            PF_Cell cell = field.GetCell(Mathf.RoundToInt(d.x), Mathf.RoundToInt(d.z));
            if (cell != null)
                marked.Add(cell);
        }
        for (int y = field.Height - 1; y >= 0; y--)
        {
            for (int x = 0; x < field.Width; x++)
            {
                if (x == field.LinePosition)
                    sb.Append('|');
                PF_Cell cell = field.GetCell(x, y);
                char c = Letter(cell, x, y);
                if (marked.Contains(cell))
                    c = char.ToLowerInvariant(c);
                int side = CursorSide(cell);
                sb.Append(side == 0 ? '[' : side == 1 ? '(' : ' ').Append(c).Append(side == 0 ? ']' : side == 1 ? ')' : ' ');
            }
            sb.Append('\n');
        }
    }

    static char Letter(PF_Cell cell, int x, int y)
    {
        if (cell.CurBarrier != null)
            return '#';
        foreach (PF_Wave w in PF_GameplayManager.WaveList)
        {
            if (w != null && w.gameObject.activeSelf && w.xCoord == x && w.yCoord == y)
                return w.GetDirection == PF_Wave.Direction.LEFT ? '<' : '>';
        }
        PF_Block b = cell.block;
        if (b == null || !b.gameObject.activeSelf || b.IsInert)
            return '.';
        if (b.Wild)
            return 'W';
        return "RGBYPKXW."[(int)b.blockColor];
    }

    /// <summary>0 when the left team's active player stands on the cell, 1 for the right's, else -1.</summary>
    static int CursorSide(PF_Cell cell)
    {
        foreach (PF_Character c in PF_GameplayManager.Players)
        {
            if (c != null && c.IsActivePlayer() && c.CurCell == cell && c.Team != null)
                return c.Team.TeamSlot;
        }
        return -1;
    }

    static int Hits(int team)
    {
        return PF_StatsManager.instance != null && PF_StatsManager.CurrentRound != null
            ? PF_StatsManager.GetStat<int>(PF_StatsManager.StatKey.HITS_SCORED, team) : 0;
    }
}
