using UnityEngine;

public class OnButtonClick : MonoBehaviour
{
    Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void onClick() 
    {
        // Requires a trigger parameter named "Scale" on this object's Animator.
        animator.SetTrigger("Scale");
    }
}
