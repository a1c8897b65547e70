using UnityEngine;

/// <summary>
/// A carousel of objects of which only the selected one is shown. The selection wraps around at
/// both ends.
/// </summary>
public class ObjectConveyor : MonoBehaviour
{
    public GameObject[] objects;
    public int selection;

    private void Start()
    {
        ShowSelection();
    }

    public void ShiftSelection(int delta)
    {
        if (objects.Length == 0)
        {
            return;
        }

        selection = ((selection + delta) % objects.Length + objects.Length) % objects.Length;
        ShowSelection();
    }

    private void ShowSelection()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == selection);
        }
    }
}
