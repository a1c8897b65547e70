/*
 * Builds the gameplay scene's object tree in code. Build makes each root through Root and collects
 * them in one list, then adds the camera rig, sound bank, UI, playfield and managers. It wires the
 * gameplay manager to the playfield, the two teams and the prefabs held by Prefabs. Playfield and
 * GameUI each assemble their part from small helpers (Wall, HypeLines, Tape, Hud) and call Fill on
 * their main component once its own fields are set. No root is switched on until the end of Build,
 * after every reference is in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneFill;

/// <summary>
/// The scene "PF_Gameplay": camera, the UI canvas with its HUDs and menus, the playfield, the
/// stats, unlock and environment managers, and last the gameplay manager that starts the mode.
/// </summary>
public static class GameplayScene
{
    public static void Build()
    {
        List<GameObject> roots = new List<GameObject>();

        GameObject rig = Root(roots, "Cameras", false);
        GameObject cameraObject = Child(rig, "Main Camera");
        // Tagged MainCamera so Unity's Camera.main returns this camera.
        cameraObject.tag = "MainCamera";
        // Six units up and eight back from the rig's origin.
        cameraObject.transform.localPosition = new Vector3(0, 6, -8);
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<AudioListener>();
        // The controller sits on the rig root while the Camera is on its child, so myCamera has to
        // be assigned here.
        rig.AddComponent<PF_CameraController>().myCamera = camera;

        // Reuses the main menu's sound bank builder, so both scenes get the same clips in the same
        // array sizes.
        MainMenuScene.SoundBank(Root(roots, "SoundBank", false));
        GameUI(Root(roots, "UI", true));
        PF_Playfield field = Playfield(Root(roots, "Playfield", false));
        Add<PF_StatsManager>(Root(roots, "StatsManager", false));

        List<PF_CharacterPalette> unlockable = new List<PF_CharacterPalette>();
        foreach (PF_Character c in Prefabs.Characters)
        {
            // Starting at 1 skips each character's first palette, so only the others can be
            // unlocked: a character with three palettes adds two.
            for (int i = 1; i < c.palettes.Length; i++)
                unlockable.Add(c.palettes[i]);
        }
        Add<PF_UnlockManager>(Root(roots, "UnlockManager", false)).unlockablePalettes = unlockable.ToArray();
        Add<PF_EnvironmentManager>(Root(roots, "EnvironmentManager", false)).environmentPaths = Prefabs.EnvironmentPaths;

        GameObject manager = Root(roots, "GameplayManager", false);
        manager.AddComponent<PhotonView>();
        PF_GameplayManager gm = manager.AddComponent<PF_GameplayManager>();
        gm.modePrefabs = Prefabs.Modes;
        gm.playfield = field;
        gm.factory = Child(manager, "Factory").AddComponent<Factory>();
        Add<TimeScaleTween>(Child(manager, "TimeDilation"));
        // Two teams: index 0 is TeamLeft and index 1 is TeamRight. Each teamSlot equals its array
        // index, and each team gets two offsets, the origin and 0.3 across and forward.
        gm.teams = new PF_Team[2];
        for (int i = 0; i < 2; i++)
        {
            gm.teams[i] = Add<PF_Team>(Child(manager, i == 0 ? "TeamLeft" : "TeamRight"));
            gm.teams[i].teamSlot = i;
            gm.teams[i].offsets = new[] { Vector3.zero, new Vector3(0.3f, 0, 0.3f) };
        }
        // One shared effect prefab fills all five of these slots.
        gm.waveCrashEffect = gm.attackInterruptPrefab = gm.stunEffectPrefab = gm.parryEffect = gm.afterImageTrailPrefab = Prefabs.Effect;
        gm.explosionTriggerPrefab = Prefabs.ExplosionTrigger;
        gm.hypeReadyPrefab = Prefabs.HypeReady;
        gm.parryHighlight = Prefabs.ParryHighlight;
        gm.controlsPrefab = Prefabs.ControlsDisplay;
        // These are the same two colours as ui.playerColors in GameUI, but in a separate array, so
        // a change to one must be repeated in the other.
        gm.hypeEffectColors = new[] { new Color(1f, 0.3f, 0.3f), new Color(0.3f, 0.5f, 1f) };
        Fill(gm);

        // Activation comes only after every field above has been assigned.
        foreach (GameObject root in roots)
            root.SetActive(true);
    }

    static PF_Playfield Playfield(GameObject go)
    {
        PF_Playfield field = go.AddComponent<PF_Playfield>();
        field.grid = Child(go, "Grid").AddComponent<SquareGraph>();
        field.grid.nodePrefab = Prefabs.Cell;
        // The grid's node prefab is set before Fill runs on the grid, and the grid is filled
        // before the playfield itself.
        Fill(field.grid);
        field.goalMarkers = new[] { Child(go, "GoalLeft"), Child(go, "GoalRight") };
        field.boundaryWalls = new[] { Wall(go, "WallLeft"), Wall(go, "WallRight") };
        field.handicapShieldRoot = Child(go, "Shields");
        field.leftShieldPositions = new Transform[6];
        field.rightShieldPositions = new Transform[6];
        // Six shield slots per side, one unit apart. Left slot i sits at x = -i - 0.5, giving -0.5
        // to -5.5, and the right side mirrors this at 0.5 to 5.5.
        for (int i = 0; i < 6; i++)
        {
            field.leftShieldPositions[i] = Child(field.handicapShieldRoot, "Left" + (i + 1)).transform;
            field.leftShieldPositions[i].localPosition = new Vector3(-i - 0.5f, 0, 0);
            field.rightShieldPositions[i] = Child(field.handicapShieldRoot, "Right" + (i + 1)).transform;
            field.rightShieldPositions[i].localPosition = new Vector3(i + 0.5f, 0, 0);
        }
        field.shieldPrefab = Prefabs.Shield;
        field.leftSideBG = HypeLines(go, "LeftBackground");
        field.rightSideBG = HypeLines(go, "RightBackground");

        // In every banner array below, the left banner is at index 0 and the right at index 1, in
        // step with sides.
        string[] sides = { "Left", "Right" };
        field.warningTape = new GameObject[2];
        field.warningTapeScroll = new GameObject[2];
        field.suddenDeathTape = new GameObject[2];
        field.secondWindBanner = new GameObject[2];
        field.winnerTape = new GameObject[2];
        field.loserTape = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // A warning tape gets no text of its own. Its DANGER! and SUDDEN DEATH labels are both
            // children of the same tape object.
            field.warningTape[i] = Tape(go, "WarningTape" + sides[i], null);
            field.warningTapeScroll[i] = Label(field.warningTape[i], "Warning", "DANGER!").gameObject;
            field.suddenDeathTape[i] = Label(field.warningTape[i], "SuddenDeath", "SUDDEN DEATH").gameObject;
            field.secondWindBanner[i] = Tape(go, "SecondWind" + sides[i], "SECOND WIND!");
            Child(field.secondWindBanner[i], "Fill").AddComponent<Image>();
            field.winnerTape[i] = Tape(go, "WinnerTape" + sides[i], "WINNER!");
            field.loserTape[i] = Tape(go, "LoserTape" + sides[i], "LOSER");
        }
        Fill(field);
        return field;
    }

    /// <summary>A wall beyond one edge of the board: waves that reach it build barriers.</summary>
    static GameObject Wall(GameObject parent, string name)
    {
        GameObject wall = Child(parent, name);
        // The layer is looked up by the wall's own name, WallLeft or WallRight.
        wall.layer = LayerMask.NameToLayer(name);
        BoxCollider box = wall.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0, 10);
        // The trigger box is 1 wide, 4 high and 40 deep, centred at z = 10, so it spans z from -10
        // to 30 in the wall's local space.
        box.size = new Vector3(1, 4, 40);
        box.isTrigger = true;
        return wall;
    }

    static GameObject HypeLines(GameObject parent, string name)
    {
        GameObject bg = Child(parent, name);
        GameObject lines = Child(bg, "HypeLines");
        // Both backgrounds share the one material looked up by the fixed name HypeLines.
        lines.AddComponent<MeshRenderer>().sharedMaterial = Prefabs.Asset<Material>("HypeLines");
        lines.AddComponent<TextureScroll>();
        return bg;
    }

    /// <summary>A banner drawn on the board's edge: a mesh, a sprite and its words.</summary>
    static GameObject Tape(GameObject parent, string name, string text)
    {
        GameObject tape = Child(parent, name);
        // The mesh and the sprite both use the material asset named after the tape itself, so each
        // tape name needs a matching material.
        Child(tape, "Mesh").AddComponent<MeshRenderer>().sharedMaterial = Prefabs.Asset<Material>(name);
        SpriteRenderer sprite = Child(tape, "Sprite").AddComponent<SpriteRenderer>();
        sprite.sharedMaterial = Prefabs.Asset<Material>(name);
        // With null text no Text label is made; the warning tapes use this.
        if (text != null)
            Label(tape, "Text", text);
        return tape;
    }

    static void GameUI(GameObject go)
    {
        Prefabs.Anim(go, "UIShowWinQuote");
        PF_UI ui = go.AddComponent<PF_UI>();
        ui.playerColors = new[] { new Color(1f, 0.3f, 0.3f), new Color(0.3f, 0.5f, 1f) };
        ui.superFullColor = Color.yellow;
        ui.superActiveColor = Color.magenta;
        // HUDs are ordered left then right.
        ui.playerHuds = new[] { Hud(go, "HudLeft"), Hud(go, "HudRight") };

        GameObject level = UI(go, "Level");
        Prefabs.Anim(level, "TimerLevelUp");
        ui.levelObject = level;
        ui.levelTitle = Label(level, "Title", "LEVEL");
        ui.levelLabel = Label(level, "Value", "0");
        ui.levelFillSprite = UI(level, "Fill").AddComponent<Image>();

        ui.countdownTimerLabel = UI(go, "Countdown").AddComponent<Text>();
        ui.countDownAnimation = Prefabs.Anim(ui.countdownTimerLabel.gameObject, "Countdown");
        ui.endGameResultLabel = Label(go, "Result", "");
        ui.endGameLabelAnimation = Prefabs.Anim(ui.endGameResultLabel.gameObject, "Result");
        ui.hitSweep = (RectTransform)UI(go, "HitSweep").transform;
        Prefabs.Anim(ui.hitSweep.gameObject, "HitSweepLeft", "HitSweepRight");
        ui.suddenDeathMessage = Label(go, "SuddenDeath", "SUDDEN DEATH!").gameObject;
        ui.attractModeUI = Label(go, "DemoPlay", "DEMO PLAY - PRESS ANY KEY").gameObject;
        ui.endGameQuotes = new GameObject[2];
        // Two win quotes, WinQuote1 and WinQuote2, each with a Quote Text child.
        for (int i = 0; i < 2; i++)
        {
            ui.endGameQuotes[i] = UI(go, "WinQuote" + (i + 1));
            UI(ui.endGameQuotes[i], "Quote").AddComponent<Text>();
        }

        PF_EndGameMenu endGame = Add<PF_EndGameMenu>(UI(go, "EndGameMenu"));
        ui.playAgainLabel = UI(endGame.gameObject, "PlayAgain").AddComponent<Text>();
        ui.playAgainLabel.text = "NEXT ROUND";
        endGame.exitGameOption = Label(endGame.gameObject, "Exit", "EXIT").gameObject;
        // Option order: NEXT ROUND first, then EXIT.
        endGame.optionObjects = new[] { ui.playAgainLabel.gameObject, endGame.exitGameOption };
        MainMenuScene.Cursor(endGame);
        ui.endGameMenu = endGame;

        PF_PauseMenu pause = Add<PF_PauseMenu>(UI(go, "PauseMenu"));
        Label(pause.gameObject, "Title", "PAUSED");
        pause.optionObjects = new[] { Label(pause.gameObject, "Resume", "RESUME").gameObject, Label(pause.gameObject, "Exit", "EXIT").gameObject };
        MainMenuScene.Cursor(pause);
        ui.pauseMenu = pause;

        PF_XPUI xp = Add<PF_XPUI>(UI(go, "XP"));
        // The level text is moved under the level display root, keeping its local layout.
        xp.levelText.transform.SetParent(xp.levelDisplayRoot.transform, false);
        Add<PF_SkinUnlockedUI>(UI(go, "SkinUnlocked")).gameObject.AddComponent<Image>();

        PF_EndGameStatsUI stats = Add<PF_EndGameStatsUI>(UI(go, "EndGameStats"));
        // Three header stats, GameStat1 to GameStat3, then two player columns.
        stats.headerStats = new PF_StatElement[3];
        for (int i = 0; i < 3; i++)
            stats.headerStats[i] = Add<PF_StatElement>(UI(stats.gameObject, "GameStat" + (i + 1)));
        stats.playerStats = new PF_EndGamePlayerStatsUI[2];
        for (int i = 0; i < 2; i++)
        {
            PF_EndGamePlayerStatsUI player = Add<PF_EndGamePlayerStatsUI>(UI(stats.gameObject, "Player" + (i + 1)));
            player.statPrefab = Prefabs.StatElement;
            // The scroll view scrolls the parent that receives the stat elements.
            player.scroll.content = (RectTransform)player.statsParent;
            player.responseText.transform.SetParent(player.responsePanel.transform, false);
            Label(player.inputPanel, "Text", "ATTACK: REMATCH / CANCEL SWAP: QUIT");
            stats.playerStats[i] = player;
        }
        Fill(ui);
    }

    static PF_PlayerHUD Hud(GameObject parent, string name)
    {
        PF_PlayerHUD hud = Add<PF_PlayerHUD>(UI(parent, name));
        GameObject names = UI(hud.gameObject, "Names");
        names.AddComponent<Animator>();
        hud.playerNames = Add<PF_HUDNames>(names);
        hud.playerNames.names = new[] { UI(names, "Name1").AddComponent<Text>(), UI(names, "Name2").AddComponent<Text>() };
        // Five round markers per HUD; each marker's check shows the text WON.
        hud.roundMarkers = new PF_RoundMarker[5];
        for (int i = 0; i < hud.roundMarkers.Length; i++)
        {
            hud.roundMarkers[i] = Add<PF_RoundMarker>(UI(hud.gameObject, "Round" + (i + 1)));
            hud.roundMarkers[i].check.AddComponent<TMPro.TextMeshProUGUI>().text = "WON";
        }
        hud.popupGroup = Add<PF_PopupGroup>(UI(hud.gameObject, "Popups"));
        hud.popupGroup.popupPrefab = Prefabs.Popup;
        return hud;
    }
}
