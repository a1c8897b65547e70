/*
 * A barrier occupies one playfield cell, marks it blocked and shows its height as a scaled mesh
 * and a countdown number. SetSize changes the height and restarts a per-level decay timer that
 * Update counts down. SetSizeTicks, TickDown and GrowByTicks instead step the height through a
 * tick counter and leave the timer alone. At height zero the barrier destroys itself: barriers
 * between it and the line slide one cell outward into its place, then its cell is freed. A barrier
 * placed beside the line starts a shine effect that freezes timer decay until the effect fades.
 */
using DG.Tweening;
using FMODUnity;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple piece which marks squares as "blocked".
/// </summary>
public class PF_Barrier : MonoBehaviour
{
    //References
    public Transform mesh;
    public TextMeshProUGUI countdown;
    public Image fillSprite;

    public float timePerLevel = 2;
    public float timeScalePerLevel = 0.2f;
    public float heightScale = 0.2f;

    //Data
    public float timer;
    private int height;
    private PF_Character.Side mySide;
    private Animation anim;
    private bool beingCrushed;
    public int maxHeight = 5;

    public int ticksPerLevel = 4;
    private int ticks;

    //Visuals
    public GameObject shineLayer;
    private Material shineMat;


    private PF_Cell myCell;
    public PF_Cell MyCell
    {
        get
        {
            return myCell;
        }
    }

    private bool lockdown;

    public PF_Character.Side MySide
    {
        get
        {
            return mySide;
        }
    }

    public int Height
    {
        get
        {
            return height;
        }
    }

    void Awake()
    {
        anim = GetComponent<Animation>();

        Renderer[] effectRenderers = shineLayer.GetComponentsInChildren<Renderer>();
        // Copies the first renderer's material once and gives that copy to every shine renderer.
        // Tweens on shineMat then animate this barrier's shine layer as a whole.
        shineMat = Instantiate(effectRenderers[0].material);
        for (int i = 0; i < effectRenderers.Length; i++)
        {
            effectRenderers[i].material = shineMat;
        }
        shineLayer.SetActive(false);
    }

