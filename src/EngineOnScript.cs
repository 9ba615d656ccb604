/*
 * Drives a truck across the scene and switches its engine and lamps on. Start slides the truck to
 * targetPosition[0], and trucktorGoHome or garbageTruckGoHome later slide it to targetPosition[1],
 * so targetPosition needs two entries. Each move and each engine start runs turnOnLights, which
 * shows the lamp sprites for seven seconds and then re-enables the click collider. myType picks
 * which object's Animator gets the "Engine" trigger: truck for Trucktor, truckBody for Garbage.
 */
using System.Collections;
using System.Collections.Generic;
using AlvoDex.Utility;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]

public class EngineOnScript : MonoBehaviour
{
    public GameObject[] lights;
    public GameObject truck;
    public GameObject truckBody;
    public GameObject[] targetPosition;
    public float TruckMoveTime = 3.1f;
    public EngineType myType;
    public GameObject Wheels;
    public enum EngineType
    {
        Trucktor,
        Garbage
    }
    private Collider2D m_Collider;
    public AudioClip engineSound;
    // Start is called before the first frame update
    void Start()
    {
        m_Collider = GetComponent<Collider2D>();
        // The coroutine runs up to its first yield before the next line executes, so the collider
        // is disabled both inside it and here.
        if (targetPosition != null) StartCoroutine(moveTruckToward(targetPosition[0]));
        m_Collider.enabled = false;
    }
    void OnMouseDown()
    {

        EngineOn();
        m_Collider.enabled = false;
    }
    public void trucktorGoHome()
    {
        StartCoroutine(moveTruckToward(targetPosition[1]));
    }
    /// <summary>
    /// Returns an iterator, so callers must run it with StartCoroutine for the one-second wait and
    /// the move to happen.
    /// </summary>
    public IEnumerator garbageTruckGoHome()
    {
        EngineOn();
        Wheels.GetComponent<Animator>().SetTrigger("Engine");
        yield return new WaitForSeconds(1);
        StartCoroutine(moveTruckToward(targetPosition[1]));
    }
    void EngineOn()
    {
        if (myType is EngineType.Trucktor && truck.GetComponent<Animator>() != null)

        {
            truck.GetComponent<Animator>().SetTrigger("Engine");
        }
        if (myType is EngineType.Garbage && truckBody.GetComponent<Animator>() != null)
        {
            truckBody.GetComponent<Animator>().SetTrigger("Engine");
            if(engineSound != null )  AudioManager.instance.PlaySFXClip(engineSound);
            
        }


        StartCoroutine(turnOnLights());




    }
    IEnumerator turnOnLights()
    {

        if (lights != null) foreach (GameObject lamp in lights)
            {
                lamp.GetComponent<SpriteRenderer>().enabled = true;
            }
        yield return new WaitForSeconds(7);
        if (lights != null ) foreach (GameObject lamp in lights)
            {
                lamp.GetComponent<SpriteRenderer>().enabled = false;
            }
        m_Collider.enabled = true;
        AudioManager.instance.StopSFXClip();

    }
    IEnumerator moveTruckToward(GameObject target)
    {
        if (myType is EngineType.Trucktor && truck.GetComponent<Animator>() != null)

        {
            truck.GetComponent<Animator>().SetTrigger("TruckEnter");
        }
        StartCoroutine(turnOnLights());
        m_Collider.enabled = false;
        // Moves in 140 equal steps. Each position is target minus i steps, down to the target
        // itself. From x 0 to target 14, step is 0.1 and the truck stops at 14.
        float frameCount = 140;
        float step = (target.transform.localPosition.x - truck.transform.localPosition.x) / frameCount;



        // Counting i down from 140 to 0 gives 141 positions. The first equals the truck's current
        // x, so there is no jump, and the total wait is about TruckMoveTime times 141/140.
        for (int i = (int)frameCount; i >= 0; i--)
        {

            truck.transform.localPosition = new Vector3(target.transform.localPosition.x - i * step, truck.transform.localPosition.y, truck.transform.localPosition.z);

            yield return new WaitForSeconds(TruckMoveTime / frameCount);

        }



        // The collider returns when the move ends, even if turnOnLights is still waiting.
        m_Collider.enabled = true;
        AudioManager.instance.StopSFXClip();


    }
}
