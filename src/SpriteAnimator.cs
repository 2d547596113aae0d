/*
 * Plays named sprite animations by swapping the SpriteRenderer's sprite as time passes. Play picks
 * an animation and shows its first frame. Update then advances frames by accumulated time and
 * either wraps or stops on the last frame. Both use DisplayFrame, which does nothing when no
 * renderer was found.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SpriteAnimator : MonoBehaviour {
#region Serialized Fields
[SerializeField]
public List<Animation> Animations = new List<Animation>();
#endregion

#region PrivateFields
    Animation currentAnimation;
    float elapsedTime;
    SpriteRenderer sr;
    bool playing;
    int frameNum;
#endregion
#region Properties
    public bool IsPlaying { get { return playing; }}
#endregion

#region Unity Methods

    void Start () {
        sr = GetComponent<SpriteRenderer>();
        // Without a renderer the component disables itself, so Update no longer runs.
        if (sr == null){
            Debug.Log("Could not find the sprite renderer.");
            enabled = false;
        }
    }
	
	void Update () {
        if (playing == false) {
            return;
        }
        if (currentAnimation == null) {
            playing = false;
            return;
        }
        // Frame has changed! Update the display
        bool update = false;
        elapsedTime += Time.deltaTime;
        // Several frames can be skipped in one slow update. With frameDelay 0.1 and 0.25 seconds
        // accumulated, two frames advance and 0.05 carries over.
        while (elapsedTime > currentAnimation.frameDelay) {
            frameNum ++;
            elapsedTime -= currentAnimation.frameDelay;
            update = true;
        }
        // A looping animation wraps with the remainder. A one-shot animation holds its last frame
        // and stops playing.
        if (frameNum > currentAnimation.Frames.Length - 1) {
            if (currentAnimation.Loop) {
                frameNum %= currentAnimation.Frames.Length;
            }else{
                frameNum = currentAnimation.Frames.Length - 1;
                playing = false;
            }
        }
        // The sprite is set only when the frame index moved, not on every update.
        if (update) {
            DisplayFrame(currentAnimation.Frames[frameNum]);
        }

	}

#endregion

#region Public Methods

    public void Play(string Name){
        // Returns the first animation with a matching name when names repeat.
        Animation anim = Animations.Where(a => a.Name == Name).FirstOrDefault();
        // An unknown name stops playback but leaves the last shown sprite in place.
        if (anim == null) {
            playing = false;
            currentAnimation = null;
            elapsedTime = 0;
        }else{
            // Playing the current animation again does nothing, even after a one-shot animation
            // has stopped, so it is not restarted.
            if (currentAnimation == anim){
                return;
            }

            elapsedTime = 0;
            currentAnimation = anim;
            playing = true;
            frameNum = 0;
            DisplayFrame(anim.Frames[0]);
        }
    }

    void DisplayFrame (Sprite s) {
        if (sr != null) {
            sr.sprite = s;
        }
    }
#endregion
    [System.Serializable]
    public class Animation {
        [SerializeField]
        public string Name;
        [SerializeField]
        public Sprite[] Frames;
        [SerializeField]
        public float frameDelay;
        [SerializeField]
        public bool Loop;
    }
}
