/*
 * Chat bubble that slides between two anchor heights. ShowBalloon sets the text, plays a sound and
 * starts a timer of timeVisible seconds. Update smooths the bubble up while the timer runs and
 * back down after it runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatBalloon : MonoBehaviour
{
    public Text chatText;
    private Text chatBalloonText;

    [Range(0.5f, 5.0f)]
    public float timeVisible = 2.5f;

    public Vector2 StartPos;
    public Vector2 EndPos;
    public GameObject anchorDown;
    public GameObject anchorUp;

    private bool isVisible;

    private RectTransform rectT;

    private float delay;

    [Range(0.0f, 5.0f)]
    public float smoothTime = 0.5f;

    private Vector3 slideVelocity = Vector3.zero;

    void Awake()
    {
        rectT = transform.GetComponent<RectTransform>();
    }
    // Use this for initialization
    void Start()
    {
        rectT = transform.GetComponent<RectTransform>();
        // Both targets keep the bubble's own x and take y from the anchors' local positions, which
        // only line up with the bubble's when they share its parent.
        StartPos = new Vector2(this.rectT.localPosition.x, anchorDown.transform.GetComponent<RectTransform>().localPosition.y);
        EndPos = new Vector2(this.rectT.localPosition.x, anchorUp.transform.GetComponent<RectTransform>().localPosition.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }
        else
        {
            HideBalloon();
        }
        if (isVisible)
        {
            // The Vector2 targets convert to Vector3 with z set to 0. One velocity is shared by
            // both directions, so reversing mid-slide carries momentum over.
            GetComponent<RectTransform>().localPosition = Vector3.SmoothDamp(rectT.localPosition, EndPos, ref slideVelocity, smoothTime);
        }
        else
        {
            GetComponent<RectTransform>().localPosition = Vector3.SmoothDamp(rectT.localPosition, StartPos, ref slideVelocity, smoothTime);
        }
    }

    public void ShowBalloon(string value)
    {
        AldeTra.AudioManager.PlaySound("message_chat", false);
        delay = timeVisible;
        isVisible = true;
        chatText.text = value;
    }

    void HideBalloon()
    {
        isVisible = false;
    }
}
