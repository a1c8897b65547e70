using UnityEngine;

/// <summary>
/// A one-shot copy of a character's sprite that swells and fades out where the character stood,
/// then removes itself. Setting ParentSprite takes the copy.
/// </summary>
public class AfterImage : MonoBehaviour
{
    public SpriteRenderer sprite;
    public float duration = 0.5f;
    public float endScale = 1.5f;

    private SpriteRenderer parentSprite;
    private float timer;

    public SpriteRenderer ParentSprite
    {
        get { return parentSprite; }
        set
        {
            parentSprite = value;
            sprite.sprite = value.sprite;
            sprite.flipX = value.flipX;
            transform.position = value.transform.position;
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        float t = timer / duration;
        if (t >= 1f)
        {
            Destroy(gameObject);
            return;
        }

        transform.localScale = Vector3.one * Mathf.Lerp(1f, endScale, t);
        Color c = sprite.color;
        c.a = 1f - t;
        sprite.color = c;
    }
}
