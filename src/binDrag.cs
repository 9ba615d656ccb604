/*
 * Lets the player drag a bin by touch onto two target objects, one after the other. On release,
 * the bin snaps to the current target if it lies within one unit on both axes; otherwise it
 * returns to startPos. Reaching the first target locks every bin in the scene and sets doEmpty.
 * Reaching the second target calls unlockDrag on every bin and leaves this one locked. The sounds
 * come from DragParent.
 */
using System.Collections.Generic;
using UnityEngine;
using AlvoDex.Utility;


[RequireComponent(typeof(Collider2D))]
public class binDrag : DragParent
{
    float offsetX = 1, offsetY = 1;
    bool locked;
    [HideInInspector]
    public bool doEmpty;
    bool touchStarted;
    /// <summary>
    /// This list holds every binDrag in the scene, including this one, and is filled in Start.
    /// </summary>
    List<binDrag> drags = new List<binDrag>();
    [HideInInspector]
    
    public bool logicEnd;

    Vector3 touchPos;


    //destination analysis
    public GameObject[] rightPlace;
    /// <summary>
    /// The first two rightPlace positions are cached here so that a bin can still snap to its
    /// target after that target has been hidden.
    /// </summary>
    Vector3[] rightPosition;
    [HideInInspector]
    public bool[] rightPlaceAccepted;

    [HideInInspector]
    public int rightPlaceIndex;

    Vector3 startPos;
    Collider2D m_Collider;
    // Start is called before the first frame update
    void Start()
    {
        m_Collider = gameObject.GetComponent<Collider2D>();
        rightPlaceAccepted = new bool[2];
        for (int i = 0; i < 2; i++)
        {
            rightPlaceAccepted[i] = false;
        }
        rightPosition = new Vector3[2];
        // Needs at least two rightPlace entries, because both loops always read indices 0 and 1.
        if (rightPlace != null)
        
            for (int i = 0; i < 2; i++)
            {
                rightPosition[i] = rightPlace[i].transform.position;
            }
        else
            Debug.LogError("Set rightPlace in Inspector");

        startPos = gameObject.transform.position;
        drags.AddRange(FindObjectsOfType<binDrag>());
    }
    public void unlockDrag() {
        // A bin that has reached both targets has an index of 2 and stays locked. Its startPos
        // moves to where it now rests, so a failed drop returns it there.
        if (rightPlaceIndex <= 1)
        {
            locked = false;
            gameObject.GetComponent<Collider2D>().enabled = true;
            startPos = gameObject.transform.position;
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Only the first touch is read.
        if (Input.touchCount > 0 && !locked)
        {
            Touch touch = Input.GetTouch(0);
            touchPos = Camera.main.ScreenToWorldPoint(touch.position);
            touchPos.z = 0;
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // The drag starts only if the topmost collider under the touch point belongs
                    // to this bin.
                    if (m_Collider == Physics2D.OverlapPoint(touchPos) && !touchStarted)
                    {
                        touchStarted = true;
                    }
                    break;
                case TouchPhase.Moved:
                    if (touchStarted)
                    {
                        // The bin follows the mouse position converted to world space, not the
                        // touch position. It is then offset by 0.8 on x and y, and z is flattened
                        // to 0.
                        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        transform.position = new Vector3(transform.position.x + 0.8f, transform.position.y + 0.8f, 0);
                    }
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (touchStarted)
                    {
                        // For example, with the bin at (2.5, 1.2) and the target at (3, 1), the
                        // differences are 0.5 and 0.2, both within 1, so the drop is accepted.
                        if (Mathf.Abs(transform.position.x - rightPlace[rightPlaceIndex].transform.position.x) <= offsetX && Mathf.Abs(transform.position.y - rightPlace[rightPlaceIndex].transform.position.y) <= offsetY)
                        {
                            transform.position = rightPosition[rightPlaceIndex];
                            m_Collider.enabled = false;
                            // The index is raised before the target is hidden, so the target must
                            // be read at index minus one.
                            rightPlaceIndex++;
                            rightPlace[rightPlaceIndex-1].SetActive(false);
                            if (rightPlaceIndex == 1)
                             {
                               
                                 // This also locks the bin that was just placed, because drags
                                 // contains itself.
                                 foreach (binDrag bin in drags)    
                                    { bin.locked = true;
                                        
                                    }
                                 doEmpty = true;

                             }
                                // unlockDrag has no effect on bins whose index is above 1. Locking
                                // this bin afterwards keeps Update from reading a third target
                                // that does not exist.
                                if (rightPlaceIndex >= 2)
                                    {
                                    foreach (binDrag bin in drags)
                                        {
                                            bin.unlockDrag();
                                        }
                                   
                                    locked = true;
                                    doEmpty = false;
                                }
                            playHurraySound();
                        }
                        else
                        {
                            gameObject.transform.position = startPos;
                            playNoNoSound();
                        }
                        // This resets after every release, whether or not the drop landed, so the
                        // next drag needs a fresh touch on the bin.
                        touchStarted = false;
                    }
                    break;
            }
        }
    }
}
