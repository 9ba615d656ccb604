/*
 * Drives a jump animation through Animator triggers when the object is clicked. The Animator stays
 * enabled the whole time. Start sends "Stop" to set it idle, a click sends "Jump", and "Stop" is
 * sent again after jumpingAnimationTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BallScriptInTruck : MonoBehaviour
{
    
    private Animator ballAnimator;
	public float jumpingAnimationTime=2.0f;
    private Collider2D col;

    // Start is called before the first frame update
    void Start()
    {
        ballAnimator = this.gameObject.GetComponent<Animator>();
        ballAnimator.enabled = true;
        ballAnimator.SetTrigger("Stop");
        col = GetComponent<Collider2D>();

        if (col == null)
        {
            col = this.gameObject.AddComponent<CircleCollider2D>();
        }
        col.enabled = true;

        
    }

    void OnMouseDown()
    {
        StartCoroutine(JumpUp());
    }



    IEnumerator JumpUp(){
        // Clicks are ignored while the collider is off, so a second Jump trigger cannot start
        // until "Stop" has been sent.
        col.enabled = false;
        ballAnimator.SetTrigger("Jump");
        yield return new WaitForSeconds(jumpingAnimationTime);
        ballAnimator.SetTrigger("Stop");
        col.enabled = true;
    }


}
