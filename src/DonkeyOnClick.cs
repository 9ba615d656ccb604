/*
 * Plays a one-shot entrance animation when the object is clicked: it sounds the clip unless muted,
 * blocks further clicks and pauses the ear and leg animators for eleven seconds, then restores
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using AlvoDex.Utility;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class donkeyOnClick : MonoBehaviour
{
    public Animator DonkeyEars;
    public Animator DonkeyLegs;
    public AudioClip clip;
    Animator myAnime;
    AudioSource audioSource;
    Collider2D m_Collider;
    // Start is called before the first frame update
    void Start()
    {
        myAnime = gameObject.GetComponent<Animator>();
        m_Collider = GetComponent<Collider2D>();
        // OnMouseDown needs a collider, so a BoxCollider2D is added when none exists.
        if (m_Collider == null)
        {
            m_Collider = gameObject.AddComponent<BoxCollider2D>();
        }

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }
    void OnMouseDown()
    {
        // The coroutine is started by name, so this string must match the method name exactly.
        StartCoroutine("donkeyBijing");


    }
    IEnumerator donkeyBijing()
    {
        if (!AudioManager.instance.mute && clip != null)
        AudioManager.instance.PlaySFXClip(clip);
        m_Collider.enabled = false;
        DonkeyEars.enabled = false;
        DonkeyLegs.enabled = false;

        myAnime.SetTrigger("Donkey_Enterance");
        // For this whole wait, clicks stay ignored and the ears and legs stay frozen.
        yield return new WaitForSeconds(11);
        DonkeyEars.enabled = true;
        DonkeyLegs.enabled = true;
        m_Collider.enabled = true;


    }
}
