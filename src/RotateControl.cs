/*
 * Scrambles twelve picture tiles to one shared starting angle and declares a win when every tile's
 * rotation quaternion has a z component of zero. youWin is static so TouchRotate can stop rotating
 * tiles after the win.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RotateControl : MonoBehaviour
{
    public static bool youWin = false;
    [SerializeField]
    public Transform[] pictures;
    [SerializeField]
    public GameObject winText;
    public float[] angles;


    private void Start()
    {
        // Integer Range excludes 3, so angles needs at least three entries, and every tile gets
        // the same angle.
        int rand = Random.Range(0, 3);

        for (int i = 0; i < pictures.Length; i++)
        {
            float angle = angles[rand];
            pictures[i].rotation = Quaternion.Euler(0.0f, 0.0f, angle);
        }
        winText.SetActive(false);
        // Static fields survive scene reloads, so the flag is reset here.
        youWin = false;
    }

    void Update()
    {
        if(pictures[0].rotation.z == 0 && pictures[1].rotation.z == 0 && pictures[2].rotation.z == 0 && pictures[3].rotation.z == 0 && pictures[4].rotation.z == 0 && pictures[5].rotation.z == 0 && pictures[6].rotation.z == 0 && pictures[7].rotation.z == 0
            && pictures[8].rotation.z == 0 && pictures[9].rotation.z == 0 && pictures[10].rotation.z == 0 && pictures[11].rotation.z == 0  )
        {
            youWin = true;
            winText.SetActive(true);
        }
    }

    

}
