/*
 * Shows or hides a row of controller button prompts. Setup tells each prompt which controller type
 * to draw, and ShowInputs activates the root and then turns each prompt on or off through its
 * Inputs slot.
 */
using UnityEngine;
using Rewired;

public class PF_InputDisplay : MonoBehaviour
{
    /// <summary>
    /// Order must match Inputs (ATTACK, SWAP, HYPE, CANCEL_SWAP, MOVE). ShowInputs addresses
    /// elements by Inputs value, so fewer than five elements throws.
    /// </summary>
    public ControllerInputDisplay[] inputDisplayElements;

    public enum Inputs
    {
        ATTACK,
        SWAP,
        HYPE,
        CANCEL_SWAP,
        MOVE
    }

    public void Setup(ControllerType type, string controllerName = "")
    {
        for(int i = 0; i < inputDisplayElements.Length; i++)
        {
            inputDisplayElements[i].SetCurrentController(type, controllerName);
        }
    }

    public void ShowInputs(bool attack, bool swap, bool hype, bool cancel, bool move)
    {
        gameObject.SetActive(true);
        inputDisplayElements[(int)Inputs.ATTACK].gameObject.SetActive(attack);
        inputDisplayElements[(int)Inputs.SWAP].gameObject.SetActive(swap);
        inputDisplayElements[(int)Inputs.HYPE].gameObject.SetActive(hype);
        inputDisplayElements[(int)Inputs.CANCEL_SWAP].gameObject.SetActive(cancel);
        inputDisplayElements[(int)Inputs.MOVE].gameObject.SetActive(move);
    }

    /// <summary>
    /// Deactivating only the root hides every prompt at once without touching each prompt's own
    /// active flag.
    /// </summary>
    public void HideInputs()
    {
        gameObject.SetActive(false);
    }
}
