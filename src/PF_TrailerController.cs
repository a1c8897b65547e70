using UnityEngine;
using UnityEngine.Video;

public class PF_TrailerController : MonoBehaviour {

    public VideoClip video;

    // Use this for initialization
    void Start () {
        // Renders the clip through the current main camera on the shared player.
        GameManager.VideoPlayer.targetCamera = Camera.main;
        GameManager.VideoPlayer.clip = video;
        GameManager.VideoPlayer.Play();
    }
	
	// Update is called once per frame
	void Update () {

        // Any key press skips the rest of the trailer.
        if(Input.anyKeyDown) {
            GameManager.LoadLevel("PF_MainMenu", false);

        }

    }
}
