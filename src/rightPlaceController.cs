using UnityEngine;

public class rightPlaceController : MonoBehaviour
{
    /// <summary>
    /// Hidden from the Inspector and cleared in Start, so every scene starts unlocked.
    /// </summary>
    [HideInInspector]
    public bool locked;
    // Start is called before the first frame update
    void Start()
    {
        locked = false;
    }
}
