/*
 * Pops a balloon when it is clicked. Boom turns on the particle emission and hides the letter, the
 * sprite and the collider. It stops the emission after one second and, three seconds later, shows
 * everything again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaloonsScript : MonoBehaviour
{
   public GameObject pSystem;
   public SpriteRenderer letter;
   SpriteRenderer spR;

   Collider2D col;
   ParticleSystem.EmissionModule em;

    // Start is called before the first frame update
    void Start()
    {
        col = GetComponent<Collider2D>();
        spR = GetComponent<SpriteRenderer>();

   // EmissionModule is a struct, but setting enabled on this stored copy still changes the
   // particle system it came from.
   em = pSystem.GetComponent<ParticleSystem>().emission;
        if(em.enabled){
            em.enabled = false;
        }
    }

    void OnMouseDown(){
        StartCoroutine(Boom());
    }

    IEnumerator Boom(){
        
        em.enabled = true;
        letter.gameObject.SetActive(false);
        spR.enabled = false;
        // With the collider off, no new Boom can start until this one has finished.
        col.enabled = false;


        yield return new WaitForSeconds(1.0f);
        
        em.enabled = false;

        yield return new WaitForSeconds(3.0f);
        letter.gameObject.SetActive(true);
        spR.enabled = true;
        col.enabled = true;
        
    }
}
