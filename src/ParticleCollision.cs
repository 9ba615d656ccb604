/*
 * Shrinks the fire object toward zero scale once particles from this system enter a trigger, and
 * latches fireEnd when the fire's x scale falls below 0.25; fireEnded reports that latch.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void OnParticleTrigger()
    {
        int numEnter = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, enter);

        // Any entering particle sets the flag, so the count only matters as non-zero.
        for (int i = 0; i < numEnter; i++)
        {
            puttingDown = true;
        }

        ps.SetTriggerParticles(ParticleSystemTriggerEventType.Enter, enter);
    }

    private void Update()
    {
        if (puttingDown && fire != null)
        {
            timer += Time.deltaTime;
            // Lerp is applied to the current scale with a growing t. With lerpSpeed 2, after one
            // second t is 0.002, so each frame removes 0.2% of what remains.
            fire.transform.localScale = Vector3.Lerp(fire.transform.localScale, Vector3.zero, timer * lerpSpeed / 1000);

            if (fire.transform.localScale.x < 0.25)
            {
                timer = 0;
                puttingDown = false;
                if (!fireEnd)
                {
                    fireEnd = true;
                }
            }
        }
        if (!ps.emission.enabled) puttingDown = false;


    }

    public bool fireEnded()
    {
        return fireEnd;
    }
    public float lerpSpeed = 2;
    List<ParticleSystem.Particle> enter = new List<ParticleSystem.Particle>();
    public GameObject fire;
    private bool puttingDown = false;
    private float timer = 0;
    private ParticleSystem ps;
    private bool fireEnd = false;

}
