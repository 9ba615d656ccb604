/*
 * Makes one truck part react to clicks according to functionController: light parts step through
 * lit, blinking and off halos, and wheel parts run their Animators for a few seconds.
 * startRotateBlinkProcedureOnEntrance plays a scripted run instead: red lights blink and switch
 * off after 9 seconds, white lights stay lit 9 seconds then switch off, and wheels spin 3.5
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class TruckLightWheelController : MonoBehaviour
{
    public enum truckLightType { redLight, whiteLight, wheels };

    public GameObject[] backRedLight;
    public GameObject frontRedLight;
    bool isEngineOn;
    public truckLightType functionController;

    //Light Sprits
    public GameObject lightHalo;
    public GameObject[] backLightHalo;

    //Wheels
    public GameObject leftWheel;
    public GameObject rightWheel;
    bool isRotating;

    /// <summary>
    /// 0 lights the halos, 1 blinks them, and any other value switches them off; starting at 2, the
    /// first click turns them off and moves to 0.
    /// </summary>
    public int lightState = 2;
    Collider2D m_collider;

    private void Awake()
    {
        m_collider = gameObject.GetComponent<Collider2D>();

        initializeSprites();
        isEngineOn = false;
    }

    void initializeSprites()
    {
        if (lightHalo != null)
            lightHalo.GetComponent<SpriteRenderer>().enabled = false;
        // Back halos start hidden only on the red-light part.
        if (functionController == truckLightType.redLight && backLightHalo.Length != 0)
        {
            for (int i = 0; i < backLightHalo.Length; i++)
            {
                backLightHalo[i].GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    private void OnMouseDown()
    {
        // Wheel clicks are ignored while isRotating is set, so wheel coroutines do not overlap.
        if (functionController == truckLightType.redLight || functionController == truckLightType.whiteLight)
            StartCoroutine(lightBlinking());
        else if (functionController == truckLightType.wheels && !isRotating)
        {
            isRotating = true;
            StartCoroutine(rotateWheels(3));
        }
    }

    public void startRotateBlinkProcedureOnEntrance()
    {
        StartCoroutine(EntranceLogic());
    }

    IEnumerator EntranceLogic()
    {
        // isEngineOn ignores further entrance calls until the current sequence, including its
        // waits, has finished.
        if (!isEngineOn)
        {
            isEngineOn = true;
            if (functionController == truckLightType.redLight)
            {
                lightState = 1;
                StartCoroutine(lightBlinking());
                yield return new WaitForSeconds(9);
                lightState = 2;
                StartCoroutine(lightBlinking());
            }
            else if (functionController == truckLightType.wheels && !isRotating)
            {
                isRotating = true;
                StartCoroutine(rotateWheels(3.5f));
                yield return new WaitForSeconds(3.5f);
            }
            else if (functionController == truckLightType.whiteLight)
            {
                lightState = 0;
                StartCoroutine(lightBlinking());
                yield return new WaitForSeconds(9);
                lightState = 2;
                StartCoroutine(lightBlinking());
            }
            isEngineOn = false;
        }
    }

    IEnumerator lightBlinking()
    {
        // This part's collider, and on the red-light part the other red lights' colliders, stay
        // off until the run ends, so no second click starts a run over it.
        m_collider.enabled = false;
        if (functionController == truckLightType.redLight && backRedLight.Length != 0)
        {
            for (int i = 0; i < backRedLight.Length; i++)
                backRedLight[i].GetComponent<Collider2D>().enabled = false;
            frontRedLight.GetComponent<Collider2D>().enabled = false;

        }

        // White lights skip blinking: state 1 becomes 2, so their clicks alternate on and off.
        if (lightState == 1 && functionController == truckLightType.whiteLight)
        {
            lightState = 2;
        }

        if (lightState == 0)
        {
            lightHalo.GetComponent<SpriteRenderer>().enabled = true;
            if (backLightHalo.Length != 0)
            {
                for (int i = 0; i < backLightHalo.Length; i++)
                {
                    backLightHalo[i].GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }
        else if (lightState == 1)
        {
            // 17 toggles 0.5 s apart take 8.5 s; the odd count leaves each halo opposite to how it
            // began, and the 9 s entrance wait then follows with the off state.
            for (int i = 0; i < 17; i++)
            {
                lightHalo.GetComponent<SpriteRenderer>().enabled = !lightHalo.GetComponent<SpriteRenderer>().enabled;
                if (backLightHalo.Length != 0)
                {
                    for (int j = 0; j < backLightHalo.Length; j++)
                    {
                        backLightHalo[j].GetComponent<SpriteRenderer>().enabled = !backLightHalo[j].GetComponent<SpriteRenderer>().enabled;
                    }

                }
                yield return new WaitForSeconds(0.5f);
            }
        }
        else
        {
            lightHalo.GetComponent<SpriteRenderer>().enabled = false;
            if (backLightHalo.Length != 0)
            {
                for (int i = 0; i < backLightHalo.Length; i++)
                {
                    backLightHalo[i].GetComponent<SpriteRenderer>().enabled = false;
                }

            }
        }

        if (functionController == truckLightType.redLight && backRedLight != null)
        {
            for (int i = 0; i < backRedLight.Length; i++)
                backRedLight[i].GetComponent<Collider2D>().enabled = true;

            frontRedLight.GetComponent<Collider2D>().enabled = true;
        }
        m_collider.enabled = true;
        // The state advances and wraps after every run, 0 to 1 to 2 to 0.
        lightState++;
        lightState %= 3;
    }

    IEnumerator rotateWheels(float rotatingTime)
    {
        Animator leftAnim = leftWheel.GetComponent<Animator>();
        Animator rightAnim = rightWheel.GetComponent<Animator>();
        rightAnim.enabled = true;
        leftAnim.enabled = true;

        yield return new WaitForSeconds(rotatingTime);

        // Rebind returns the wheels to their default pose before the Animators stop, so each spin
        // starts from the same place.
        leftAnim.Rebind();
        leftAnim.enabled = false;
        rightAnim.Rebind();
        rightAnim.enabled = false;
        isRotating = false;
    }
}
