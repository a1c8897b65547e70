/*
 * Spawns short text popups for game events. Each popup is stacked below the previous one if they
 * would overlap, slides to popupEndPoint's x, fades over its last fadeTime seconds and is
 * destroyed when its life runs out. Popups added in the same frame are staggered:
 * popupsAddedThisFrame delays each one's slide and extends its life, and LateUpdate resets the
 * counter to zero each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PF_PopupGroup : MonoBehaviour
{
    public Transform popupSpawnPoint;
    public Transform popupEndPoint;
    public GameObject popupPrefab;
    public Vector2 popupPivot;
    public TMPro.TextAlignmentOptions popupTextAlignment;
    public float popupMovementSpeed = 50f;
    public float popupLifeTime = 2f;
    public float multiplePopupsDelay = 0.25f;
    public float fadeTime = 0.25f;
    public float defaultPopupHeight = 20f;

    private List<PF_Popup> popups = new List<PF_Popup>();
    private string[] hypeMessages;
    private int popupsAddedThisFrame;

    private void Awake()
    {
        // The hype strings are translated once here, so they stay in whatever language was active
        // at Awake.
        hypeMessages = new string[]
        {
            I2.Loc.LocalizationManager.GetTranslation("POPUP_HYPE_01"),
            I2.Loc.LocalizationManager.GetTranslation("POPUP_HYPE_02"),
            I2.Loc.LocalizationManager.GetTranslation("POPUP_HYPE_03"),
            I2.Loc.LocalizationManager.GetTranslation("POPUP_HYPE_04")
        };
    }

    private void Update()
    {
        //Count down popups and fade them out near the end of their life
        for (int i = popups.Count - 1; i >= 0; i--)
        {
            popups[i].LifeTime -= Time.deltaTime;
            if (popups[i].LifeTime <= 0)
            {
                Destroy(popups[i].gameObject);
                popups.RemoveAt(i);
            }
            else
            {
                // Alpha follows remaining life over fadeTime: with fadeTime 0.25, a popup with 0.1
                // s left is blended at 0.4, and any popup with more than 0.25 s left stays fully
                // white.
                popups[i].popupText.color = Color.Lerp(Color.clear, Color.white, Mathf.Clamp01(popups[i].LifeTime / fadeTime));
            }
        }
    }

    private void LateUpdate()
    {
        popupsAddedThisFrame = 0;
    }

    public void AddPopup(PopupEvents e)
    {
        AddPopup(GetTextForEvent(e));
    }

    public void AddPopup(PopupEvents e, string appendText)
    {
        // Appended text or amounts are joined with one space, e.g. an amount of 3 gives the event
        // text followed by " 3".
        AddPopup(GetTextForEvent(e) + " " + appendText);
    }

    public void AddPopup(PopupEvents e, int amount)
    {
        AddPopup(GetTextForEvent(e) + " " + amount);
    }

    public void AddPopup(string text)
    {
        GameObject popupObject = Instantiate(popupPrefab);
        PF_Popup popup = popupObject.GetComponent<PF_Popup>();
        // Each extra popup in a frame waits multiplePopupsDelay longer: the third gets 2 × 0.25 =
        // 0.5 s of delay and 2.5 s of life, so its life after its slide starts matches the first
        // popup's.
        float delay = multiplePopupsDelay * popupsAddedThisFrame;
        popup.Setup(text, defaultPopupHeight, popupLifeTime + delay);
        popupObject.transform.SetParent(transform);
        popupObject.transform.localScale = Vector3.one;
        popup.GetComponent<RectTransform>().pivot = popupPivot;
        popup.popupText.alignment = popupTextAlignment;

        //Stack the new popup under the last one if they would overlap
        if (popups.Count == 0 || popups[popups.Count - 1].transform.position.y >= popupSpawnPoint.position.y + popup.Height)
        {
            // The spawn point is used when there are no popups or the newest one sits at least one
            // popup height above it; otherwise the new popup goes one height below the newest,
            // e.g. with height 20 and the newest at local y 5 it lands at -15.
            popupObject.transform.position = popupSpawnPoint.position;
        }
        else
        {
            popupObject.transform.localPosition = new Vector3(popupSpawnPoint.localPosition.x, popups[popups.Count - 1].transform.localPosition.y - popup.Height, 0);
        }

        // Added after the overlap test, so that test compares against the previous popup rather
        // than this one.
        popups.Add(popup);
        // Only x is tweened, over 0.3 s after the stagger delay, so the stacked y is kept.
        iTween.MoveTo(popupObject, iTween.Hash("delay", delay, "time", 0.3f, "position", new Vector3(popupEndPoint.position.x, popupObject.transform.position.y, 0), "islocal", false));
        popupsAddedThisFrame++;
    }

    private string GetTextForEvent(PopupEvents e)
    {
        switch (e)
        {
            case PopupEvents.HIT_SCORED:
                return I2.Loc.LocalizationManager.GetTranslation("POPUP_HIT");
            case PopupEvents.ATTACK_INTERRUPTED:
                return I2.Loc.LocalizationManager.GetTranslation("POPUP_INTERRUPT");
            case PopupEvents.PARRY:
                return I2.Loc.LocalizationManager.GetTranslation("POPUP_PARRY");
            case PopupEvents.SECOND_WIND:
                return I2.Loc.LocalizationManager.GetTranslation("POPUP_SECOND_WIND");
            case PopupEvents.SPECIAL_ATTACK:
                return I2.Loc.LocalizationManager.GetTranslation("POPUP_SPECIAL_ATTACK");
            case PopupEvents.WAVE_BOOST:
                return I2.Loc.LocalizationManager.GetTranslation("POPUP_WAVE_BOOST");
            case PopupEvents.HYPE:
                // Random.Range with int arguments excludes the upper bound, so the index covers
                // exactly the four hype strings.
                int messageIndex = UnityEngine.Random.Range(0, hypeMessages.Length);
                return hypeMessages[messageIndex];
            case PopupEvents.LOCKDOWN:
                return I2.Loc.LocalizationManager.GetTranslation("LOCKDOWN");
            default:
                // Events without a case show this literal placeholder text.
                return "EMPTY EVENT";
        }
    }

    public enum PopupEvents
    {
        HIT_SCORED,
        PARRY,
        ATTACK_INTERRUPTED,
        SECOND_WIND,
        SPECIAL_ATTACK,
        WAVE_BOOST,
        HYPE,
        LOCKDOWN
    }
}
