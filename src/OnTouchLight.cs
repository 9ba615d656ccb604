using UnityEngine;

public class OnTouchLight : MonoBehaviour
{
    SpriteRenderer spRender;
    // Start is called before the first frame update
    void Start()
    {
        spRender = GetComponent<SpriteRenderer>();
        // Starts hidden. Each tap toggles it, which needs a collider on this object.
        spRender.enabled = false;
    }
    void OnMouseDown()
    {
        spRender.enabled = !spRender.enabled;
    }
}
