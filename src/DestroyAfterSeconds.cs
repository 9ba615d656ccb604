/*
 * Destroys its own GameObject delayTime seconds after Start; a delay of zero removes it at the end
 * of that frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DestroyAfterSeconds : MonoBehaviour
{
    public float delayTime;
    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, delayTime);

    }
}
