/*
 * Scrolls a stack of UI rows downward without end, recycling the lowest row to the top once it
 * passes bottomPosition. rowList holds the same rows as the rows array but is reordered, so index
 * 0 is always the topmost row and the last index the lowest.
 */
using System.Collections.Generic;
using UnityEngine;

public class PF_BackgroundConveyor : MonoBehaviour
{
    public RectTransform[] rows;
    private List<RectTransform> rowList;
    public RectTransform bottomPosition;
    public float scrollingSpeed = 50f;

    private void Start()
    {
        rowList = new List<RectTransform>(rows);
    }

    void Update()
    {
        //Shift all active rows down in the conveyor
        for (int i = 0; i < rows.Length; i++)
        {
            RectTransform rowRect = rowList[i];
            rowRect.localPosition += Vector3.down * scrollingSpeed * Time.deltaTime;
        }

        // Only the last row is tested and at most one row is recycled per frame. It is placed 64
        // units above the current top row, which assumes rows 64 units apart, and its blocks are
        // re-randomized before it moves to the front of the list.
        if (rowList[rowList.Count - 1].localPosition.y <= bottomPosition.localPosition.y)
        {
            RectTransform rowRect = rowList[rowList.Count - 1];
            rowRect.localPosition = rowList[0].localPosition + (Vector3.up * 64f);

            PF_RandomUIBlock[] blocks = rowRect.GetComponentsInChildren<PF_RandomUIBlock>();
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].Randomize();
            }

            rowList.RemoveAt(rowList.Count - 1);
            rowList.Insert(0, rowRect);
        }
    }
}
