/*
 * Spawns a prefab of waves and places each wave on the playfield grid relative to a firing
 * position, mirroring offsets when the owner is on the right side. A wave that lands off the grid
 * is destroyed, and a wave that lands on a barrier grows that barrier. The rest are animated and
 * launched at a speed scaled by the owner. An optional sound then plays, and the owner's waves
 * delegate receives the whole array.
 */
using UnityEngine;

public class PF_Special : MonoBehaviour
{

    public GameObject prefab;

    public float speed = 5;

    public float meterGain;
    public int cost;
    public PF_Block.BlockColor color;

    public bool relativePosition = true;

    public AudioClip soundEffect;

    /// <summary>
    /// Fires from the owner's own grid position with audio on, and discards the spawned object.
    /// </summary>
    public void Fire(PF_Character owner)
    {
        Fire(owner, owner.PosX, owner.PosY);
    }

    public virtual GameObject Fire(PF_Character owner, int posX, int posY, bool playAudio = true)
    {

        GameObject instance = Instantiate(prefab);
        PF_Wave[] waves = instance.GetComponentsInChildren<PF_Wave>();
        for (int i = 0; i < waves.Length; i++)
        {


            waves[i].Owner = owner;
            int x = posX;
            if (owner.MySide == PF_Character.Side.LEFT)
            {
                x += waves[i].xCoord;
            }
            else
            {
                // On the right side, offsets count leftward, and the west and east neighbors are
                // swapped so the wave's links are mirrored too.
                x -= waves[i].xCoord;

                SquareNode tempNode = waves[i].neighbors[(int)SquareNode.Adjacency.WEST];
                waves[i].neighbors[(int)SquareNode.Adjacency.WEST] = waves[i].neighbors[(int)SquareNode.Adjacency.EAST];
                waves[i].neighbors[(int)SquareNode.Adjacency.EAST] = tempNode;

            }

            int y = waves[i].yCoord;
            if(relativePosition) {
                y += posY;
            }

            if (x < 0 || x >= PF_GameplayManager.Playfield.grid.width || y < 0 || y >= PF_GameplayManager.Playfield.grid.height)
            {
                Destroy(waves[i].gameObject);
                continue;
            }

            PF_Cell cell = PF_GameplayManager.Playfield.GetCell(x, y);

            //Prevent waves from flying across the field
            if (cell.curBarrier != null)
            {
                waves[i].GrowBarrier(cell.curBarrier);
                continue;
            }






            // Offset distance sets the pop-in: offsets (2, -1) give totalSize 3, so the scale
            // animation gets 0.25 and 0.06.
            int totalSize = Mathf.Abs(waves[i].xCoord) + Mathf.Abs(waves[i].yCoord);

            waves[i].DoScaleAnimation(0.1f + (totalSize * 0.05f), totalSize * 0.02f);

            waves[i].SetCell(cell);
            waves[i].FireWave(owner, cell, speed * owner.SpeedMod, waves.Length);


        }
        if(playAudio && soundEffect != null) {
            AudioManager.PlayOneShot(soundEffect, true, owner.transform.position, true);
        }
        owner.WavesDelegate?.Invoke(waves);

        return instance;
    }

}
