using UnityEngine;

/// <summary>
/// Scrolls the main texture of this object's renderer at a steady speed (the hype lines behind
/// the board).
/// </summary>
public class TextureScroll : MonoBehaviour
{
    public Vector2 scrollSpeed = new Vector2(1f, 0f);

    private Renderer rend;
    private Vector2 offset;

    private void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    private void Update()
    {
        offset += scrollSpeed * Time.deltaTime;
        rend.material.SetTextureOffset("_MainTex", offset);
    }
}
