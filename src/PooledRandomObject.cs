using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws its objects from a bag: each one comes up once, in random order, before the bag is
/// refilled. That keeps long runs of the same object out.
/// </summary>
public class PooledRandomObject : RandomObject
{
    private List<GameObject> bag = new List<GameObject>();

    public override GameObject GetRandomObject()
    {
        if (bag.Count == 0)
            bag.AddRange(objects);

        int i = Random.Range(0, bag.Count);
        GameObject picked = bag[i];
        bag.RemoveAt(i);
        return picked;
    }
}
