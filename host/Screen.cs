using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What `screen` prints: the scene, every active label (and slider value) in hierarchy order as
/// `path: text` (an image part-filled as `[fill 0.28]`, or showing a palette as `[its material]`),
/// the music playing (and the stage's own track), the video when one is loaded, and in gameplay the
/// board and its waves' way and speed (with its change since fired) and power when not 1.
/// Board letters: R G B Y P red green blue yellow purple, K black (skull), X gimmick, W wild,
/// . empty, # barrier, &gt; &lt; a wave and its way; a lower-case letter is a block marked by a swap
/// cursor (the block picked for a swap, or a tutorial highlight) or outlined (a group that pays
/// for a special, or a tutorial highlight); [ ] marks the left player's cursor, ( ) the right's,
/// { } a tag team's member that is not in; | is the dividing line. With a handicap, the header
/// counts each side's unbroken shields. Above the rows, a line per active fighter.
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
        UnityEngine.Video.VideoPlayer video = GameManager.instance != null ? GameManager.VideoPlayer : null;
        if (video != null && video.clip != null)
            sb.Append("video: ").Append(video.clip.name).Append(video.isPlaying ? " (playing" : " (stopped")
              .Append(video.targetCamera != null ? " on " + video.targetCamera.name + ", " : ", no camera, ").Append(video.time.ToString("0.0")).Append(" of ").Append(video.length.ToString("0.0")).Append(" s)\n");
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
        Slider slider = t.GetComponent<Slider>();
        string s = tmp != null && tmp.enabled ? tmp.text : text != null && text.enabled ? text.text
            : slider != null && slider.enabled ? slider.value.ToString("0.00") : null;
        Image image = t.GetComponent<Image>();
        if (s == null && image != null && image.enabled && (image.fillAmount < 1 || image.material.name.Contains(" Palette ")))
            s = image.fillAmount < 1 ? "[fill " + image.fillAmount.ToString("0.00") + "]" : "[" + image.material.name + "]";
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
        // The name keyboard and the control mapper put their cursor on the selected option by position, not as its child.
        MenuBase menu = t.parent != null ? t.parent.GetComponent<MenuBase>() : null;
        if ((menu is PF_OnScreenKeyboard || menu is PF_ControlMappingUI) && menu.cursor.activeSelf && menu.optionObjects[menu.curSelection] == t.gameObject)
            sb.Append(path).Append("/cursor: >\n");
    }

    static void Music(StringBuilder sb)
    {
        AudioSource music = GameManager.instance != null ? GameManager.instance.GetComponent<AudioSource>() : null;
        if (music != null && music.isPlaying && music.clip != null)
            sb.Append("music: ").Append(music.clip.name).Append(" (volume ").Append(music.volume.ToString("0.00")).Append(AudioListener.pause ? ", paused" : "").Append(")\n");
        else
            sb.Append("music: none\n");
        AudioSource stage = PF_EnvironmentManager.instance != null && PF_EnvironmentManager.instance.CurrentEnvironment != null ? PF_EnvironmentManager.instance.CurrentEnvironment.GetComponent<AudioSource>() : null;
        if (stage != null && stage.isPlaying && stage.clip != null)
            sb.Append("stage audio: ").Append(stage.clip.name).Append(" (volume ").Append(stage.volume.ToString("0.00")).Append(")\n");
    }

    static void Board(PF_Playfield field, StringBuilder sb)
    {
        int left = Hits(PF_GameplayManager.LEFT), right = Hits(PF_GameplayManager.RIGHT);
        sb.Append("board: line ").Append(field.LinePosition).Append(" of ").Append(field.Width)
          .Append(", hits left ").Append(left).Append(" right ").Append(right);
        PF_HandicapShield[,] shields = field.handicapShields;
        if (shields != null && (shields[PF_GameplayManager.LEFT, 0] != null || shields[PF_GameplayManager.RIGHT, 0] != null))
            sb.Append(", shields left ").Append(Shields(shields, PF_GameplayManager.LEFT)).Append(" right ").Append(Shields(shields, PF_GameplayManager.RIGHT));
        sb.Append('\n');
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
                if (marked.Contains(cell) || (cell.block != null && System.Array.Exists(cell.block.outlines, o => o.activeSelf)))
                    c = char.ToLowerInvariant(c);
                int side = CursorSide(cell);
                sb.Append(side == 0 ? '[' : side == 1 ? '(' : side == 2 ? '{' : ' ').Append(c).Append(side == 0 ? ']' : side == 1 ? ')' : side == 2 ? '}' : ' ');
            }
            sb.Append('\n');
        }
        string waves = "";
        foreach (PF_Wave w in PF_GameplayManager.WaveList)
        {
            if (w != null && w.gameObject.activeSelf)
            {
                float set = (float)typeof(PF_Wave).GetField("setMovementSpeed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(w);
                waves += " " + (w.GetDirection == PF_Wave.Direction.LEFT ? '<' : '>') + w.curMovementSpeed.ToString("0.0")
                    + (Mathf.Abs(w.curMovementSpeed - set) > 0.01f ? " (x" + (w.curMovementSpeed / set).ToString("0.00") + ")" : "") + (w is PF_AnimalWave ? " animal" : "") + (w.power != 1 ? " power " + w.power : "");
            }
        }
        if (waves.Length > 0)
            sb.Append("waves:").Append(waves).Append('\n');
    }

    /// <summary>The handicap shields of a side that are not broken yet.</summary>
    static int Shields(PF_HandicapShield[,] shields, int side)
    {
        int n = 0;
        for (int i = 0; i < shields.GetLength(1); i++)
        {
            if (shields[side, i] != null && shields[side, i].HP > 0)
                n++;
        }
        return n;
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

    /// <summary>0 when the left team's active player stands on the cell, 1 for the right's, 2 for a
    /// member that is not in, else -1.</summary>
    static int CursorSide(PF_Cell cell)
    {
        int side = -1;
        foreach (PF_Character c in PF_GameplayManager.Players)
        {
            if (c != null && c.IsActivePlayer() && c.CurCell == cell && c.Team != null)
                return c.Team.TeamSlot;
            if (c != null && c.CurCell == cell && c.Team != null)
                side = 2;
        }
        return side;
    }

    static int Hits(int team)
    {
        return PF_StatsManager.instance != null && PF_StatsManager.CurrentRound != null
            ? PF_StatsManager.GetStat<int>(PF_StatsManager.StatKey.HITS_SCORED, team) : 0;
    }
}
