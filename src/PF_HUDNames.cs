/*
 * Fills a fixed set of text labels with names, hiding any label left without one, and fires
 * animator triggers to bring a chosen name to the top; ToggleNames flips between the first two.
 */
using UnityEngine;
using UnityEngine.UI;

public class PF_HUDNames : MonoBehaviour {

    public Text[] names;

    private int currentTopName;

    private Animator anim;

	// Use this for initialization
	void Awake () {
        anim = GetComponent<Animator>();
	}
	
    public void SetNames(string n)
    {
        SetNames(new string[] { n });
    }

    public void SetNames(string[] n)
    {
        for (int i=0;i<names.Length;i++)
        {
            if(i >= n.Length)
            {
                names[i].gameObject.SetActive(false);
            } else
            {
                names[i].text = n[i];
            }
        }
    }

    /// <summary>
    /// Fires a trigger named SwitchTo plus the index, such as SwitchTo1, and records the index so
    /// ToggleNames knows which name is on top.
    /// </summary>
    public void SwitchToName(int index)
    {
        anim.SetTrigger("SwitchTo" + index);
        currentTopName = index;
    }

    public void MoveToFront(int index)
    {
        names[index].transform.SetAsLastSibling();
    }

    public void ToggleNames()
    {
        int newIndex = currentTopName == 0 ? 1 : 0;
        SwitchToName(newIndex);
    }
}
