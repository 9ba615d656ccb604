/*
 * Plays a one-shot animation when the object is clicked, then returns it to its resting pose.
 * Start turns the Animator off and makes sure a collider exists. Each click runs JumpUp, which
 * picks the clip by functionality, waits timeToActive seconds and restores the pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[RequireComponent(typeof(Animator))]
public class BallScript : MonoBehaviour
{
    
    private Animator ballAnimator;
	public float timeToActive=3.0f;
    private Collider2D col;
    public ballType functionality;

    // Start is called before the first frame update
    void Start()
    {
        ballAnimator = this.gameObject.GetComponent<Animator>();
        ballAnimator.enabled = false;
        col = GetComponent<Collider2D>();

        // OnMouseDown only fires on objects with a collider, so a circle collider is added when
        // none exists.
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
        // The collider stays off until the wait ends, which blocks clicks so that runs of JumpUp
        // never overlap.
        col.enabled = false;
        ballAnimator.enabled = true;
        if(functionality == ballType.inHome)
        ballAnimator.Play("ballAnimation");

        if(functionality == ballType.inTruck)
        ballAnimator.Play("BallAnimation_Icecream");

        yield return new WaitForSeconds(timeToActive);
        // Rebind puts the Animator back to its default pose before it is switched off.
        ballAnimator.Rebind();
        col.enabled = true;
        ballAnimator.enabled = false;
    }

    public enum ballType{
        inHome,inTruck
    }
}
