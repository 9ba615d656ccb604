/*
 * Makes a clickable truck either blink its light halo or spin its wheels, depending on
 * functionController (0 for light, 1 for wheels). Both mouse clicks and the entrance call start
 * coroutines. lightBlinking moves one step per run through a three-state cycle in lightState: 0
 * turns the halo on, 1 blinks it and 2 turns it off. rotateWheels enables the wheel Animators for
 * a set time, then rebinds and disables them. isRotating stops wheel coroutines from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class truckLightManager : MonoBehaviour
{
    public int functionController;
    public GameObject lightHalo;
    public GameObject leftWheel;
    public GameObject rightWheel;
    /// <summary>
    /// Starting at 2 means the first click turns the halo off and moves to 0. The next click turns
    /// it on, and the one after that blinks it.
    /// </summary>
    private int lightState = 2;
    private bool isRotating = false;
    private Collider2D light_collider;

    // Start is called before the first frame update
    void Start()
    {
        light_collider = this.gameObject.GetComponent<BoxCollider2D>();
    }

    private void OnMouseDown()
    {
        if (functionController == 0)
        {
            StartCoroutine(lightBlinking());
        }
        else if (functionController == 1)
        {
            if (!isRotating)
            {
                isRotating = true;
                StartCoroutine(rotateWheels(3.0f));
            }
        }
    }

    public void startRotateBlinkProcedureOnEntrance()
    {
        StartCoroutine(EntranceLogic());
    }

    IEnumerator EntranceLogic()
    {
        if (functionController == 0)
        {
            // This forces the blink step. Nine seconds later, state 2 turns the halo off and
            // leaves the cycle back at 0.
            lightState = 1;
            StartCoroutine(lightBlinking());
            yield return new WaitForSeconds(9.0f);
            lightState = 2;
            StartCoroutine(lightBlinking());
        }
        else if (functionController == 1)
        {
            if (!isRotating)
            {
                isRotating = true;
                StartCoroutine(rotateWheels(3.5f));
            }
        }
    }

    IEnumerator lightBlinking()
    {
        if (lightState == 0)
        {
            lightHalo.SetActive(true);
        }
        else if (lightState == 1)
        {
            // The collider is disabled during the blink, so OnMouseDown cannot fire and start
            // another blink mid-sequence.
            light_collider.enabled = false;
            // There are 17 half-second toggles, about 8.5 s in all, which is why the entrance
            // waits 9 s. Because the count is odd, the halo ends in the opposite state from where
            // it began.
            for (int i = 0; i < 17; i++)
            {
                lightHalo.SetActive(!lightHalo.activeSelf);
                yield return new WaitForSeconds(0.5f);
            }
            light_collider.enabled = true;
        }
        else
        {
            lightHalo.SetActive(false);
        }

        // Advances the cycle 0→1→2→0.
        lightState += 1;
        lightState %= 3;
    }

    IEnumerator rotateWheels(float rotatingTime)
    {
        Animator leftAnim = leftWheel.GetComponent<Animator>();
        Animator rightAnim = rightWheel.GetComponent<Animator>();

        leftAnim.enabled = true;
        rightAnim.enabled = true;

        yield return new WaitForSeconds(rotatingTime);

        // Rebind returns each animator to its default pose, so the wheels stop at their rest
        // orientation.
        leftAnim.Rebind();
        leftAnim.enabled = false;

        rightAnim.Rebind();
        rightAnim.enabled = false;

        isRotating = false;
    }
}
