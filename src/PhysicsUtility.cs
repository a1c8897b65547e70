using UnityEngine;

/// <summary>
/// Helpers for layers and other physics settings.
/// </summary>
public static class PhysicsUtility
{
    /// <summary>
    /// Puts the object and everything under it on the layer.
    /// </summary>
    public static void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
            SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
    }
}
