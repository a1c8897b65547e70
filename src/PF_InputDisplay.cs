using UnityEngine;
using Rewired;

public class PF_InputDisplay : MonoBehaviour
{
    /// <summary>
    /// Order must match Inputs (ATTACK, SWAP, HYPE, CANCEL_SWAP, MOVE). ShowInputs addresses
    /// elements 0 to 4 by position, so fewer than five elements throws.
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
        // The root is activated first so the overlay is visible. Each flag then shows or hides one
        // hint.
        gameObject.SetActive(true);
        inputDisplayElements[0].gameObject.SetActive(attack);
        inputDisplayElements[1].gameObject.SetActive(swap);
        inputDisplayElements[2].gameObject.SetActive(hype);
        inputDisplayElements[3].gameObject.SetActive(cancel);
        inputDisplayElements[4].gameObject.SetActive(move);
    }

    public void HideInputs()
    {
        gameObject.SetActive(false);
    }
}
