/*
 * When the object's 2D collider is clicked, the first child's particle emission runs for 1.5
 * seconds, with the collider off meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class shopController : MonoBehaviour
{
    ParticleSystem candyParticle;
    ParticleSystem.EmissionModule em;
    Collider2D m_Collider2D;


    void Start()
    {
        m_Collider2D = GetComponent<Collider2D>();
        // Assumes child index 0 carries a ParticleSystem.
        candyParticle = gameObject.transform.GetChild(0).GetComponent<ParticleSystem>();
        em = candyParticle.emission;
        em.enabled = false;
    }

    void OnMouseDown()
    {
        StartCoroutine(PlayParticles());
    }

    IEnumerator PlayParticles()
    {
        // Turning off the collider stops OnMouseDown from starting overlapping bursts.
        m_Collider2D.enabled = false;
        em.enabled = true;
        yield return new WaitForSeconds(1.5f);
        em.enabled = false;

        m_Collider2D.enabled = true;
    }
}
