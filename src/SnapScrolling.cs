/*
 * Turns ScrollRect content into a horizontal snapping carousel. Start lines the panels up in a row
 * and stores each snap target as the negated panel position. FixedUpdate scales panels by distance
 * from the content position, picks the nearest, and glides the content to it when no drag is
 * flagged and speed is under 400. Scrolling sets the drag flag and turns inertia on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnapScrolling : MonoBehaviour
{

    [Header("Snap Contollers")]
    [Range(0, 500)]
    public int panOffset;
    [Range(0, 20)]
    public float panSpeed;
    [Range(0, 5)]
    public float scaleOffset;
    [Range(0, 20)]
    public float scaleSpeed;
    
    [Header("Scroll Identifier")]
    public GameObject[] panPrefab;
    public ScrollRect scrollRect;

    private GameObject[] panObject;

    private int panCount;
    private GameObject[] instPans;
    private Vector2[] panPos;
    private Vector2[] panScale;

    private RectTransform contentRect;
    private Vector2 contentVector;

    private int selectedPanID;
    private bool isScrolling;

    void Start()
    {
        panCount = panPrefab.Length;
        contentRect = GetComponent<RectTransform>();

        // Same array, not copies: the listed scene objects are moved and scaled directly.
        instPans = panPrefab;
        panPos = new Vector2[panCount];
        panScale = new Vector2[panCount];

        for (int i = 0; i < panCount; i++)
        {
            if (i != 0)
            {
                // Panel 0 stays put with snap target (0,0); each later panel sits its own width
                // plus panOffset right of the previous one, so width 300 and panOffset 50 put
                // panel 1 at x 350 with target -350.
                panPrefab[i].transform.localPosition = new Vector2(panPrefab[i - 1].transform.localPosition.x + panPrefab[i].GetComponent<RectTransform>().sizeDelta.x + panOffset, panPrefab[i].transform.localPosition.y);
                panPos[i] = -panPrefab[i].transform.localPosition;
            }


        }
    }

    void FixedUpdate()
    {
        if (contentRect.anchoredPosition.x >= panPos[0].x && !isScrolling || contentRect.anchoredPosition.x <= panPos[panPos.Length - 1].x && !isScrolling)
        {
            isScrolling = false;
            scrollRect.inertia = false;
        }

        float nearestPan = float.MaxValue;
        for (int i = 0; i < panCount; i++)
        {
            float distance = Mathf.Abs(contentRect.anchoredPosition.x - panPos[i].x);
            if (distance < nearestPan)
            {
                nearestPan = distance;
                selectedPanID = i;
            }
            // With panOffset 100 and scaleOffset 1, distance 200 gives 0.5 and a target scale of
            // 0.8; distance 0 gives infinity, clamped to 1, so 1.3.
            float scale = Mathf.Clamp(1 / (distance / panOffset) * scaleOffset, 0.5f, 1f);
            panScale[i].x = Mathf.SmoothStep(instPans[i].transform.localScale.x, scale + 0.3f, scaleSpeed * Time.fixedDeltaTime);
            panScale[i].y = Mathf.SmoothStep(instPans[i].transform.localScale.y, scale + 0.3f, scaleSpeed * Time.fixedDeltaTime);
            instPans[i].transform.localScale = panScale[i];
        }
        float scrollVelocity = Mathf.Abs(scrollRect.velocity.x);
        if (scrollVelocity < 400 && !isScrolling)
        {
            scrollRect.inertia = false;
        }
        if (isScrolling || scrollVelocity > 400)
        {
            return;
        }
        // contentVector.y is never set, so this also holds the content at y 0.
        contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, panPos[selectedPanID].x, panSpeed * Time.fixedDeltaTime);
        contentRect.anchoredPosition = contentVector;
    }

    public void Scrolling(bool scroll)
    {
        isScrolling = scroll;
        if (scroll)
        {
            scrollRect.inertia = true;
        }
    }
}
