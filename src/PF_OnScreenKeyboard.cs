/*
 * Lets a single Rewired player type text on a phone-style on-screen keyboard. The stick walks a
 * grid of SquareNode keys. Submit on a letter key appends its first character, a repeated press
 * cycles that character in place, and moving to another key commits it by advancing inputIndex.
 * Shift, space, backspace and confirm keys change case, edit the text, or send the finished string
 * to a target GameObject through SendMessage, while Back sends an optional cancel message and
 * closes. Show resets the typing state before each use.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Characters that one key cycles through, in press order; element i of letterGroups goes to option
/// object i.
/// </summary>
[System.Serializable]
public class LetterGroup
{
    [SerializeField]
    public char[] letters;
}

public class PF_OnScreenKeyboard : MenuBase
{

    public TextMeshProUGUI displayText;

    /// <summary>
    /// Maximum text length, replaced by each Show call and shown as length/limit in
    /// characterLimitText.
    /// </summary>
    private int characterLimit = 32;
    public TextMeshProUGUI characterLimitText;
    public TextMeshProUGUI statusText;

    public OnscreenKey[] letterKeys;
    public OnscreenKey shiftKey;

    public LetterGroup[] letterGroups;

    public int playerSlot;

    private SquareNode.Adjacency inputDirection;
    private SquareNode selectedNode;

    public GameObject target;
    public string completeMessage;
    public string cancelMessage;

    private OnscreenKey currentKey;
    /// <summary>
    /// Which of the current key's characters is showing in the slot being cycled.
    /// </summary>
    private int characterIndex;
    /// <summary>
    /// Position in displayText of the character being typed or cycled. It moves forward when a
    /// space is added or when the cursor leaves a key after a letter press, and back on backspace.
    /// </summary>
    private int inputIndex;
    /// <summary>
    /// True from a letter press until the cursor moves, so another press on the same key replaces
    /// the character instead of appending.
    /// </summary>
    private bool letterSelected;

    public enum CapsMode
    {
        LOWER,
        SHIFT,
        CAPS_LOCK
    }

    private CapsMode capsMode;

    private void Awake()
    {
        // Only the player at playerSlot drives this keyboard, which is why ReceiveInput reads
        // players[0].
        players = new System.Collections.Generic.List<Rewired.Player>();
        players.Add(Rewired.ReInput.players.GetPlayer(playerSlot));
    }

    private void Start()
    {
        base.Start();

        displayText.text = "";
        Setup(letterGroups);

        // The cursor starts on the first letter key.
        selectedNode = letterKeys[0].GetComponent<SquareNode>();
        UpdateCursor(selectedNode);

        UpdateCharacterLimitText();
    }

    /// <summary>
    /// The target and the complete message are set before the shared Show; cancelMessage keeps
    /// whatever value it already had.
    /// </summary>
    public void Show(GameObject t, string message, string status = "", int limit = 32)
    {
        target = t;
        completeMessage = message;

        Show(status, limit);
    }

    public void Show(string status, int limit = 32)
    {
        characterLimit = limit;

        UpdateCharacterLimitText();

        // Typing state is reset along with the text, so a new entry does not continue cycling the
        // previous one.
        characterIndex = 0;
        inputIndex = 0;
        letterSelected = false;

        displayText.text = "";

        if(statusText != null)
        {
            statusText.text = status;
        }

        gameObject.SetActive(true);
    }

    public override void ReceiveInput()
    {
        float horizontal = 0;
        float vertical = 0;
        if (players[0].GetAxis("Horizontal") != 0)
        {
            horizontal = players[0].GetAxis("Horizontal");
        }

        if (players[0].GetAxis("Vertical") != 0)
        {
            vertical = players[0].GetAxis("Vertical");
        }

        if (players[0].GetButtonDown("Submit"))
        {
            OptionSelected();
        }

        if (players[0].GetButtonDown("Back"))
        {
            CancelPressed();
        }

        // Values within 0.2 on both axes count as centered; otherwise the larger axis picks the
        // direction.
        if (Mathf.Abs(horizontal) <= .2f && Mathf.Abs(vertical) <= .2f)
        {
            inputDirection = SquareNode.Adjacency.NONE;
        }
        else if (Mathf.Abs(horizontal) > Mathf.Abs(vertical))
        {
            if (horizontal < -.2f)
            {
                inputDirection = SquareNode.Adjacency.WEST;
            }
            else if (horizontal > .2f)
            {
                inputDirection = SquareNode.Adjacency.EAST;
            }
        }
        else
        {
            if (vertical < -.2f)
            {
                inputDirection = SquareNode.Adjacency.SOUTH;
            }
            else if (vertical > .2f)
            {
                inputDirection = SquareNode.Adjacency.NORTH;
            }
        }

        // A release sets changeTimer to 0, so a push moves at once. Holding the stick then moves
        // once per changeDelay.
        if (inputDirection != SquareNode.Adjacency.NONE)
        {
            changeTimer -= Time.deltaTime;

            if (changeTimer <= 0)
            {
                changeTimer = changeDelay;
                MoveCursor(inputDirection);
            }
        }

        if (inputDirection == SquareNode.Adjacency.NONE)
        {
            changeTimer = 0;
        }
    }

    public override void OptionSelected()
    {
        if (selectedNode != null)
        {
            OptionSelected(selectedNode.GetComponent<OnscreenKey>());
        }
    }

    public override void OptionSelected(int option)
    {

    }

    private void OptionSelected(OnscreenKey key)
    {
        switch (key.keyType)
        {
            default:
                break;

            case OnscreenKey.KeyType.LETTER:

                if (displayText.text.Length < characterLimit)
                {
                    // For a key holding a, b and c, the first Submit appends a. The second and
                    // third presses put b and then c in the same position, and a fourth wraps back
                    // to a.
                    if (!letterSelected)
                    {
                        characterIndex = 0;

                        if (capsMode == CapsMode.LOWER)
                        {
                            displayText.text += key.Characters[characterIndex].ToString();
                        }
                        else
                        {
                            // SHIFT and CAPS_LOCK both insert uppercase.
                            displayText.text += key.Characters[characterIndex].ToString().ToUpper();
                        }

                        letterSelected = true;
                    }
                    else
                    {
                        characterIndex++;

                        if (characterIndex >= key.Characters.Length)
                        {
                            characterIndex = 0;
                        }

                        // Rewrites only the character at inputIndex, so the length stays the same.
                        char[] characters = displayText.text.ToCharArray();

                        if (capsMode == CapsMode.LOWER)
                        {
                            characters[inputIndex] = key.Characters[characterIndex];
                        }
                        else
                        {
                            characters[inputIndex] = char.ToUpper(key.Characters[characterIndex]);
                        }

                        displayText.text = new string(characters);
                    }

                    UpdateCharacterLimitText();
                }
                break;

            // Cycles LOWER, SHIFT, CAPS_LOCK and back to LOWER.
            case OnscreenKey.KeyType.CAPITALIZE:

                if (capsMode == CapsMode.LOWER)
                {
                    SetCapsMode(CapsMode.SHIFT);
                }
                else if (capsMode == CapsMode.SHIFT)
                {
                    SetCapsMode(CapsMode.CAPS_LOCK);
                }
                else
                {
                    SetCapsMode(CapsMode.LOWER);
                }

                break;

            case OnscreenKey.KeyType.SPACE:
                // Like a letter, a space needs room under the limit.
                if (displayText.text.Length < characterLimit)
                {
                    displayText.text += ' ';
                    inputIndex++;

                    UpdateCharacterLimitText();
                }
                break;

            case OnscreenKey.KeyType.BACKSPACE:

                // Empty text is ignored; otherwise the last character is removed and inputIndex
                // moves back one.
                if (!string.IsNullOrEmpty(displayText.text))
                {
                    System.Collections.Generic.List<char> characters = new System.Collections.Generic.List<char>(displayText.text.ToCharArray());

                    characters.RemoveAt(characters.Count - 1);

                    displayText.text = new string(characters.ToArray());

                    inputIndex--;

                    UpdateCharacterLimitText();
                }
                break;

            case OnscreenKey.KeyType.CONFIRM:
                DonePressed();
                break;
        }
    }

    private void UpdateCharacterLimitText()
    {
        characterLimitText.text = "" + displayText.text.Length + "/" + characterLimit;
    }

    public override void ChangeSelected(int s)
    {
        
    }

    /// <summary>
    /// Nothing is sent for empty text. SendMessage calls the method named completeMessage on the
    /// target's components with the text as argument, and the keyboard stays open.
    /// </summary>
    private void DonePressed()
    {
        if (string.IsNullOrEmpty(displayText.text))
        {
            return;
        }

        if (target != null)
        {
            target.SendMessage(completeMessage, displayText.text);
        }
    }

    /// <summary>
    /// The cancel message is sent only when both a target and a message name are set; the keyboard
    /// closes either way.
    /// </summary>
    private void CancelPressed()
    {
        if(target != null && !string.IsNullOrEmpty(cancelMessage))
        {
            target.SendMessage(cancelMessage);
        }

        Exit();
    }

    /// <summary>
    /// Relabels the shift key as shift, Shift or SHIFT to show the mode, and recases every letter
    /// key's label to match.
    /// </summary>
    private void SetCapsMode(CapsMode c)
    {
        capsMode = c;

        switch(c)
        {
            case CapsMode.LOWER:
                shiftKey.text.text = "shift";
                break;

            case CapsMode.SHIFT:
                shiftKey.text.text = "Shift";
                break;

            case CapsMode.CAPS_LOCK:
                shiftKey.text.text = "SHIFT";
                break;
        }

        foreach(OnscreenKey letter in letterKeys)
        {
            if(c == CapsMode.LOWER)
            {
                letter.text.text = letter.text.text.ToLower();
            }
            else
            {
                letter.text.text = letter.text.text.ToUpper();
            }
        }
    }

    private void MoveCursor(SquareNode.Adjacency direction)
    {
        if (selectedNode.neighbors[(int)direction] != null)
        {
            if (selectedNode != selectedNode.neighbors[(int)direction])
                AudioManager.PlayOneShot2D(moveCursorSound);

            selectedNode = selectedNode.neighbors[(int)direction];
            currentKey = selectedNode.GetComponent<OnscreenKey>();
            curSelection = currentKey.Index;

            UpdateCursor(selectedNode);

            // Leaving a key after a letter press commits that letter, so the next letter is
            // appended at the following position. A one-shot SHIFT also drops back to LOWER here,
            // which capitalizes a single letter.
            if(letterSelected)
            {
                inputIndex++;
                if(capsMode == CapsMode.SHIFT)
                {
                    SetCapsMode(CapsMode.LOWER);
                }
            }

            letterSelected = false;
            characterIndex = 0;
        }
    }

    private void UpdateCursor(SquareNode node)
    {
        // Moves the cursor to the key's world position rather than reparenting it.
        cursor.GetComponent<RectTransform>().SetPositionAndRotation(node.transform.position, Quaternion.identity);
    }

    /// <summary>
    /// The key at index i gets group i's letters and its index; keys past the end of groups get
    /// only their index.
    /// </summary>
    public void Setup(LetterGroup[] groups)
    {
        for(int i = 0; i < optionObjects.Length; i++)
        {
            if(i < groups.Length)
            {
                optionObjects[i].GetComponent<OnscreenKey>().Setup(groups[i].letters, i, this);
            }
            else
            {
                optionObjects[i].GetComponent<OnscreenKey>().Setup(i, this);
            }
        }
    }

    /// <summary>
    /// Updates the status line only if one is assigned.
    /// </summary>
    public void ShowMessage(string message)
    {
        if(statusText != null)
        {
            statusText.text = message;
        }
    }
}
