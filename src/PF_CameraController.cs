/*
 * Drives a camera rig reached through the static instance that Awake sets. Awake falls back to the
 * main camera, then records its starting field of view as the baseline that every pulse is
 * measured from. Whenever the controlled camera's field of view changes, Update copies it onto
 * each camera found under this object, so tweens only need to animate that one camera. Shakes run
 * through iTween, while moves and pulses run through DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class PF_CameraController : MonoBehaviour
{

    public static PF_CameraController instance;

    public Camera myCamera;
    private Camera[] childCameras;
    private Vector3 cameraPosition;
    private float fieldOfView;
    private float previousFOV;

    private Sequence fieldOfViewSequence;

    // Use this for initialization
    void Awake()
    {
        if (myCamera == null)
        {
            myCamera = Camera.main;
        }

        childCameras = GetComponentsInChildren<Camera>();

        cameraPosition = myCamera.transform.position;
        previousFOV = fieldOfView = myCamera.fieldOfView;
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {
        if (myCamera.fieldOfView != previousFOV)
        {
            for (int i = 0; i < childCameras.Length; i++)
            {
                childCameras[i].fieldOfView = myCamera.fieldOfView;
            }
            previousFOV = myCamera.fieldOfView;
        }
    }

    public void ShakePosition(Vector3 shakeAmount, float time)
    {

        iTween.ShakePosition(myCamera.gameObject, iTween.Hash("amount", shakeAmount,
            "islocal", true, "time", time, "ignoretimescale", true));
    }

    public void MoveCameraFrom(Vector3 position, float time, float pause = 0)
    {
        myCamera.transform.DOMove(position, time).From().SetDelay(pause);
    }

    public void PulseFieldOfView(float amount, float inTime, float pause, float outTime)
    {
        // The running pulse is killed without completing, so the camera stays where it is and the
        // new sequence starts from the current value.
        if (fieldOfViewSequence != null && fieldOfViewSequence.IsPlaying())
        {
            fieldOfViewSequence.Kill(false);
        }

        fieldOfViewSequence = DOTween.Sequence();
        // The target is measured from the baseline, not the current value: with a baseline of 60,
        // amount -1.5 gives 58.5, and amount 0 eases back to 60.
        float targetFOV = fieldOfView + amount;

        fieldOfViewSequence.Append(myCamera.DOFieldOfView(targetFOV, inTime));

        if (pause > 0)
        {
            fieldOfViewSequence.AppendInterval(pause);
        }

        if (outTime > 0)
        {
            fieldOfViewSequence.Append(myCamera.DOFieldOfView(fieldOfView, outTime));
        }

        fieldOfViewSequence.Play();
    }
}
