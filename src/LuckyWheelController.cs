/*
 * Spins a wheel object to a chosen or random slot and lets touch drags nudge it by a fixed angle.
 * Awake derives the slot width, hooks this component's own ready and finish handlers, and
 * subscribes to the four drag events of the TouchHelper. A spin turns the slot index, extra whole
 * turns and an offset into a rotation delta. A coroutine then eases the z angle along curveRotate
 * for durationRotate seconds and runs the ring effect for the first half. It then raises
 * EventWheelRotateFinish_Post with the item index. The IsActive flag, set through SetActive, gates
 * the methods that start a spin or a nudge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LuckyWheelController : MonoBehaviour
{
    /// <summary>
    /// The argument is true for a clockwise spin; the handler Awake subscribes spins to a random
    /// slot in that direction.
    /// </summary>
    public delegate void EventWheelReadyRotate(bool IsRotateWithClockwiseRotation);
    /// <summary>
    /// Raised with the item index after the spin coroutine has set the final angle; Awake adds a
    /// logging handler.
    /// </summary>
    public System.Action<int> EventWheelRotateFinish_Post;
    public EventWheelReadyRotate EventWheelReadyForRotate;

    public GameObject wheelObject;
    /// <summary>
    /// Offset in degrees added beyond the target slot; with the default 180 the wheel rests half a
    /// turn from the slot's index angle.
    /// </summary>
    public float extraRotateAngle = 180;
    public float durationRotate = 5;
    public AnimationCurve curveRotate;
    /// <summary>
    /// Whole turns added to every spin before the offset; 5 adds 1800 degrees.
    /// </summary>
    public int extraRotationsOnOneTimeRotate = 5;
    /// <summary>
    /// Slot count; it sets the random range and the slot width until InitRewards replaces it.
    /// </summary>
    public int maxItems = 12;
    /// <summary>
    /// Degrees applied per drag event with no smoothing; a frame that moves on both axes applies it
    /// twice.
    /// </summary>
    public float extraAngleRotateDrag = 5;
    /// <summary>
    /// Must be assigned before Awake, which subscribes to its drag events.
    /// </summary>
    public TouchHelper touchController;

    [Header("OThers")]
    public SpinRingEffect ringEffect;
    
    private static LuckyWheelController _instance;

    /// <summary>
    /// Finds the scene's controller on first access and caches it; while none exists the result
    /// stays null and the search repeats on each access.
    /// </summary>
    public static LuckyWheelController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LuckyWheelController>();
            }

            return _instance;
        }
    }

    private float anglePerItem;
    /// <summary>
    /// SetActive(false) clears this to refuse new spins and drags; a spin already running keeps
    /// going.
    /// </summary>
    private bool IsActive = true;
    
    private void Awake()
    {
        // anglePerItem is set here from maxItems, and again by InitRewards with the reward count.
        // With 12 items each slot is 30 degrees. A maxItems of zero makes this infinity.
        this.anglePerItem = 360f / this.maxItems;
        
        // The component listens to its own events, so raising EventWheelReadyForRotate starts a
        // random spin and the finish event has at least the logging handler.
        this.EventWheelRotateFinish_Post += this.Handle_EventWheelRotateFinish_Post;
        this.EventWheelReadyForRotate += this.Handle_EventWheelReadyForRotate;

        // Drag events nudge the wheel directly through HardRotateWheel rather than starting an
        // animated spin.
        this.touchController.OnTouchDragDown += this.OnTouchDragDown_Handle;
        this.touchController.OnTouchDragUp += this.OnTouchDragUp_Handle;
        this.touchController.OnTouchDragLeft += this.OnTouchDragLeft_Handle;
        this.touchController.OnTouchDragRight += this.OnTouchDragRight_Handle;
    }

    #region Touch Event Handles
    private void OnTouchSwipeDown_Handle(Touch touch)
    {
        bool IsTouchComeFromLeft = false;
        if (this.touchController.GetTouchHorizontalType(touch) == TouchHelper.TouchHorizontalType.Left)
        {
            IsTouchComeFromLeft = true;
        }

        bool IsClockWiseRotation = true;
        if (IsTouchComeFromLeft)
        {
            IsClockWiseRotation = false;
        }

        if (this.EventWheelReadyForRotate != null)
        {
            this.EventWheelReadyForRotate.Invoke(IsClockWiseRotation);
        }
    }

    private void OnTouchSwipeUp_Handle(Touch touch)
    {
        bool IsTouchComeFromLeft = false;
        if (this.touchController.GetTouchHorizontalType(touch) == TouchHelper.TouchHorizontalType.Left)
        {
            IsTouchComeFromLeft = true;
        }

        bool IsClockWiseRotation = true;
        if (!IsTouchComeFromLeft)
        {
            IsClockWiseRotation = false;
        }

        if (this.EventWheelReadyForRotate != null)
        {
            this.EventWheelReadyForRotate.Invoke(IsClockWiseRotation);
        }
    }

    private void OnTouchSwipeLeft_Handle(Touch touch)
    {
        bool IsTouchComeFromUp = false;
        if (this.touchController.GetTouchVerticalType(touch) == TouchHelper.TouchVerticalType.Up)
        {
            IsTouchComeFromUp = true;
        }

        bool IsClockWiseRotation = true;
        if (IsTouchComeFromUp)
        {
            IsClockWiseRotation = false;
        }

        if (this.EventWheelReadyForRotate != null)
        {
            this.EventWheelReadyForRotate.Invoke(IsClockWiseRotation);
        }
    }

    private void OnTouchSwipeRight_Handle(Touch touch)
    {
        bool IsTouchComeFromUp = false;
        if (this.touchController.GetTouchVerticalType(touch) == TouchHelper.TouchVerticalType.Up)
        {
            IsTouchComeFromUp = true;
        }

        bool IsClockWiseRotation = true;
        if (!IsTouchComeFromUp)
        {
            IsClockWiseRotation = false;
        }

        if (this.EventWheelReadyForRotate != null)
        {
            this.EventWheelReadyForRotate.Invoke(IsClockWiseRotation);
        }
    }

    /// <summary>
    /// The sign depends on which side of the world origin the finger is on. Across the four drag
    /// handlers, motion that circles the origin in the same sense gets the same sign. For example,
    /// moving down on the left, left in the upper half, up on the right, or right in the lower half
    /// all add extraAngleRotateDrag.
    /// </summary>
    private void OnTouchDragDown_Handle(Touch touch)
    {
        bool IsTouchComeFromLeft = false;
        if (this.touchController.GetTouchHorizontalType(touch) == TouchHelper.TouchHorizontalType.Left)
        {
            IsTouchComeFromLeft = true;
        }

        if (IsTouchComeFromLeft)
        {
            this.HardRotateWheel(this.extraAngleRotateDrag);
        }
        else
        {
            this.HardRotateWheel(this.extraAngleRotateDrag * -1);
        }
    }

    private void OnTouchDragUp_Handle(Touch touch)
    {
        bool IsTouchComeFromLeft = false;
        if (this.touchController.GetTouchHorizontalType(touch) == TouchHelper.TouchHorizontalType.Left)
        {
            IsTouchComeFromLeft = true;
        }

        if (IsTouchComeFromLeft)
        {
            this.HardRotateWheel(this.extraAngleRotateDrag * -1);
        }
        else
        {
            this.HardRotateWheel(this.extraAngleRotateDrag);
        }
    }

    private void OnTouchDragLeft_Handle(Touch touch)
    {
        bool IsTouchComeFromUp = false;
        if (this.touchController.GetTouchVerticalType(touch) == TouchHelper.TouchVerticalType.Up)
        {
            IsTouchComeFromUp = true;
        }

       
        if (IsTouchComeFromUp)
        {
            this.HardRotateWheel(this.extraAngleRotateDrag);
        }
        else
        {
            this.HardRotateWheel(this.extraAngleRotateDrag *-1);
        }
    }

    private void OnTouchDragRight_Handle(Touch touch)
    {
        bool IsTouchComeFromUp = false;
        if (this.touchController.GetTouchVerticalType(touch) == TouchHelper.TouchVerticalType.Up)
        {
            IsTouchComeFromUp = true;
        }

        if (IsTouchComeFromUp)
        {
            this.HardRotateWheel(this.extraAngleRotateDrag *-1);
        }
        else
        {
            this.HardRotateWheel(this.extraAngleRotateDrag);
        }
    }
    #endregion

    /// <summary>
    /// Applies the offset instantly to the current z angle; eulerAngles reads back normalized, so
    /// repeated nudges don't build up beyond one turn.
    /// </summary>
    private void HardRotateWheel(float extraAngle)
    {
        if (!IsActive)
        {
            return;
        }
        
        float finalAngle = this.wheelObject.transform.eulerAngles.z + extraAngle;
        this.wheelObject.transform.eulerAngles = new Vector3(0, 0, finalAngle);
    }

    /// <summary>
    /// Picks a slot uniformly and spins to it in the requested direction.
    /// </summary>
    private void Handle_EventWheelReadyForRotate(bool IsRotateWithClockwiseRotation)
    {
        if (!IsActive)
        {
            return;
        }
        
        int randomItem = this.GetRandomItem();
        
        if (IsRotateWithClockwiseRotation)
        {
            this.DoRotateWheelByClockWiseRotation(randomItem);
        }
        else
        {
            this.DoRotateWheelByAntiClockWiseRotation(randomItem);
        }
    }

    /// <summary>
    /// Same as the ready handler but always clockwise.
    /// </summary>
    public void DoRandomRotate()
    {
        if (!IsActive)
        {
            return;
        }
        
        int randomItem = this.GetRandomItem();
        this.DoRotateWheelByClockWiseRotation(randomItem);
    }
    
    /// <summary>
    /// The index isn't range-checked; an index past maxItems lands at index times anglePerItem,
    /// e.g. 13 with 30-degree slots gives 390, the same rest angle as slot 1.
    /// </summary>
    public void SpinWheel(int itemId)
    {
        if (!IsActive)
        {
            return;
        }
        
        this.DoRotateWheelByClockWiseRotation(itemId);
    }

    private void Handle_EventWheelRotateFinish_Post(int itemId)
    {
        Debug.Log("Receive itemid : " + itemId);
    }

    /// <summary>
    /// Reads the current angle first, so the delta carries the wheel from wherever it stands to an
    /// absolute end angle.
    /// </summary>
    public void DoRotateWheelByClockWiseRotation(int itemId)
    {
        if (!IsActive)
        {
            return;
        }
        
        float toAngle = this.GetAngleByItemIndex(itemId);
        float fromAngle = this.wheelObject.transform.eulerAngles.z;
        float finalAngle = this.GetAngleForClockwiseRotation(fromAngle, toAngle);
        
        this.StartCoroutine(this.Coroutine_RotateWheelToItemAngle(itemId, finalAngle));
    }
    
    public void DoRotateWheelByAntiClockWiseRotation(int itemId)
    {
        if (!IsActive)
        {
            return;
        }
        
        float toAngle = this.GetAngleByItemIndex(itemId);
        float fromAngle = this.wheelObject.transform.eulerAngles.z;
        float finalAngle = this.GetAngleForAntiClockwiseRotation(fromAngle, toAngle);
        
        this.StartCoroutine(this.Coroutine_RotateWheelToItemAngle(itemId, finalAngle));
    }

    /// <summary>
    /// Waits for the timed rotation so the finish event fires only after the wheel has been snapped
    /// to its end angle.
    /// </summary>
    private IEnumerator Coroutine_RotateWheelToItemAngle(int itemId, float rotateAngle)
    {
        Debug.Log("Lucky Wheel - Item index: " + itemId);
        
        yield return this.StartCoroutine(this.Coroutine_RotateWheelOnDuration(rotateAngle, this.durationRotate));

        if (this.EventWheelRotateFinish_Post != null)
        {
            this.EventWheelRotateFinish_Post.Invoke(itemId);
        }
    }

    private int GetRandomItem()
    {
        // The int overload of Random.Range excludes the upper bound, giving 0 to maxItems - 1.
        int randomItem = UnityEngine.Random.Range(0, this.maxItems);
        return randomItem;
    }

    /// <summary>
    /// With 12 slots, index 3 gives 90 degrees.
    /// </summary>
    private float GetAngleByItemIndex(int itemIndex)
    {
        float angle = itemIndex * this.anglePerItem;
        return angle;
    }

    /// <summary>
    /// The three steps reduce to toAngle - N*360 - extraRotateAngle - fromAngle, where N is
    /// extraRotationsOnOneTimeRotate, which yields a negative delta. With N = 5, extra 180, toAngle
    /// 90 and fromAngle 0, this is 90 - 1800 - 180 = -1890. The wheel makes five and a half turns
    /// in the negative direction and rests at -90, the same as 270.
    /// </summary>
    private float GetAngleForClockwiseRotation(float fromAngle, float toAngle)
    {
        float angleForRotate = toAngle + ((this.extraRotationsOnOneTimeRotate * 360) + this.extraRotateAngle);
        angleForRotate *= -1;
        angleForRotate += toAngle * 2;

        // Calculate prev rotate angle -> Reset wheel location
        if (fromAngle != 0)
        {
            // Subtracting the start angle turns the result into a delta from the current pose, so
            // start plus delta doesn't depend on where the wheel stood; skipping it at zero gives
            // the same value.
            angleForRotate -= fromAngle;
        }

        return angleForRotate;
    }
    
    /// <summary>
    /// Positive counterpart: toAngle + N*360 + extraRotateAngle - fromAngle. With the same numbers
    /// this is 90 + 1800 + 180 = 2070, resting at 270. With a 180 offset, both directions therefore
    /// stop at the same angle for a given slot.
    /// </summary>
    private float GetAngleForAntiClockwiseRotation(float fromAngle, float toAngle)
    {
        float angleForRotate = toAngle + ((this.extraRotationsOnOneTimeRotate * 360) + this.extraRotateAngle);

        // Calculate prev rotate angle -> Reset wheel location
        if (fromAngle != 0)
        {
            angleForRotate -= fromAngle;
        }
        
        return angleForRotate;
    }

    /// <summary>
    /// Eases from the start angle to start plus rotateAngle. Each frame the curve is sampled at
    /// elapsed/duration, in [0, 1), and scaled by rotateAngle, so a curve running from 0 to 1 spans
    /// the whole turn and values above 1 overshoot.
    /// </summary>
    private IEnumerator Coroutine_RotateWheelOnDuration(float rotateAngle, float rotateDuration)
    {
        float elapsedTime = 0;
        float startAngle = this.wheelObject.transform.eulerAngles.z;
        float angleByCurve = 0;
        float angleForRotate = 0;
        bool IsDisabledRingEffect = false;

        // The ring starts with the spin and is stopped once, on the first frame where progress
        // reaches one half.
        ringEffect.ActiveRing(0.2f);
        
        while (elapsedTime <  rotateDuration)
        {
            angleByCurve = this.curveRotate.Evaluate(elapsedTime / rotateDuration) * rotateAngle;
            angleForRotate = startAngle + angleByCurve;
            this.wheelObject.transform.eulerAngles = new Vector3(0, 0, angleForRotate);

            // Elapsed time advances after the pose is set, so the first frame shows the curve at
            // 0.
            elapsedTime += Time.deltaTime;

            if (!IsDisabledRingEffect)
            {
                if (elapsedTime / rotateDuration >= 0.5f)
                {
                    ringEffect.StopRing(1f);
                    IsDisabledRingEffect = true;
                }
            }
            
            yield return null;
        }

        // The last sampled frame stops short of progress 1 and the curve may not end at 1, so the
        // exact end angle is set here. With a duration of zero or less the loop is skipped and the
        // wheel jumps here at once.
        this.wheelObject.transform.eulerAngles = new Vector3(0, 0, rotateAngle + startAngle);
    }

    /// <summary>
    /// Sets the range of random picks and the slot angle to the reward count.
    /// </summary>
    public void InitRewards(int totalItems)
    {
        // Takes effect from the next spin; a running spin keeps the target it computed when it
        // started.
        this.maxItems = totalItems;
        this.anglePerItem = 360f / this.maxItems;
    }

    public void SetActive(bool enable)
    {
        IsActive = enable;
    }
}
