/*
 * Drives one player's panel on the character select screen. It shows the chosen character's name,
 * trait, special, cost and portrait, or placeholder text for random, coming-soon and demo-locked
 * slots. It also swaps the portrait for the views that share its space, such as the profile name
 * list, the on-screen keyboard and the control mapper; each of these hides portraitGroup when
 * opened and shows it again when closed. Until SetCompact has run, ShowInfo and ToggleInfo do
 * nothing; after it, they swap between the info group and the portrait.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PF_CharacterSelectPanel : MonoBehaviour {

    public TMPro.TextMeshProUGUI characterNameLabel;
    public TMPro.TextMeshProUGUI characterTraitLabel;
    public TMPro.TextMeshProUGUI characterSpecialLabel;
    public TMPro.TextMeshProUGUI costLabel;
    public TMPro.TextMeshProUGUI handicapLabel;
    public Image characterPortrait;
    public Animator portraitAnimator;
    public GameObject randomDisplay;
    public GameObject namesGroup;
    public GameObject joinText;
    public GameObject readyLabel;
    /// <summary>
    /// Panel position; panel 1 mirrors the portrait's x offset in SetCharacter.
    /// </summary>
    public int index;
    public PF_ControlMappingUI controlMapper;
    public GameObject[] toggleInstructions;

    private ControllerInputDisplay[] controlDisplays;

    // These should all be grouped together so I can close and open them in abundance when looking at these profile things.
    public GameObject[] infoTogglesInstructions;
    public GameObject portraitGroup;
    public GameObject infoGroup;
    private RectTransform infoRect; //This just avoids excess calls to GetComponentInChildren

    [Header("Profile Selection")]
    public PF_ProfileSelectionUI profileSelector;
    public PF_OnScreenKeyboard keyboard;

    // Character edit mode stuff!
    public RectTransform compactPosition;

    // Private stuff
    bool isCompact;

    void Awake()
    {
        controlDisplays = GetComponentsInChildren<ControllerInputDisplay>();
        // An index of -1 matches no entry, so every toggle instruction starts hidden.
        SetToggleInstructions(-1);
        // GetComponentInChildren checks infoGroup itself before its children, so this is
        // infoGroup's own RectTransform whenever it has one.
        infoRect = infoGroup.GetComponentInChildren<RectTransform>();

    }

    public void Start()
    {
        controlMapper.gameObject.SetActive(false);

        // The profile selector and keyboard may be unassigned on a panel; the null checks let such
        // panels start without errors.
        if (profileSelector != null)
            profileSelector.gameObject.SetActive(false);

        if (keyboard != null)
            keyboard.gameObject.SetActive(false);

        // Close profile and change names thingy
        namesGroup.SetActive(false);
        ActivateInfoToggles(false);
    }

    public void SetCharacter(PF_CharacterSelectButton currentButton)
    {
        PF_Character character = currentButton.character;
        characterNameLabel.text = character.GetDisplayName();
        // The trait and the special each get their name on a first line at size 42, with the
        // description beneath, using TextMeshPro rich-text tags.
        characterTraitLabel.text = "<size=42>" + character.GetTraitName() + "</size>\n" + character.GetTraitDescription();
        characterSpecialLabel.text = "<size=42>" + character.GetSpecialName() + "</size>\n" + character.GetSpecialDescription();

        PF_Special special = character.GetComponent<PF_Special>();
        // The cost line joins a localized prefix, the special's cost and an inline sprite tag for
        // the special's block color.
        costLabel.text = I2.Loc.LocalizationManager.GetTranslation("GENERAL_COST") + ": " + special.cost + " " + ConvertColorToSprite(special.color);

        characterPortrait.gameObject.SetActive(true);
        randomDisplay.SetActive(false);

        //Change to use button sprite
        characterPortrait.sprite = currentButton.characterSprite;

        portraitAnimator.runtimeAnimatorController = currentButton.characterAnimator;
        // The portrait always uses the material of the character's first palette.
        characterPortrait.material = currentButton.character.palettes[0].material;
        Vector2 offset = currentButton.offset;
        // Panel 1 flips the x offset, so an offset of (30, 10) becomes (-30, 10).
        if (index == 1)
        {
            offset.x = offset.x * -1;
        }
        characterPortrait.rectTransform.anchoredPosition = offset;
    }

    string ConvertColorToSprite(PF_Block.BlockColor color)
    {
        // Builds the sprite tag from the lower-cased enum name plus "block", so a value named Red
        // looks up "redblock" in the "Icons" sprite asset.
        return "<sprite=\"Icons\" name=\"" + color.ToString().ToLower() + "block\">";
    }

    public void SetHandicap(int handicap)
    {

        // A handicap of zero or below hides the label rather than showing a zero value.
        if (handicap < 1)
        {
            handicapLabel.gameObject.SetActive(false);
        }
        else
        {
            handicapLabel.gameObject.SetActive(true);
            handicapLabel.text = I2.Loc.LocalizationManager.GetTranslation("HANDICAP") + ": " + handicap;
        }
    }

    public void SetRandom()
    {
        characterNameLabel.text = I2.Loc.LocalizationManager.GetTranslation("RANDOM");
        characterTraitLabel.text = I2.Loc.LocalizationManager.GetTranslation("WHO_KNOW");
        characterSpecialLabel.text = I2.Loc.LocalizationManager.GetTranslation("MYSTERY");
        costLabel.text = "";
        characterPortrait.gameObject.SetActive(false);
        randomDisplay.SetActive(true);
    }

    public void SetComingSoon()
    {
        characterNameLabel.text = "???";
        characterTraitLabel.text = "Coming Soon!";
        characterSpecialLabel.text = "Coming Soon!";
        costLabel.text = "";
        characterPortrait.gameObject.SetActive(false);
        randomDisplay.SetActive(true);
    }

    public void SetDemo()
    {
        // Unlike SetRandom and SetComingSoon, the random display is hidden here, so the portrait
        // area stays empty.
        characterNameLabel.text = "???";
        characterTraitLabel.text = "This character isn't available in this demo!";
        characterSpecialLabel.text = "Support us at <color=yellow>studio.example/\nfull-game</color> to get it!";
        costLabel.text = "";
        characterPortrait.gameObject.SetActive(false);
        randomDisplay.SetActive(false);
    }

    /// <summary>
    /// Returns the panel to its empty state, also hiding the ready label, info toggles and control
    /// mapper; joinText and the bottom toggle instructions are left as they are.
    /// </summary>
    public void Reset()
    {
        // Clear current character display
        characterNameLabel.text = "";
        characterTraitLabel.text = "";
        characterSpecialLabel.text = "";
        costLabel.text = "";
        characterPortrait.gameObject.SetActive(false);
        readyLabel.SetActive(false);
        randomDisplay.SetActive(false);
        ActivateInfoToggles(false);
        controlMapper.gameObject.SetActive(false);
    }

    public void Ready(bool r)
    {
        // ShowInfo returns early unless the panel is compact; when compact, this brings the
        // portrait back before the ready label appears.
        ShowInfo(false);
        readyLabel.SetActive(r);
        if (r)
        {
            iTween.PunchScale(readyLabel, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.5f));
        }
    }

    public void PlayerJoined(bool b)
    {
        joinText.SetActive(!b);
        // Info toggles appear on join only in compact mode; leaving (b false) restores the join
        // text but leaves the toggles as they are.
        if (isCompact) 
            ActivateInfoToggles(true);
    }
    public void SetAnimationTrigger(string trigger)
    {
        portraitAnimator.SetTrigger(trigger);
    }

    public void StartControlMapping()
    {
        // The panel deactivates itself before the mapper opens and is not reactivated by this
        // method.
        gameObject.SetActive(false);
        controlMapper.Show();
    }

    /// <summary>
    /// Changes instructions at the bottom of the character select screen. See list to see what each one means
    /// Index 0: Character Select to Name Select
    /// Index 1: Character Select Ready Up
    /// Index 2: Character Select Start Game
    /// Index 3: Name Select to Character Select
    /// Index 4: Ready To Change Character
    /// </summary>
    /// <param name="index"></param>
    public void SetToggleInstructions(int index)
    {
        // Only the entry whose position equals index is shown; any out-of-range index hides them
        // all.
        for (int i = 0; i < toggleInstructions.Length; i++)
        {
            toggleInstructions[i].SetActive(i == index);
        }
    }

    public void SetupInputDisplays(Rewired.ControllerType c, string controllerName = "")
    {
        for (int i = 0; i < controlDisplays.Length; i++)
        {
            controlDisplays[i].SetCurrentController(c, controllerName);
        }
    }

    public void SetCompact()
    {
        // SetParent keeps the world position by default, so the sizeDelta reset is what fits
        // infoRect to its anchors inside compactPosition.
        infoGroup.transform.SetParent(compactPosition);
        infoRect.sizeDelta = Vector2.zero;
        // Portrait and info never show together here; if the portrait is up, the info group starts
        // hidden.
        if (portraitGroup.activeSelf)
        {
            infoGroup.SetActive(false);
        }
        ActivateInfoToggles(true);
        // Set last, because ToggleInfo and ShowInfo do nothing until this is true.
        isCompact = true;
    }

    public void ToggleInfo()
    {
        if (isCompact)
        {
            ShowInfo(!infoGroup.activeSelf);
        }
    }

    public void ShowInfo(bool s)
    {
        if (!isCompact)
        {
            return;
        }
        // Portrait and info are always set to opposite states.
        portraitGroup.SetActive(!s);
        infoGroup.SetActive(s);
        if (s)
        {
            // Scrolling in the div list view doesn't affect offsetmax, which means the panel ends up cutting off at the top under certain circumstances
            // So we just set bounds in both directions
            infoRect.offsetMax = Vector2.zero;
            infoRect.offsetMin = Vector2.zero;
        }
    }

    private void ActivateInfoToggles(bool b)
    {
        // Yeh whatever let's just toggle it, we don't need to do to much else other than that
        foreach (var go in infoTogglesInstructions)
        {
            go.SetActive(b);
        }
    }

    public void OpenProfileNameSelection()
    {
        // Open namesGroup
        namesGroup.SetActive(true);
        // ToArray gives the selector copies of PF_GameSetupUI's shared name and taken lists.
        profileSelector.Show(PF_GameSetupUI.ProfileNames.ToArray(), PF_GameSetupUI.NameTaken.ToArray());
        portraitGroup.SetActive(false);
    }

    public void CloseProfileNameSelection()
    {
        // Close namesGroup
        namesGroup.SetActive(false);
        profileSelector.gameObject.SetActive(false);
        portraitGroup.SetActive(true);
    }

    public void NameSelectConfirm(int index)
    {
        // Both overlays are closed, which brings the portrait back, before the chosen index is
        // passed to the selector.
        CloseProfileNameSelection();
        CloseKeyboard();
        profileSelector.NameSelectConfirm(index);
    }

    public void NameSelectDeny(int index)
    {
        profileSelector.NameSelectDeny(index);
    }

    public void OpenKeyboardForProfile()
    {
        keyboard.Show("What's Your Name", 12);
        portraitGroup.SetActive(false);
    }

    public void CloseKeyboard()
    {
        keyboard.gameObject.SetActive(false);
        portraitGroup.SetActive(true);
    }
}
