/*
 * After a six-second delay, the four click targets are shown and the colliders of unlocked limbers
 * are enabled. machinStart runs RunMachine for one limber: machin slides above it, carries it up
 * to the x of the slot at limberspos[TRM.limberCount], drops it into that slot, locks it and
 * returns to machinPos. The Mask image is shown and ismashinStart is true while this runs. GetPos
 * drops a limber straight into the current slot without the machine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AlvoDex.TruckPuzzles;
using AlvoDex.Utility;
public class LimbersDragManager : MonoBehaviour
{
    public TruckterManager TRM;
    public GameObject[] limberes = new GameObject[4];
    public GameObject[] limberspos = new GameObject[4];
    public GameObject[] limberClick = new GameObject[4];

    public GameObject[] limberBoxObj = new GameObject[4];
    public GameObject Mask;
    public GameObject machin;
    public Animator machinAnime;
    public GameObject uppos;
    public Vector3 machinPos;
    [HideInInspector]
    public bool ismashinStart;
    public AudioClip clip;
    public AudioClip woodClip;
    public AudioSource audioSource1;
    public AudioSource audioSource2;

    void Start()
    {
        StartCoroutine(StartGame());
    }

    #region init

    IEnumerator StartGame()
    {
        yield return new WaitForSeconds(6.0f);
        for (int i = 0; i < 4; i++)
        {
            limberClick[i].SetActive(true);
        }

        SetColiderActive();
    }


    /// <summary>
    /// Every limber collider is switched off first, so afterwards only the one at index responds;
    /// an index outside the array throws after all colliders are already off.
    /// </summary>
    public void SetColider(int index)
    {
        for (int i = 0; i < limberes.Length; i++)
        {
            limberes[i].GetComponent<BoxCollider2D>().enabled = false;
        }
        limberes[index].GetComponent<BoxCollider2D>().enabled = true;
    }
    /// <summary>
    /// Only limbers whose LimberDrag is not locked are switched on; a locked limber's collider
    /// stays as it was.
    /// </summary>
    public void SetColiderActive()
    {
        for (int i = 0; i < limberes.Length; i++)
        {
            if (limberes[i].GetComponent<LimberDrag>().locked == false)
            {
                limberes[i].GetComponent<BoxCollider2D>().enabled = true;
            }
        }
    }

    public void GetPos(int index)
    {
        // The guard keeps limberCount within 0 to 3, matching the four slots; any other value does
        // nothing.
        if (TRM.limberCount < 4 && TRM.limberCount > -1)
            StartCoroutine(FallLimber(500, limberspos[TRM.limberCount].transform.position, limberes[index]));
    }

    /// <summary>
    /// The limber moves at speed units per second until it is within closeEnough of endPos, then
    /// snaps there; at speed 500 and a 0.02 s frame it moves 10 units per frame.
    /// </summary>
    IEnumerator FallLimber(float speed, Vector3 endPos, GameObject limber)
    {
        //distance to be considered close enough
        float closeEnough = 2f;
        float currentDistance = (limber.transform.position - endPos).magnitude;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        audioSource2.PlayOneShot(woodClip);
        // A limber that starts within 2 units skips the loop and snaps at once.
        while (currentDistance >= closeEnough)
        {
            limber.transform.position = Vector3.MoveTowards(limber.transform.position, endPos, speed * Time.deltaTime);
            yield return wait;
            currentDistance = (limber.transform.position - endPos).magnitude;
        }

        limber.transform.position = endPos;


    }

    #endregion
    public void machinStart(int index)
    {
        ismashinStart = true;
        audioSource1.clip = clip;
        audioSource1.loop = true;
        Mask.GetComponent<Image>().enabled = true;
        limberClick[index].SetActive(false);
        StartCoroutine(RunMachine(index));
    }


    #region mashin
    IEnumerator RunMachine(int index)
    {
        float movingTime = 1;
        // Subtracting this downward vector places machin 1 unit above the limber; from the lift on
        // it is 1.1 units.
        Vector3 machineOffset = Vector3.up * -1f;
        // The raised order is undone further down, where the LimberDrag's startSortingOrder is put
        // back.
        limberes[index].GetComponent<SpriteRenderer>().sortingOrder = 18;
        audioSource1.Play();
        yield return StartCoroutine(moveObjectTo(machin, limberes[index].transform.position - machineOffset, movingTime));
        machin.transform.position = limberes[index].transform.position - machineOffset;
        audioSource1.Stop();
        machineOffset = Vector3.up * -1.1f;
        // As a child of machin, the limber is carried along by the lift moves until it is parented
        // back to this object.
        limberes[index].transform.parent = machin.transform;
        Vector3 liftPosition = new Vector3(limberspos[TRM.limberCount].transform.position.x, uppos.transform.position.y, uppos.transform.position.z);
        // The Start flag is toggled rather than set, so the two toggles in each run leave it at
        // its earlier value.
        machinAnime.SetBool("Start", !machinAnime.GetBool("Start"));
        audioSource1.Play();
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(moveObjectTo(machin, liftPosition - machineOffset, movingTime));
        machin.transform.position = liftPosition - machineOffset;
        audioSource1.Stop();
        machinAnime.SetBool("Start", !machinAnime.GetBool("Start"));
        limberes[index].transform.parent = this.transform;
        yield return new WaitForSeconds(.5f);
        audioSource1.Play();
        // This fall is not awaited, so machin heads back to machinPos while the limber drops at
        // 100 units per second.
        StartCoroutine(FallLimber(100, limberspos[TRM.limberCount].transform.position, limberes[index]));
        limberes[index].GetComponent<LimberDrag>().locked = true;
        limberes[index].GetComponent<LimberDrag>().spRenderer.sortingOrder = limberes[index].GetComponent<LimberDrag>().startSortingOrder;
        yield return StartCoroutine(moveObjectTo(machin, machinPos, movingTime));
        machin.transform.position = machinPos;
        audioSource1.Stop();
        ismashinStart = false;
        // The limber just placed is now locked, so SetColiderActive does not enable its collider.
        SetColiderActive();
        Mask.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// The step is fixed from the starting position and applied 30 times, each after movingTime/30
    /// seconds; moving 3 units over 1 second gives 0.1 units about every 33 ms.
    /// </summary>
    IEnumerator moveObjectTo(GameObject movedObject, Vector3 targetPosition, float movingTime)
    {
        Vector3 step = (targetPosition - movedObject.transform.position) / 30;
        for (int i = 0; i < 30; i++)
        {
            movedObject.transform.position += step;
            yield return new WaitForSeconds(movingTime / 30);
        }
    }
    #endregion



    /// <summary>
    /// Only the box objects and click targets are reactivated; positions, parents, locked flags and
    /// colliders are left unchanged.
    /// </summary>
    public void Reset()
    {

        for (int i = 0; i < 4; i++)
        {
            limberBoxObj[i].SetActive(true);
            limberClick[i].SetActive(true);
        }
    }

}
