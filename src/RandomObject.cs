using UnityEngine;

/// <summary>
/// Picks one of its objects (prefabs) at random, each equally likely on every draw.
/// </summary>
public class RandomObject : MonoBehaviour
{
    public GameObject[] objects;

    public virtual GameObject GetRandomObject()
    {
        return objects[Random.Range(0, objects.Length)];
    }
}
