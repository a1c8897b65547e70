/*
 * Holds what a character select slot hands to the panel: the character, portrait sprite, animator
 * and portrait offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class PF_CharacterSelectButton : MonoBehaviour {

    public PF_Character character;
    public Sprite characterSprite;
    public Image buttonPortrait;
    public RuntimeAnimatorController characterAnimator;
    public Vector2 offset;
    public bool availableInDemo;

    public bool Available
    {
        get { return available; }
    }

    private bool available = true;

    private void Awake()
    {
    }

    private void Start()
    {
        // An unavailable slot has its portrait tinted solid black.
        if (!available)
        {
            buttonPortrait.color = Color.black;
        }
    }
}
