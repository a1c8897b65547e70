/*
 * Groups the characters of one team slot and passes team-wide events such as hits, victory,
 * defeat, danger and second wind to each member. Update counts down the second-wind and mercy
 * timers and adds up time spent in danger. Second wind also serves as the team's immunity.
 * SetTeamSize must run before AddCharacter, which fills the first empty slot.
 */
using UnityEngine;

public class PF_Team : MonoBehaviour 
{
    //Team Organization
    private PF_Character[] characters;
    /// <summary>
    /// Sprite offsets indexed by team member position, applied once when a character is added.
    /// </summary>
    public Vector3[] offsets;
    public int teamSlot;
    private float secondWindTimer = 0.0f;

    public float SecondWindTimer {  get { return secondWindTimer; }}

    public int TeamSlot
    {
        get { return teamSlot; }
        set { teamSlot = value; }
    }

    public PF_Character[] Characters
    {
        get { return characters; }
        set { characters = value; }
    }

    bool inDanger;
    public bool InDanger
    {
        get { return inDanger; }
    }

    float dangerTime;
    public float DangerTime
    {
        get { return dangerTime; }
    }

    int activePlayerIndex;
    public int ActivePlayerIndex
    {
        get { return activePlayerIndex; }
        set { activePlayerIndex = value; }
    }

    public PF_Character GetActiveCharacter()
    {
        return characters[ActivePlayerIndex];
    }

    private float mercyTimer = 0.0f;
    const float MERCY_DELAY = 1.0f;

    private void Update()
    {
        if(inDanger)
        {
            dangerTime += Time.deltaTime;
        }
        if (secondWindTimer > 0)
        {
            secondWindTimer -= Time.deltaTime;
            if (secondWindTimer <= 0)
            {
                // Reaching zero ends second wind through ExitSecondWind, which also clears the
                // warning UI.
                ExitSecondWind();
            }
        }
        // The mercy timer counts only while it is positive, so it stops at or just below zero.
        if(InMercyState())
        {
            mercyTimer -= Time.deltaTime;
        }
    }

    public void AddCharacter(PF_Character c)
    {
        for (int i = 0; i < Characters.Length; i++)
        {
            // Takes the first empty slot and gives the character that slot's index and offset.
            if (Characters[i] == null)
            {
                Characters[i] = c;
                Characters[i].TeamMemberIndex = i;
                Characters[i].Sprite.transform.localPosition += offsets[i];
                break;
            }
        }
        c.Team = this;
    }

    public void SetTeamSize(int size)
    {
        characters = new PF_Character[size];
    }

    public bool TakeHit(PF_Character c)
    {
        bool result = c.TakeHit();
        // Only a hit the character actually takes plays the hit effect on every team member; a
        // refused hit, such as one the shield absorbs, returns false at once.
        if (!result)
            return result;

        foreach(PF_Character character in characters)
        {
            character.HitEffect();
        }
        return true;
    }

    public bool IsImmune()
    {
        return secondWindTimer > 0;
    }

    public bool InMercyState()
    {
        return mercyTimer > 0.0f;
    }

    public void Victory()
    {
        // Second wind ends before the members react to the result.
        ExitSecondWind();
        foreach (PF_Character character in characters)
        {
            character.Victory();
        }
    }

    public void Defeat(bool timeup = false)
    {
        ExitSecondWind();
        foreach (PF_Character character in characters)
        {
            character.Defeat(timeup);
        }
    }

    public void EnterDangerZone()
    {
        inDanger = true;
        foreach (PF_Character character in characters)
        {
            character.EnterDangerZone();
        }
    }

    public void ExitDangerZone()
    {
        // Repeated exits are ignored; leaving danger resets the accumulated danger time.
        if (!inDanger)
            return;
        foreach (PF_Character character in characters)
        {
            character.ExitDangerZone();
        }

        inDanger = false;
        dangerTime = 0;
    }

    public void EnterSecondWind(float duration)
    {
        // A new call replaces any remaining second-wind time rather than adding to it.
        secondWindTimer = duration;

        AudioManager.PlayOneShot2D(PF_SoundBank.instance.secondWind);
        foreach (PF_Character character in characters)
        {
            character.EnterSecondWind();
        }
    }

    public void ExitSecondWind()
    {
        secondWindTimer = 0.0f;
        PF_UI.EnableWarning(teamSlot, false);
        foreach (PF_Character character in characters)
        {
            character.ExitSecondWind();
        }
    }

    public void EnterMercyInvuln()
    {
        // Mercy lasts MERCY_DELAY, one second, counted from the latest call.
        mercyTimer = MERCY_DELAY;
    }

    public void PlayerHypeEnded(int playerSlot)
    {
        bool anyStillInHype = false;

        for(int i = 0; i < characters.Length; ++i)
        {
            if(characters != null && characters[i].IsHype)
            {
                anyStillInHype = true;
                break;
            }
        }

        // The team's hype lines turn off only when no member is still in hype.
        if (!anyStillInHype)
        {
            PF_Playfield.EnableHypeLines(teamSlot, false);
        }
    }
}
