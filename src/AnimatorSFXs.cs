/*
 * Animation-event handlers that play a random footstep clip at the character's position, but only
 * while the animator's Speed parameter is above 0.2.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class AnimatorSFXs : MonoBehaviour
{
    public AudioClip[] footStepsSFX;

    private Animator characterAnimator;

    void Start ()
    {
        characterAnimator = this.GetComponent<Animator> ();
    }

    public void FootStep()
    {
        if(characterAnimator.GetFloat("Speed") > 0.2f)
        {
            // The integer Random.Range excludes its upper bound, so any clip in the array can be
            // chosen.
            PersistentSingleton<SoundManager>.Instance.PlaySound (footStepsSFX[Random.Range(0,footStepsSFX.Length)],transform.position,true,false);
        }
    }

    /// <summary>
    /// Differs from FootStep only in the final PlaySound argument.
    /// </summary>
    public void FootStepAI()
    {
        if (characterAnimator.GetFloat ("Speed") > 0.2f) {
            PersistentSingleton<SoundManager>.Instance.PlaySound (footStepsSFX[Random.Range(0,footStepsSFX.Length)],transform.position,true,true);
        }
    }

}
