/*
 * While touch is on, turns a press and release of the mouse into a move. A swipe shorter than
 * threshold pixels is ignored. A mostly horizontal swipe sets a turn flag for PlayerMovement to
 * consume, an upward one jumps and a downward one slides. The press and the release must fall on
 * separate frames, since one frame handles only one of them.
 */
using UnityEngine;

public class SwipeInput : MonoBehaviour
{
    public static SwipeInput instance;
    public float threshold = 50f;

    [HideInInspector]
    public bool leftTurn, rightTurn;

    bool touch;
    Vector3 startPosition;

    void Awake()
    {
        instance = this;
    }

    public void StartTouch()
    {
        touch = true;
    }

    public void StopTouch()
    {
        touch = false;
    }

    void Update()
    {
        if (!touch)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector3 swipe = Input.mousePosition - startPosition;
            if (swipe.magnitude < threshold)
            {
                return;
            }

            // A swipe with equal sides counts as vertical, so (100, -100) slides.
            if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
            {
                leftTurn = swipe.x < 0;
                rightTurn = swipe.x > 0;
            }
            else if (swipe.y > 0)
            {
                GetComponent<PlayerMovement>().Jump();
            }
            else
            {
                GetComponent<PlayerMovement>().Slide();
            }
        }
    }
}