    void Update()
    {
        // Decay pauses entirely while the owning side's team is in its mercy state.
        if (PF_GameplayManager.GetTeamFromSide(mySide).InMercyState())
        {
            return;
        }

        // Lockdown freezes decay. The timer > 0 guard makes the step down fire once per level,
        // because SetSize either resets the timer or destroys the barrier.
        if (!lockdown && timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                SetSize(height - 1);
            }
        }
    }

    /// <summary>
    /// Clears the crush flag on enable, so a barrier enabled again can play its grow animation.
    /// </summary>
    private void OnEnable()
    {
        beingCrushed = false;
    }

    private void OnDisable()
    {
        lockdown = false;
    }

    public void CreateBarrier(PF_Cell c, int h)
    {
        SetCell(c);
        SetSize(h);

        if (c.block != null)
        {
            c.block.DisableOutlines();
        }

        PF_GameplayManager.Playfield.AllBarriers.Add(this);
        // These are the cells directly touching the line on each side. With LinePosition 6, a left
        // barrier locks down at x = 5 and a right barrier at x = 6.
        if (mySide == PF_Character.Side.LEFT && c.xCoord == PF_GameplayManager.Playfield.LinePosition - 1
            || mySide == PF_Character.Side.RIGHT && c.xCoord == PF_GameplayManager.Playfield.LinePosition)
        {
            Debug.Log("BARRIER LOCKDOWN!!");
            PF_Playfield.BarrierShineEffect(this);
        }
    }

    /// <summary>
    /// Set cell data.
    /// </summary>
    /// <param name="c"></param>
    public void SetCell(PF_Cell c)
    {
        // Frees the old cell only if it still points at this barrier. FillIn may already have
        // moved another barrier into it.
        if (myCell != null && myCell.CurBarrier == this)
        {
            myCell.barrierState = PF_Cell.BarrierState.CLEAR;
            myCell.CurBarrier = null;
        }

        myCell = c;
        myCell.barrierState = PF_Cell.BarrierState.BLOCKED;
        myCell.CurBarrier = this;
        transform.position = myCell.transform.position;
        // The side is derived from which half of the field contains the cell, not passed in.
        if (PF_Playfield.GetCellsForSide(PF_Character.Side.LEFT).Contains(myCell))
        {
            mySide = PF_Character.Side.LEFT;
        }
        else
        {
            mySide = PF_Character.Side.RIGHT;
        }
        if (c.block != null)
        {
            c.block.DisableOutlines();
        }

        PF_Playfield.PlayfieldUpdated();
    }

    /// <summary>
    /// Same height, sound and mesh logic as SetSize, but it does not reset the decay timer. It is
    /// used by the tick-driven path and by crushing.
    /// </summary>
    public void SetSizeTicks(int h)
    {
        // Check to see if height is changing
        int prevHeight = height;
        height = h;
        if (prevHeight < height)
        {
            PlayBuildupSound();
            if (!beingCrushed)
            {
                anim.Play("BarrierGrow");
            }
        }
        else if (prevHeight > height)
        {
            // Any drop to zero or above counts here. A drop to zero still reaches the destroy
            // branch below.
            if (height >= 0)
            {
                PlayCountdownSound();
            }
        }

        // Check for Barrier Destroy
        if (height <= 0)
        {
            DestroyBarrier();
            return;
        }
        else
        {
            //mesh height scaling
            Vector3 scl = mesh.localScale;
            scl.y = height * heightScale;
            mesh.localScale = scl;
            Vector3 pos = mesh.localPosition;
            // Raises the mesh by half its scaled height so the mesh keeps its base in place as it
            // stretches, assuming the mesh is centred on its pivot.
            pos.y = scl.y / 2;
            mesh.localPosition = pos;

            countdown.text = height.ToString();
        }
        PF_Playfield.PlayfieldUpdated();
    }

    public void SetTicks(int t)
    {
        ticks = t;
        // For example, 2 ticks out of a ticksPerLevel of 4 fills the bar halfway (0.5).
        fillSprite.fillAmount = (float)ticks / (float)ticksPerLevel;
    }

    public void SetSize(int h)
    {
        // Check to see if height is changing
        int prevHeight = height;
        height = h;
        if (prevHeight < height)
        {
            PlayBuildupSound();
            if (!beingCrushed)
            {
                anim.Play("BarrierGrow");
            }
        }
        else if(prevHeight > height)
        {
            if (height >= 0)
            {
                PlayCountdownSound();
            }
        }

        // Check for Barrier Destroy
        if (height <= 0)
        {
            DestroyBarrier();
            return;
        }
        else
        {
            // Reset timer
            timer = timePerLevel + (height - 1) * timeScalePerLevel;

            //mesh height scaling
            Vector3 scl = mesh.localScale;
            scl.y = height * heightScale;
            mesh.localScale = scl;
            Vector3 pos = mesh.localPosition;
            pos.y = scl.y / 2;
            mesh.localPosition = pos;

            countdown.text = height.ToString();
        }
        PF_Playfield.PlayfieldUpdated();
    }

    public void DestroyBarrier()
    {
        // On the right (offset ≥ 1), the barriers nearer the line shift right into this cell. On
        // the left (offset ≤ −2), the nearer barriers shift left. The cells touching the line
        // (left offset −1, right offset 0) pull nothing in.
        int offsetFromLine = myCell.xCoord - PF_GameplayManager.Playfield.LinePosition;
        if (offsetFromLine >= 1)
        {
            FillIn(-1);
        }
        else if (offsetFromLine <= -2)
        {
            FillIn(+1);
        }

        //clean up
        if (myCell.curBarrier == this)
        {
            // This is skipped when FillIn has already moved another barrier onto myCell, so that
            // barrier keeps its blocked cell.
            myCell.barrierState = PF_Cell.BarrierState.CLEAR;
            myCell.CurBarrier = null;
        }
        height = 0;

        PF_GameplayManager.Playfield.AllBarriers.Remove(this);
        PF_Playfield.PlayfieldUpdated();
        Factory.Destroy(gameObject);
    }

    public void GrowByTicks()
    {
        // At max height the barrier does not grow. Its ticks are simply refilled to a full level.
        if (height >= maxHeight)
        {
            SetTicks(ticksPerLevel);
            return;
        }

        SetSizeTicks(height + 1);
    }

    public void TickDown()
    {
        // When the ticks run out, the barrier loses a level and, if it survives, starts the next
        // level full. For example, with ticksPerLevel 4 and ticks at 1, height 3 becomes 2 and
        // ticks reset to 4.
        SetTicks(ticks - 1);
        if (ticks <= 0)
        {
            SetSizeTicks(height - 1);
            if (height > 0)
            {
                SetTicks(ticksPerLevel);
            }
        }
    }

    /// <summary>
    /// Used by DestroyBarrier(). Always be safe out there!
    /// </summary>
    /// <param name="direction"></param>
    private void FillIn(int direction)
    {
        // Walks from this cell in the given direction, moving each consecutive barrier one cell
        // back into the cell just vacated. The walk stops at the first cell with no barrier or off
        // the grid (GetCell returning null). Example: with barriers at x = 8, 9 and 10 in a row,
        // destroying the one at 10 moves the one at 9 to 10 and the one at 8 to 9.
        PF_Cell checkCell = PF_GameplayManager.Playfield.GetCell(myCell.xCoord + direction, myCell.yCoord);
        PF_Cell prevCell = myCell;
        while (checkCell != null && checkCell.CurBarrier != null)
        {
            checkCell.CurBarrier.SetCell(prevCell);
            prevCell = checkCell;
            checkCell = PF_GameplayManager.Playfield.GetCell(checkCell.xCoord + direction, checkCell.yCoord);
        }
    }

    private void PlayBuildupSound()
    {
        // Picks the clip for the new height, clamped to the last clip. Height 1 uses clip 0, and
        // heights past the array's end reuse the final clip.
        AudioManager.PlayOneShot(PF_SoundBank.instance.barrierBuildup[Mathf.Min(height - 1, PF_SoundBank.instance.barrierBuildup.Length - 1)], true, transform.position);
    }

    private void PlayCountdownSound()
    {
    }

    public void StartCrushAnimation()
    {
        anim.Play("BarrierCrush");
        beingCrushed = true;
    }

    public void CrushComplete()
    {
        SetSizeTicks(0);
    }

    public void ShineEffect(float delay, float duration, float totalDuration, int side)
    {
        // The left side gets a negative texture scale and a 0.5 start offset, mirroring the sweep.
        // The tween then moves the offset one full unit across the barrier after the delay.
        int direction = side == (int)PF_Character.Side.LEFT ? -1 : 1;
        float initOffsetX = direction < 0 ? 0.5f : 0.0f;

        shineMat.color = new Color(1, 1, 1, 120f / 255f);
        shineMat.SetTextureScale("_MainTex", new Vector2(0.5f, 0f) * direction);
        shineMat.SetTextureOffset("_MainTex", new Vector2(initOffsetX, 0f));
        shineLayer.SetActive(true);

        shineMat.DOOffset(new Vector2(initOffsetX + 1.0f, 0f), duration).SetDelay(delay);

        // Lockdown starts immediately, but it lasts totalDuration rather than the sweep's own
        // duration.
        StartCoroutine(LockDown(totalDuration));
    }

    private void ShineEffectComplete()
    {
        shineLayer.SetActive(false);
        lockdown = false;
    }

    private IEnumerator LockDown(float duration)
    {
        // Holds decay frozen for the duration, then flashes the alpha up and fades it to zero.
        // ShineEffectComplete runs only after that fade ends, hiding the layer and lifting the
        // lockdown.
        lockdown = true;
        yield return new WaitForSeconds(duration);

        var sequence = DOTween.Sequence();
        sequence.Append(shineMat.DOColor(new Color(1, 1, 1, 160f / 255f), 0.075f));
        sequence.Append(shineMat.DOColor(new Color(1, 1, 1, 0), 0.25f)).OnComplete(ShineEffectComplete);
        sequence.Play();
    }
}
