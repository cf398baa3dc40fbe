/*
 * Turns raw touches into drag and swipe callbacks and classifies a touch by which side of the
 * world origin it falls on. Update polls every touch each frame and dispatches by phase. Began
 * records start time and position, and Moved raises drag events from the frame's delta. Ended
 * raises at most one swipe event if the gesture was quick and long enough, and Canceled clears the
 * swipe flag. The start fields are shared by all fingers, so a later Began overwrites an earlier
 * finger's start.
 */
using UnityEngine;

public class TouchHelper : MonoBehaviour
{
    public delegate void OnTouchSwipe(Touch touch);
    public OnTouchSwipe OnTouchSwipeUp;
    public OnTouchSwipe OnTouchSwipeDown;
    public OnTouchSwipe OnTouchSwipeRight;
    public OnTouchSwipe OnTouchSwipeLeft;
    
    public delegate void OnTouchDrag(Touch touch);
    /// <summary>
    /// Raised on each Moved frame for every axis with a nonzero delta.
    /// </summary>
    public OnTouchDrag OnTouchDragUp;
    public OnTouchDrag OnTouchDragDown;
    public OnTouchDrag OnTouchDragLeft;
    public OnTouchDrag OnTouchDragRight;
    
    private Vector2 fingerStartPos = Vector2.zero;
    private float fingerStartTime;
    /// <summary>
    /// Set on Began and cleared on Canceled; Ended leaves it set until the next Began.
    /// </summary>
    private bool isSwipe;

    /// <summary>
    /// Minimum start-to-end distance for a swipe, in screen pixels because it is compared with
    /// touch positions.
    /// </summary>
    private float minSwipeDist = 50.0f;
    /// <summary>
    /// Maximum swipe duration in seconds, measured with Time.time.
    /// </summary>
    private float maxSwipeTime = 0.5f;
    
    public enum TouchHorizontalType
    {
        Right,
        Left,
    }

    public enum TouchVerticalType
    {
        Up,
        Down,
    }
    
    private Vector3 deltaTouchDragPosition;
    
    private void Update()
    {
        this.SwipeTracking();
    }

    private void SwipeTracking()
    {
        if (Input.touchCount > 0)
        {
            foreach (var touch in Input.touches)
            {
                // Stationary touches match no case and raise nothing.
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        this.HandleOnTouchBegan(touch);
                        break;

                    case TouchPhase.Canceled:
                        this.HandleOnTouchCancel();
                        break;

                    case TouchPhase.Moved:
                        this.HandleOnTouchDrag(touch);
                        break;

                    case TouchPhase.Ended:
                        this.HandleOnTouchEnded(touch);
                        break;
                }
            }
        }
    }

    private void HandleOnTouchBegan(Touch touch)
    {
        this.isSwipe = true;
        this.fingerStartTime = Time.time;
        this.fingerStartPos = touch.position;
    }

    private void HandleOnTouchCancel()
    {
        this.isSwipe = false;
    }

    #region Drag
    /// <summary>
    /// The axes are tested independently, so a diagonal move raises one event per axis in the same
    /// frame; a delta of (3, -2) raises Right and then Down.
    /// </summary>
    private void HandleOnTouchDrag(Touch touch)
    {
        Vector2 deltaDragPos = touch.deltaPosition;

        if (deltaDragPos.x != 0)
        {
            if (deltaDragPos.x > 0)
            {
                if (this.OnTouchDragRight != null)
                {
                    this.OnTouchDragRight.Invoke(touch);
                }
            }
            else
            {
                if (this.OnTouchDragLeft != null)
                {
                    this.OnTouchDragLeft.Invoke(touch);
                }
            }
        }

        if (deltaDragPos.y != 0)
        {
            if (deltaDragPos.y > 0)
            {
                if (this.OnTouchDragUp != null)
                {
                    this.OnTouchDragUp.Invoke(touch);
                }
            }
            else
            {
                if (this.OnTouchDragDown != null)
                {
                    this.OnTouchDragDown.Invoke(touch);
                }
            }
        }
    }
    #endregion

    #region Swipe
    private void HandleOnTouchEnded(Touch touch)
    {
        // Check if fast drag only, prevent swipe on slowly drag
        float gestureTime = Time.time - this.fingerStartTime;
        // Distance is the straight line from start to end, so a drag that wanders and returns near
        // its start fails the distance test.
        float gestureDist = (touch.position - this.fingerStartPos).magnitude;
		
        if (this.isSwipe && gestureTime < this.maxSwipeTime && gestureDist > this.minSwipeDist)
        {
            Vector2 direction = touch.position - this.fingerStartPos;
            Vector2 swipeType = Vector2.zero;

            // The larger axis wins and a tie goes to vertical. Because the distance exceeds 50,
            // the chosen component is nonzero, so swipeType is a unit axis vector and at most one
            // swipe event fires.
            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
            {
                swipeType = Vector2.right * Mathf.Sign(direction.x);
            }
            else
            {
                swipeType = Vector2.up * Mathf.Sign(direction.y);
            }

            if (swipeType.x != 0)
            {
                if (swipeType.x > 0)
                {
                    if (this.OnTouchSwipeRight != null)
                    {
                        this.OnTouchSwipeRight.Invoke(touch);
                    }
                }
                else
                {
                    if (this.OnTouchSwipeLeft != null)
                    {
                        this.OnTouchSwipeLeft.Invoke(touch);
                    }
                }
            }

            if (swipeType.y != 0)
            {
                if (swipeType.y > 0)
                {
                    if (this.OnTouchSwipeUp != null)
                    {
                        this.OnTouchSwipeUp.Invoke(touch);
                    }
                }
                else
                {
                    if (this.OnTouchSwipeDown != null)
                    {
                        this.OnTouchSwipeDown.Invoke(touch);
                    }
                }
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Maps the touch through the main camera, so a camera tagged MainCamera is needed. World x
    /// above 0 is Right, and exactly 0 counts as Left.
    /// </summary>
    public TouchHorizontalType GetTouchHorizontalType(Touch touch)
    {
        float worldPosX = Camera.main.ScreenToWorldPoint(touch.position).x;

        if (worldPosX > 0)
        {
            return TouchHorizontalType.Right;
        }
        else
        {
            return TouchHorizontalType.Left;
        }
    }

    public TouchVerticalType GetTouchVerticalType(Touch touch)
    {
        // Same split on world y: above 0 is Up, while 0 or below is Down.
        float worldPosX = Camera.main.ScreenToWorldPoint(touch.position).y;

        if (worldPosX > 0)
        {
            return TouchVerticalType.Up;
        }
        else
        {
            return TouchVerticalType.Down;
        }
    }
}
