/*
 * Holds the ColorBox objects that Loading looks up by index to reposition.
 */
using UnityEngine;

public class Indexing : MonoBehaviour
{
    public GameObject[] ColorBox;
}
