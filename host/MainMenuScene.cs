/*
 * Builds the front-end scene in code. Build first creates the manager roots: game manager, sound
 * bank, input, the Rewired data store and the network manager. It then makes one canvas holding
 * every menu, wires the menus to one another, fills their option rows and places their cursors.
 * Rows and Column make labelled options, Button and Link turn rows into navigable SquareNode
 * grids, and Pages builds conveyor menus. GameSetup, StageSelect, ControlMapping, Panel, Mapper,
 * Profiles and Keyboard assemble the larger screens. Texts supplies the fixed strings and the
 * GameObject names derived from them. No root is activated until all wiring is done.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneFill;

/// <summary>
/// The scene "PF_MainMenu": the persistent managers, and on one canvas every menu of the front
/// end, all active at load as the saved scene has them (PF_MainMenu.Start hides the rest).
/// </summary>
public static class MainMenuScene
{
    /// <summary>GameManager with its music AudioSource first, its VideoPlayer and the characters.</summary>
    public static void GameManagerObject(List<GameObject> roots)
    {
        GameObject gm = Root(roots, "GameManager", false);
        gm.AddComponent<AudioSource>().loop = true;
        gm.AddComponent<UnityEngine.Video.VideoPlayer>();
        // The GameManager gets the whole character list, test and environment types included. Only
        // the select grid and the bio pages filter it.
        Add<GameManager>(gm).characters = Prefabs.Characters;
    }

    public static void Build()
    {
        List<GameObject> roots = new List<GameObject>();

        GameManagerObject(roots);

        SoundBank(Root(roots, "SoundBank", false));
        Add<PF_InputManager>(Root(roots, "InputManager", false));
        // The input manager's settings: joysticks are handed out by the game (PF_InputManager,
        // game setup), not on connection, so a pad plugged in at character select can join.
        Rewired.ReInput.userDataStore = Add<Rewired.Data.UserDataStore_Profile>(Root(roots, "Rewired Input Manager", false));
        Rewired.ReInput.configuration.autoAssignJoysticks = false;
        GameObject network = Root(roots, "NetworkManager", false);
        network.AddComponent<PhotonView>();
        Add<PF_NetworkManager>(network);

        // The main menu comes last, so the other menus' Start has run when its Start hides them.
        GameObject canvas = Root(roots, "Canvas", true);
        PF_PlayMenu play = Add<PF_PlayMenu>(UI(canvas, "PlayMenu"));
        PF_OptionsMenu options = Add<PF_OptionsMenu>(UI(canvas, "OptionsMenu"));
        PF_HowToPlayOptions howToOptions = Add<PF_HowToPlayOptions>(UI(canvas, "HowToPlayOptions"));
        PF_HowToPlayMenu rules = Pages(canvas, "HowToPlayRules", Texts.RulePages);
        PF_HowToPlayMenu wantMore = Pages(canvas, "WantMore", Texts.WantMorePages);
        // Rules, links and bios are the same conveyor menu type with different page sets. The bio
        // pages are computed from the character list when the scene is built.
        PF_HowToPlayMenu bios = Pages(canvas, "CharacterBios", Texts.BioPages());
        // Rules and bios return to the how-to-play options; the links menu gets no returnMenu
        // here.
        rules.returnMenu = bios.returnMenu = howToOptions;
        // The links page's buttons, reached by a pointer (the host's `click`).
        string[] links = { "PATREON", "FACEBOOK", "TWITTER", "DISCORD" };
        // Matched to links by index, so both arrays must keep the same order and length.
        UnityEngine.Events.UnityAction[] opens = { wantMore.GoToPatreon, wantMore.GoToFacebook, wantMore.GoToTwitter, wantMore.GoToDiscord };
        for (int i = 0; i < links.Length; i++)
            Label(wantMore.conveyor.objects[0], Texts.Name(links[i]), links[i]).gameObject.AddComponent<Button>().onClick.AddListener(opens[i]);
        PF_GameSetupUI setup = GameSetup(canvas);
        PF_GameModeOptionsUI rulesMenu = GameModeOptions(canvas);
        // The setup screen's options menu is the game mode options menu built just above.
        setup.optionsUI = rulesMenu;
        PF_StageSelectUI stages = StageSelect(canvas);
        ControlMapping(canvas);

        PF_MainMenu main = Add<PF_MainMenu>(UI(canvas, "MainMenu"));
        main.optionObjects = Column(main, "PLAY", "HOW TO PLAY", "OPTIONS", "WANT MORE?", "EXIT");
        // Column gave every row a SquareNode, so GetComponent finds one per option. The first
        // node, PLAY, starts selected.
        main.nodes = new SquareNode[main.optionObjects.Length];
        for (int i = 0; i < main.nodes.Length; i++)
            main.nodes[i] = main.optionObjects[i].GetComponent<SquareNode>();
        main.selectedNode = main.nodes[0];
        main.gameSetupUI = setup;
        main.howToMenu = rules;
        main.wantMoreMenu = wantMore;
        main.characterBioMenu = bios;
        main.stageSelectUI = stages;
        main.howToOptions = howToOptions;

        // Six rows matched one for one with the six ModeDescriptions; the label starts on the
        // first, VERSUS.
        play.optionObjects = Rows(play.gameObject, "VERSUS", "ENDLESS", "TARGETS", "PRACTICE", "ONLINE", "DOUBLES");
        play.modeDescriptions = Texts.ModeDescriptions;
        play.descriptionLabel.text = Texts.ModeDescriptions[0];
        play.numberOfPlayersLabel.text = "2 PLAYERS";
        GameObject icons = UI(play.gameObject, "PlayerIcons");
        icons.AddComponent<HorizontalLayoutGroup>();
        // Four player icons, laid out in one row by the HorizontalLayoutGroup.
        play.playerImages = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            play.playerImages[i] = UI(icons, "Player" + (i + 1));
            play.playerImages[i].AddComponent<Image>();
        }

        options.optionObjects = Rows(options.gameObject, "CONTROLS", "RESOLUTION", "FULLSCREEN", "SFX VOLUME", "MUSIC VOLUME");
        // Each value widget is moved under its row by the MenuOptions enum value, so the row order
        // above must match that enum.
        options.resolution.transform.SetParent(options.optionObjects[(int)PF_OptionsMenu.MenuOptions.RESOLUTION].transform, false);
        options.fullScreenStatus.transform.SetParent(options.optionObjects[(int)PF_OptionsMenu.MenuOptions.FULLSCREEN].transform, false);
        options.sfxSlider.transform.SetParent(options.optionObjects[(int)PF_OptionsMenu.MenuOptions.SFX].transform, false);
        options.musicSlider.transform.SetParent(options.optionObjects[(int)PF_OptionsMenu.MenuOptions.MUSIC].transform, false);
        // The slider's new value is ignored; the menu's own change handler reads the value itself.
        options.sfxSlider.onValueChanged.AddListener(v => options.SFXSliderChange());
        options.musicSlider.onValueChanged.AddListener(v => options.MusicSliderChange());

        howToOptions.optionObjects = Rows(howToOptions.gameObject, "TUTORIAL", "RULES", "CHARACTERS");
        howToOptions.modeDescriptions = Texts.HowToDescriptions;
        howToOptions.descriptionLabel.text = Texts.HowToDescriptions[0];
        // Cursor reads optionObjects, so each call must come after that menu's rows are assigned.
        Cursor(main);
        Cursor(play);
        Cursor(options);
        Cursor(howToOptions);

        // Activation comes only after every menu is wired.
        foreach (GameObject root in roots)
            root.SetActive(true);
    }

    /// <summary>The sound bank, as each scene has one: its clips, the arrays sized as they are indexed.</summary>
    public static void SoundBank(GameObject go)
    {
        PF_SoundBank sounds = Add<PF_SoundBank>(go);
        // Two footsteps, then five clips for each barrier array, named 1 to 5 while the indices
        // run 0 to 4.
        sounds.footsteps = new[] { Prefabs.Clip("footstep1", 0.2f), Prefabs.Clip("footstep2", 0.2f) };
        sounds.barrierBuildup = new AudioClip[5];
        sounds.barrierCountdown = new AudioClip[5];
        for (int i = 0; i < 5; i++)
        {
            sounds.barrierBuildup[i] = Prefabs.Clip("barrierBuildup" + (i + 1), 0.5f);
            sounds.barrierCountdown[i] = Prefabs.Clip("barrierCountdown" + (i + 1), 0.5f);
        }
        sounds.titleMusic = Prefabs.Clip("Title Theme", 120);
    }

    /// <summary>Gives a menu's cursor its mark and puts it on the first option, as the scene has it.</summary>
    public static void Cursor(MenuBase menu)
    {
        menu.cursor.AddComponent<TextMeshProUGUI>().text = ">";
        // A menu with no options keeps its cursor where it already is.
        if (menu.optionObjects.Length > 0)
            menu.cursor.transform.SetParent(menu.optionObjects[0].transform, false);
    }

    /// <summary>One labelled row per text, as option objects.</summary>
    static GameObject[] Rows(GameObject menu, params string[] texts)
    {
        GameObject[] rows = new GameObject[texts.Length];
        for (int i = 0; i < texts.Length; i++)
            rows[i] = Label(menu, Texts.Name(texts[i]), texts[i]).gameObject;
        return rows;
    }

    /// <summary>
    /// The main menu's buttons: each a grid node (its own content) with a Button and the
    /// PF_MainMenuButton that carries its option value, linked in a column.
    /// </summary>
    static GameObject[] Column(MenuBase menu, params string[] texts)
    {
        GameObject[] rows = Rows(menu.gameObject, texts);
        SquareNode[,] grid = new SquareNode[1, rows.Length];
        for (int i = 0; i < rows.Length; i++)
            grid[0, rows.Length - 1 - i] = Button(rows[i], menu, i);
        Link(grid);
        return rows;
    }

    static SquareNode Button(GameObject go, MenuBase menu, int value)
    {
        go.AddComponent<Button>();
        PF_MainMenuButton button = Add<PF_MainMenuButton>(go);
        // The button's value is its option index, and its target is the owning menu.
        button.buttonValue = value;
        button.target = menu;
        SquareNode node = Add<SquareNode>(go);
        // The node's content is its own object.
        node.content = go;
        return node;
    }

    /// <summary>A how-to-play style menu: a conveyor of pages, each page a title and its text.</summary>
    static PF_HowToPlayMenu Pages(GameObject canvas, string name, string[][] pages)
    {
        GameObject go = UI(canvas, name);
        PF_HowToPlayMenu menu = Add<PF_HowToPlayMenu>(go);
        // Pages are turned with the horizontal axis.
        menu.menuAxis = "Horizontal";
        menu.selector = Add<ActivationSelector>(go);
        menu.conveyor = Add<ObjectConveyor>(go);
        menu.conveyor.objects = new GameObject[pages.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            // Each page object is named after its title, so THE LINE gives TheLine.
            GameObject p = menu.conveyor.objects[i] = UI(go, Texts.Name(pages[i][0]));
            Label(p, "Title", pages[i][0]);
            Label(p, "Text", pages[i][1]);
        }
        return menu;
    }

    static PF_GameSetupUI GameSetup(GameObject canvas)
    {
        PF_GameSetupUI setup = Add<PF_GameSetupUI>(UI(canvas, "GameSetup"));
        GameObject go = setup.gameObject;
        setup.startGameLabel.text = "PRESS SUBMIT TO START!";
        setup.highScorePanel = Add<PF_HighscorePanel>(UI(go, "HighScore"));
        setup.highScorePanel.titleLabel.text = "HIGH SCORE";
        GameRules(go);
        // Holding back on the setup screen sends ReturnToMenu to the setup object itself.
        Hold(go, go, "ReturnToMenu");

        // The character grid: six columns, the random tile last.
        GameObject gridObject = UI(go, "Characters");
        Add<SquareGraph>(gridObject);
        List<PF_Character> roster = new List<PF_Character>();
        foreach (PF_Character c in Prefabs.Characters)
        {
            // This filter matches the one in Texts.BioPages, and both walk Prefabs.Characters in
            // order, so grid tiles and bio pages list the same characters in the same order.
            if (c.GetCharacterType() != PF_Character.CharacterType.TEST && c.GetCharacterType() != PF_Character.CharacterType.ENVIRONMENT)
                roster.Add(c);
        }
        // A null entry makes the last tile the random choice.
        roster.Add(null);
        // Six columns and enough rows to hold every tile, rounded up: eight tiles give (8 + 5) / 6
        // = 2 rows.
        SquareNode[,] grid = new SquareNode[6, (roster.Count + 5) / 6];
        // The tiles are the menu's options too: a pointer click picks one for the keyboard player.
        setup.optionObjects = new GameObject[roster.Count];
        for (int i = 0; i < roster.Count; i++)
        {
            GameObject tile = setup.optionObjects[i] = UI(gridObject, roster[i] == null ? "Random" : Texts.Name(roster[i].GetCharacterType().ToString()));
            // A copy of i for the closure, so each tile's listener passes its own index and not
            // the loop's final value.
            int option = i;
            tile.AddComponent<Button>().onClick.AddListener(() => setup.OptionSelected(option));
            PF_CharacterSelectButton button = Add<PF_CharacterSelectButton>(tile);
            button.character = roster[i];
            SquareNode node = Add<SquareNode>(tile);
            node.content = tile;
            // Tiles fill left to right from the top row down. With two rows, tile 7 goes to column
            // 7 % 6 = 1, row 2 - 1 - 7 / 6 = 0, the bottom row.
            grid[i % 6, grid.GetLength(1) - 1 - i / 6] = node;
        }
        Link(grid);

        setup.characterPanels = new PF_CharacterSelectPanel[4];
        setup.setupPlayers = new PF_GameSetupPlayer[4];
        setup.characterSelectCursors = new PF_CharacterSelectCursor[4];
        setup.selectedNodes = new SquareNode[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = UI(go, "Player" + (i + 1));
            seat.AddComponent<PhotonView>();
            PF_GameSetupPlayer player = Add<PF_GameSetupPlayer>(seat);
            // Player slot and character slot both start as the seat index.
            player.playerSlot = player.characterSlot = i;
            player.panel = setup.characterPanels[i] = Panel(seat, i);
            setup.setupPlayers[i] = player;
            // Cursors show once their seat joins.
            setup.characterSelectCursors[i] = Add<PF_CharacterSelectCursor>(Label(gridObject, "Cursor" + (i + 1), "P" + (i + 1)).gameObject);
            setup.characterSelectCursors[i].gameObject.SetActive(false);
            // Every seat's selected node starts at column 0 of the top row, the first character
            // tile.
            setup.selectedNodes[i] = grid[0, grid.GetLength(1) - 1];
        }

        PF_AIDifficultyUI ai = Add<PF_AIDifficultyUI>(UI(go, "AIDifficulty"));
        Label(ai.gameObject, "Title", "AI LEVEL");
        ai.aiLevelText.text = "NORMAL";
        // Both arrows are moved under the arrows object.
        ai.leftArrow.transform.SetParent(ai.arrows.transform, false);
        ai.rightArrow.transform.SetParent(ai.arrows.transform, false);
        setup.aiLevelUI = ai;
        return setup;
    }

    /// <summary>One player's panel on character select, with its profile list, name keyboard and control mapper.</summary>
    static PF_CharacterSelectPanel Panel(GameObject seat, int index)
    {
        PF_CharacterSelectPanel panel = Add<PF_CharacterSelectPanel>(UI(seat, "Panel"));
        GameObject go = panel.gameObject;
        panel.index = index;
        // Portrait and its animator are moved under the portrait group.
        panel.characterPortrait.transform.SetParent(panel.portraitGroup.transform, false);
        panel.portraitAnimator.transform.SetParent(panel.portraitGroup.transform, false);
        Label(panel.joinText, "Text", "PRESS ANY BUTTON TO JOIN");
        Label(panel.readyLabel, "Text", "READY!");
        Label(panel.randomDisplay, "Text", "?");
        panel.toggleInstructions = new GameObject[5];
        for (int i = 0; i < 5; i++)
            panel.toggleInstructions[i] = Label(go, "Instructions" + i, Texts.ToggleInstructions[i]).gameObject;

        // With a null owner, this mapper gets no exit target or messages, unlike the
        // control-mapping seats.
        panel.controlMapper = Mapper(go, index, null);
        // Profile choices are sent to the seat object by these method names; cancelling sends
        // ProfileSelectCancel.
        panel.profileSelector = Profiles(panel.namesGroup, index, seat, "OpenKeyboardForName", "NameSelected", "ProfileSelectCancel");
        panel.keyboard = Keyboard(go, index, seat, "SubmitName", "KeyboardCancel");
        return panel;
    }

    static void GameRules(GameObject parent)
    {
        PF_GameRulesUI rules = Add<PF_GameRulesUI>(UI(parent, "Rules"));
        // Each rule is a title label with a Value label nested in it. The field keeps the nested
        // label, which starts at 120, 2, 0 and 10 for the four rules.
        rules.timeLabel = Label(Label(rules.gameObject, "Time", "TIME").gameObject, "Value", "120");
        rules.pointsLabel = Label(Label(rules.gameObject, "Points", "POINTS TO WIN").gameObject, "Value", "2");
        rules.speedLabel = Label(Label(rules.gameObject, "Speed", "STARTING SPEED").gameObject, "Value", "0");
        rules.maxLabel = Label(Label(rules.gameObject, "MaxSpeed", "MAX SPEED").gameObject, "Value", "10");
    }

    static PF_GameModeOptionsUI GameModeOptions(GameObject canvas)
    {
        PF_GameModeOptionsUI menu = Add<PF_GameModeOptionsUI>(UI(canvas, "GameModeOptions"));
        menu.optionObjects = Rows(menu.gameObject, Texts.RuleRows);
        menu.optionDescriptions = Texts.RuleDescriptions;
        // Only rows whose index is below the RESET value get a value indicator; the RESET row gets
        // none.
        menu.optionValueDisplay = new PF_GameOptionsIndicator[(int)PF_GameModeOptionsUI.MenuOptions.RESET];
        for (int i = 0; i < menu.optionValueDisplay.Length; i++)
        {
            PF_GameOptionsIndicator value = Add<PF_GameOptionsIndicator>(UI(menu.optionObjects[i], "Value"));
            value.valueText = Label(value.gameObject, "Text", "");
            menu.optionValueDisplay[i] = value;
        }
        // The handicap labels are the TextMeshProUGUI components of the handicap rows themselves,
        // picked by the MenuOptions enum. Texts.RuleRows must therefore stay in that enum's order.
        menu.handicapLabels = new TextMeshProUGUI[]
        {
            menu.optionObjects[(int)PF_GameModeOptionsUI.MenuOptions.PLAYER_1_HANDICAP].GetComponent<TextMeshProUGUI>(),
            menu.optionObjects[(int)PF_GameModeOptionsUI.MenuOptions.PLAYER_2_HANDICAP].GetComponent<TextMeshProUGUI>()
        };
        return menu;
    }

    static PF_StageSelectUI StageSelect(GameObject canvas)
    {
        PF_StageSelectUI menu = Add<PF_StageSelectUI>(UI(canvas, "StageSelect"));
        GameObject go = menu.gameObject;
        menu.modeTitle.transform.SetParent(menu.modeObject.transform, false);
        Label(menu.modeObject, "Toggle", "SWAP PALETTE: CHANGE MODE");
        GameRules(go);

        // Three stages a row; the random tile (TODO) last.
        GameObject graph = UI(go, "Stages");
        Add<SquareGraph>(graph);
        PF_Environment.EnvironmentType[] types =
        {
            PF_Environment.EnvironmentType.TRAINING, PF_Environment.EnvironmentType.FOREST, PF_Environment.EnvironmentType.CITY,
            PF_Environment.EnvironmentType.PARK, PF_Environment.EnvironmentType.FOOD_FEST, PF_Environment.EnvironmentType.TODO
        };
        menu.nodes = new SquareNode[types.Length];
        // A 3 x 2 grid filled from the top row: stage 4 goes to column 4 % 3 = 1, row 1 - 4 / 3 =
        // 0. Six types fill it exactly.
        SquareNode[,] grid = new SquareNode[3, 2];
        for (int i = 0; i < types.Length; i++)
        {
            GameObject tile = UI(graph, types[i] == PF_Environment.EnvironmentType.TODO ? "Random" : Texts.Name(types[i].ToString()));
            SquareNode node = Button(tile, menu, i);
            // The node's button value is the index, and the stage button carries the environment
            // type.
            Add<PF_StageSelectButton>(tile).type = types[i];
            menu.nodes[i] = grid[i % 3, 1 - i / 3] = node;
        }
        Link(grid);
        menu.stageSelectCursor = Add<PF_CharacterSelectCursor>(Label(graph, "Cursor", ">").gameObject);
        return menu;
    }

    /// <summary>Options / Controls: four seats, each joining, picking a profile and remapping.</summary>
    static void ControlMapping(GameObject canvas)
    {
        PF_ControlMappingMenu menu = Add<PF_ControlMappingMenu>(UI(canvas, "ControlMapping"));
        // Back already steps a seat back, so leaving the screen is a held Options.
        menu.backButton = Hold(menu.gameObject, menu.gameObject, "ReturnToMenu");
        // Overrides the hold button's action, so Options is held instead of Back.
        menu.backButton.actionName = "Options";
        Label(menu.backButton.gameObject, "Text", "HOLD OPTIONS TO LEAVE");
        menu.mappers = new PF_ControlMappingPlayer[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = UI(menu.gameObject, "Player" + (i + 1));
            PF_ControlMappingPlayer mapper = Add<PF_ControlMappingPlayer>(seat);
            mapper.playerSlot = i;
            mapper.parentMenu = menu;
            // Four panels indexed by DisplayState; the array size assumes four states.
            mapper.displayPanels = new GameObject[4];
            mapper.displayPanels[(int)PF_ControlMappingPlayer.DisplayState.PRESS_ANY_KEY] = Label(seat, "PressAnyKey", "PRESS ANY BUTTON").gameObject;
            mapper.displayPanels[(int)PF_ControlMappingPlayer.DisplayState.SELECT_PROFILE] = UI(seat, "Profiles");
            mapper.displayPanels[(int)PF_ControlMappingPlayer.DisplayState.MAP_INPUT] = UI(seat, "Mapping");
            mapper.displayPanels[(int)PF_ControlMappingPlayer.DisplayState.KEYBOARD] = UI(seat, "Keyboard");
            PF_ProfileSelectionUI profiles = Profiles(mapper.displayPanels[(int)PF_ControlMappingPlayer.DisplayState.SELECT_PROFILE], i, seat, "OpenKeyboardForName", "NameSelected", "BackPressed");
            // On a seat's profile list, holding SwapPalette sends DeleteName to the seat.
            Hold(profiles.gameObject, seat, "DeleteName").actionName = "SwapPalette";
            // Passing the seat as owner makes this mapper send MappingComplete to it.
            Mapper(mapper.displayPanels[(int)PF_ControlMappingPlayer.DisplayState.MAP_INPUT], i, seat);
            Keyboard(mapper.displayPanels[(int)PF_ControlMappingPlayer.DisplayState.KEYBOARD], i, seat, "SubmitName", "CancelName");
            menu.mappers[i] = mapper;
        }
    }

    /// <summary>A hold-to-act button: holding its action (Back) sends message to target.</summary>
    static HoldButton Hold(GameObject parent, GameObject target, string message)
    {
        // The object is named after the message, so ReturnToMenu gives HoldReturnToMenu.
        HoldButton button = Add<HoldButton>(UI(parent, "Hold" + message));
        button.target = target;
        button.message = message;
        return button;
    }

    /// <summary>A control mapper: the four actions, reset and confirm.</summary>
    static PF_ControlMappingUI Mapper(GameObject parent, int slot, GameObject owner)
    {
        PF_ControlMappingUI mapper = Add<PF_ControlMappingUI>(UI(parent, "ControlMapper"));
        mapper.playerSlot = slot;
        mapper.optionObjects = Rows(mapper.gameObject, "ATTACK", "SWAP BLOCKS", "HYPE MODE", "CANCEL SWAP", "RESET TO DEFAULT", "CONFIRM");
        mapper.buttonLabels = new TextMeshProUGUI[(int)PF_ControlMappingUI.InputState.MAX];
        for (int i = 0; i < mapper.buttonLabels.Length; i++)
            mapper.buttonLabels[i] = Label(mapper.optionObjects[i], "Button", "");
        if (owner != null)
        {
            mapper.exitTarget = owner;
            // Leaving and confirming both send the same message.
            mapper.exitMessage = mapper.confirmMessage = "MappingComplete";
        }
        return mapper;
    }

    /// <summary>A profile list; its choices are sent by name to target.</summary>
    static PF_ProfileSelectionUI Profiles(GameObject parent, int slot, GameObject target, string newName, string selected, string exit)
    {
        PF_ProfileSelectionUI profiles = Add<PF_ProfileSelectionUI>(UI(parent, "ProfileSelection"));
        profiles.playerSlot = slot;
        profiles.target = target;
        profiles.newNameMessage = newName;
        profiles.nameSelectedMessage = selected;
        profiles.exitMessage = exit;
        profiles.baseColor = Color.white;
        profiles.newNameOption = Label(profiles.gameObject, "NewName", "NEW NAME").gameObject;
        // Moving the name list to last puts it after the NEW NAME option among its siblings.
        profiles.nameParent.transform.SetAsLastSibling();
        profiles.namePrefab = Prefabs.ProfileName;
        profiles.cursor.AddComponent<TextMeshProUGUI>().text = ">";
        return profiles;
    }

    /// <summary>
    /// The multi-tap name keyboard: eight letter keys, then shift, space, delete and done, in a
    /// grid of three columns.
    /// </summary>
    static PF_OnScreenKeyboard Keyboard(GameObject parent, int slot, GameObject target, string complete, string cancel)
    {
        PF_OnScreenKeyboard keyboard = Add<PF_OnScreenKeyboard>(UI(parent, "Keyboard"));
        keyboard.playerSlot = slot;
        keyboard.target = target;
        keyboard.completeMessage = complete;
        keyboard.cancelMessage = cancel;
        // Eight letter groups; keys on a multi-tap keyboard step through a group's letters.
        string[] groups = { "abc", "def", "ghi", "jkl", "mno", "pqrs", "tuv", "wxyz" };
        keyboard.letterGroups = new LetterGroup[groups.Length];
        string[] others = { "shift", "space", "del", "done" };
        OnscreenKey.KeyType[] otherTypes = { OnscreenKey.KeyType.CAPITALIZE, OnscreenKey.KeyType.SPACE, OnscreenKey.KeyType.BACKSPACE, OnscreenKey.KeyType.CONFIRM };
        int count = groups.Length + others.Length;
        keyboard.optionObjects = new GameObject[count];
        keyboard.letterKeys = new OnscreenKey[groups.Length];
        // Twelve keys in a 3 x 4 grid filled from the top row. Shift is the ninth key, at i = 8,
        // so it goes to column 2, row 4 - 1 - 8 / 3 = 1.
        SquareNode[,] grid = new SquareNode[3, count / 3];
        for (int i = 0; i < count; i++)
        {
            bool letter = i < groups.Length;
            GameObject go = UI(keyboard.gameObject, "Key" + (i + 1));
            OnscreenKey key = Add<OnscreenKey>(go);
            key.text = go.AddComponent<TextMeshProUGUI>();
            if (letter)
            {
                keyboard.letterGroups[i] = new LetterGroup { letters = groups[i].ToCharArray() };
                keyboard.letterKeys[i] = key;
            }
            else
            {
                // Non-letter keys get their type and label from the parallel arrays, offset by the
                // number of letter groups.
                key.keyType = otherTypes[i - groups.Length];
                key.text.text = others[i - groups.Length];
            }
            grid[i % 3, grid.GetLength(1) - 1 - i / 3] = Add<SquareNode>(go);
            grid[i % 3, grid.GetLength(1) - 1 - i / 3].content = go;
            keyboard.optionObjects[i] = go;
        }
        // The first key after the letter groups is shift.
        keyboard.shiftKey = keyboard.optionObjects[groups.Length].GetComponent<OnscreenKey>();
        Link(grid);
        return keyboard;
    }
}

/// <summary>The texts the saved menus show that no code writes.</summary>
public static class Texts
{
    /// <summary>A GameObject name for a text: "HOW TO PLAY" gives "HowToPlay", "FOOD_FEST" "FoodFest".</summary>
    public static string Name(string text)
    {
        string name = "";
        // Splitting on space, underscore, ? and ! can leave empty pieces, which are skipped: WANT
        // MORE? gives WANT, MORE and an empty piece, so the result is WantMore.
        foreach (string word in text.Split(' ', '_', '?', '!'))
        {
            if (word.Length > 0)
                name += word.Substring(0, 1).ToUpperInvariant() + word.Substring(1).ToLowerInvariant();
        }
        return name;
    }

    /// <summary>
    /// Six entries, in the order of the play menu's rows.
    /// </summary>
    public static readonly string[] ModeDescriptions =
    {
        "Battle a friend: push the line all the way to win.",
        "Hold out against an endless assault for as long as you can.",
        "Crash your waves into targets for points before time runs out.",
        "Practise against the computer at the level you choose.",
        "Battle another player online.",
        "Two against two: one attacks while the other swaps, then trade places."
    };

    /// <summary>
    /// Three entries, in the order TUTORIAL, RULES, CHARACTERS.
    /// </summary>
    public static readonly string[] HowToDescriptions =
    {
        "Learn to play, one step at a time.",
        "The rules of the game.",
        "Meet the fighters."
    };

    public static readonly string[][] RulePages =
    {
        new[] { "THE LINE", "Each side owns the blocks on its side of the line. Push the line to win the round." },
        new[] { "ATTACK", "Attack a group of matching blocks to send it across the board as a wave." },
        new[] { "SWAP", "Swap two blocks to build bigger groups." },
        new[] { "CRASH", "Waves moving against each other crash." },
        new[] { "BARRIERS", "Waves that reach the far wall build barriers." },
        new[] { "HYPE", "Fill the hype meter." }
    };

    public static readonly string[][] WantMorePages =
    {
        new[] { "WANT MORE?", "Follow the studio." }
    };

    /// <summary>
    /// Five entries, one per instruction label on each character select panel.
    /// </summary>
    public static readonly string[] ToggleInstructions =
    {
        "SUBMIT: SELECT / SWAP PALETTE: CHANGE COLOURS",
        "SUBMIT: START / SWAP PALETTE: PROFILE / BACK: CHANGE",
        "SUBMIT: START GAME",
        "BACK: CHARACTER SELECT",
        "BACK: CHANGE CHARACTER"
    };

    /// <summary>
    /// Eleven rows, matched by index with the eleven RuleDescriptions.
    /// </summary>
    public static readonly string[] RuleRows =
    {
        "POINTS TO WIN", "TIME LIMIT", "STARTING SPEED", "MAX SPEED", "PLAYER 1 HANDICAP", "PLAYER 2 HANDICAP",
        "HITS TO WIN", "BOARD WIDTH", "BOARD HEIGHT", "INVERTED", "RESET"
    };

    public static readonly string[] RuleDescriptions =
    {
        "Rounds a player must win to take the match.",
        "Length of a round.",
        "Speed level the match starts at.",
        "Highest speed level the match can reach.",
        "Shields that protect player 1's side of the line.",
        "Shields that protect player 2's side of the line.",
        "Hits it takes to push the line all the way.",
        "Columns on the board.",
        "Rows on the board.",
        "Push the line the other way.",
        "Put every rule back to its default."
    };

    public static string[][] BioPages()
    {
        // One page per selectable character: the display name as title, then the trait and the
        // special, each with its description.
        List<string[]> pages = new List<string[]>();
        foreach (PF_Character c in Prefabs.Characters)
        {
            if (c.GetCharacterType() != PF_Character.CharacterType.TEST && c.GetCharacterType() != PF_Character.CharacterType.ENVIRONMENT)
                pages.Add(new[] { c.GetDisplayName(), c.GetTraitName() + ": " + c.GetTraitDescription() + " " + c.GetSpecialName() + ": " + c.GetSpecialDescription() });
        }
        return pages.ToArray();
    }
}
