/*
 * Moves this UI box left every frame and, once it passes x -330, moves it back behind the previous
 * ColorBox, so the boxes scroll in an endless loop.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public int index;
    public Indexing indexing;

    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Moves 200 units per second, independent of frame rate.
        transform.Translate(Vector3.left * 200f * Time.deltaTime);
        if (transform.GetComponent<RectTransform>().anchoredPosition.x < -330)
        {
            // Each box re-enters 135 units right of the box before it; box 0 follows ColorBox[5],
            // closing the loop.
            if (index != 0)
                transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(indexing.ColorBox[index - 1].GetComponent<RectTransform>().anchoredPosition.x + 135, 0);
            else
                transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(indexing.ColorBox[5].GetComponent<RectTransform>().anchoredPosition.x + 135, 0);
        }
        
    }
}
