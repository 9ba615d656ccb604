/*
 * Each click flips opened and passes it to the Animator's "Open" bool, taken from this object or
 * else a child; isWindowOpen reports the flag.
 */
using UnityEngine;

public class OpenDoorAnimation : MonoBehaviour
{
    Animator animator;
    bool opened;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        if (animator == null)
            animator = GetComponentInChildren<Animator>();
        opened = false;
    }

    private void OnMouseDown()
    {
        opened = !opened;
        animator.SetBool("Open", opened);
    }

    public bool isWindowOpen()
    {
        return opened;
    }
}
