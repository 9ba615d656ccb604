/*
 * Plays the object's Animator for 1.5 seconds on each click, then resets and disables it. The
 * isAnimating flag ignores clicks that arrive while it is playing.
 */
using AlvoDex.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


public class BearTruckController : MonoBehaviour
{
   
    
    bool isAnimating;
    private void OnMouseDown()
    {
        if(!isAnimating)
        StartCoroutine(bearHeading());
    }


    IEnumerator bearHeading(){

        isAnimating = true;

        Animator bearAnimator = this.gameObject.GetComponent<Animator>();
        bearAnimator.enabled = true;

        

        yield return new WaitForSeconds(1.5f);

        // Rebind returns the Animator to its default pose, so the next click starts the animation
        // from the beginning.
        bearAnimator.Rebind();
        bearAnimator.enabled = false;
        
        isAnimating = false;

        

    }
}
