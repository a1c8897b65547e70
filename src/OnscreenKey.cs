/*
 * Stores one on-screen keyboard key's characters, its index and its owning keyboard, and shows
 * those characters as the key's label. The overload that takes characters joins them in order for
 * the label, so {'a','A'} shows "aA". The other overload records only the index and keyboard,
 * leaving characters null and the label as it was.
 */
using System;
using UnityEngine;

public class OnscreenKey : MonoBehaviour
{
    public TMPro.TextMeshProUGUI text;
    private char[] characters;
    private PF_OnScreenKeyboard parent;
    private int index;
    public KeyType keyType;

    public char[] Characters
    {
        get
        {
            return characters;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
    }

    public void Setup(char[] c, int i, PF_OnScreenKeyboard keyboard)
    {
        characters = c;
        index = i;
        string label = "";
        for (int j = 0; j < c.Length; j++)
        {
            label += c[j].ToString();
        }
        text.text = label;
        parent = keyboard;
    }

    public void Setup(int i, PF_OnScreenKeyboard keyboard)
    {
        index = i;
        parent = keyboard;
    }

    public enum KeyType
    {
        LETTER,
        SPACE,
        BACKSPACE,
        CAPITALIZE,
        CONFIRM
    }
}
