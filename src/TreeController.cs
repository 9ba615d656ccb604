/*
 * A click activates prefab and hides this object in its place.
 */
using UnityEngine;

public class TreeController : MonoBehaviour
{
    public GameObject prefab;

    private void OnMouseDown()
    {
        prefab.SetActive(true);
        gameObject.SetActive(false);
    }
}
