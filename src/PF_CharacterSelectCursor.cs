/*
 * Moves a player's cursor between select nodes and shows or hides its overlap markers.
 */
using UnityEngine;

public class PF_CharacterSelectCursor : MonoBehaviour {

    public GameObject[] deactivateForOtherPlayer;
    public int[] deactivationPriorities;

    private SquareNode myNode;

    public SquareNode MyNode
    {
        get
        {
            return myNode;
        }
    }

    public void SelectNode(SquareNode node)
    {
        // Reparenting to the node and zeroing localPosition centres the cursor on it and makes it
        // follow the node; MyNode then reports that node.
        transform.SetParent(node.transform);
        transform.localPosition = Vector3.zero;
        myNode = node;
    }

    public void EnableOverlap(bool enable)
    {
        for (int i = 0; i < deactivateForOtherPlayer.Length; i++)
        {
            deactivateForOtherPlayer[i].SetActive(enable);
        }
    }

}
