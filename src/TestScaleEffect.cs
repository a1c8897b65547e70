/*
 * Test effect that grows the object uniformly by scaleSpeed per second. After innerScaleDelay
 * seconds, it raises the material's _InnerScaleX and _InnerScaleY from innerScale toward 1 at
 * innerScaleSpeed, clamped to 0..1. A left mouse click restarts the whole effect from zero scale.
 */
using UnityEngine;

public class TestScaleEffect : MonoBehaviour 
{
    MeshRenderer meshRenderer;

    public float scaleSpeed = 1.0f;
    public float innerScale;
    public float innerScaleSpeed = 0.2f;
    public float innerScaleDelay = 2.0f;
    float innerScaleTimer;

    void Awake()
    {
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        innerScaleTimer = innerScaleDelay;
    }

    void Update()
    {
        float scaleDelta = Time.deltaTime*scaleSpeed;
        transform.localScale = new Vector3(transform.localScale.x+scaleDelta, transform.localScale.y+scaleDelta, transform.localScale.z+scaleDelta);

        // No shader values are written while the delay runs, so the click branch pushes zeros
        // itself.
        if(innerScaleTimer > 0.0) innerScaleTimer-=Time.deltaTime;
        else
        {
            innerScale = Mathf.Clamp01(innerScale+innerScaleSpeed*Time.deltaTime);
            meshRenderer.material.SetFloat("_InnerScaleX", innerScale);
            meshRenderer.material.SetFloat("_InnerScaleY", innerScale);
        }

        if(Input.GetMouseButtonDown(0))
        {
            // Resets scale, inner value and delay together, so the effect replays exactly as it
            // did from Awake.
            transform.localScale = Vector3.zero;
            innerScale = 0.0f;
            innerScaleTimer = innerScaleDelay;
            meshRenderer.material.SetFloat("_InnerScaleX", innerScale);
            meshRenderer.material.SetFloat("_InnerScaleY", innerScale);
        }
    }
}
