/*
 * Turns this object 90 degrees about z on each click until the puzzle is won.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class TouchRotate : MonoBehaviour
{
    void OnMouseDown()
    {
        if (!RotateControl.youWin)
        {
            transform.Rotate(0, 0, 90);
        }
    }
}
