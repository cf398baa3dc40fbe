/*
 * Makes a UI element follow the pointer while dragged, then tween back inside the parent canvas,
 * snapped to the left or right edge by the sign of x and clamped vertically. Sizes are measured
 * once in Start, and the element's Button, if any, is non-interactable mid-drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public static class ComponentExtensions {
     /// <summary>
     /// Adds a component of type T to the same GameObject only when none is found.
     /// </summary>
     public static T GetOrAddComponent<T>(this Component child) where T: Component {
         T result = child.GetComponent<T>();
         if (result == null) {
             result = child.gameObject.AddComponent<T>();
         }
         return result;
     }
     
     public static RectTransform rectTransform(this Component comp) {
         return comp.GetOrAddComponent<RectTransform>();
     }
 }

public class UIChatHead : MonoBehaviour, IDragHandler, IEndDragHandler {
    
    [SerializeField]
    public Canvas parentCanvas;
    

    private Bounds cameraSize;
    private RectTransform rectTransform;
    private Bounds uiSize;
    private Bounds canvasBounds;
    private Button cacheButton;

    public float edgeMargin = 30f;
	
	private void Start() {
        cameraSize = GetCameraSize(Camera.main);
        rectTransform = GetComponent<RectTransform>();
        
        // Bounds centred at zero make extents half the width and height, used by the clamps as
        // offsets from the parent's origin.
        canvasBounds = new Bounds(Vector3.zero, new Vector3(parentCanvas.rectTransform().rect.width, parentCanvas.rectTransform().rect.height));
        
		uiSize = new Bounds(Vector3.zero, new Vector3 (rectTransform.rect.width, rectTransform.rect.height));
        cacheButton = GetComponent<Button>();

        GetComponent<RectTransform>().DOLocalMove(GetEndPosition(), 0.2f).SetEase(Ease.OutQuint);
    }
	
	public void OnDrag(PointerEventData eventData) {
        // Killing running tweens first stops an earlier follow or snap-back tween from competing
        // with this one.
        transform.DOKill();
        transform.DOMove(Input.mousePosition, 0.3f).SetEase(Ease.OutQuint);
        SetActiveButton(false);
	}
    
    public void OnEndDrag(PointerEventData eventData) {
        transform.DOKill();
        GetComponent<RectTransform>().DOLocalMove(GetEndPosition(), 0.2f).SetEase(Ease.OutQuint);
        SetActiveButton(true);
    }

    private void SetActiveButton(bool enable)
    {
        if (cacheButton == null) return;
        cacheButton.interactable = enable;
    }

    private Vector3 GetEndPosition()
    {
        Vector3 localPos = GetComponent<RectTransform>().localPosition;
        localPos.y = GetClampedPositionY(localPos.y);
        localPos.x = GetClampedPositionX(localPos.x);
        return localPos;
    }

    private float GetClampedPositionY(float posY)
    {
        // A canvas 1920 high and an element 200 high limit y to the range -860 to 860.
        float minY = -canvasBounds.extents.y + uiSize.extents.y;
        float maxY =  canvasBounds.extents.y - uiSize.extents.y;
        posY = Mathf.Clamp(posY, minY, maxY);
        return posY;
    }
    private float GetClampedPositionX(float posX)
    {
        bool isRight = posX > 0 ? true : false;
        // The element overhangs the edge by edgeMargin: canvas width 1080, element width 200 and
        // margin 30 give 540 - 100 + 30 = 470, negated on the left.
        posX = canvasBounds.extents.x - uiSize.extents.x + edgeMargin;
        if(!isRight)
            posX*=-1; 
        return posX;
    }

    public Bounds GetCameraSize(Camera cam)
    {
        // orthographicSize is half the view height, so size 5 at aspect 2 gives a 10 by 20 box
        // centred on the camera.
        float verticalSize = 2.0f * cam.orthographicSize;
        float horizontalSize = verticalSize * cam.aspect;
        Bounds bounds = new Bounds(cam.transform.position, new Vector3(horizontalSize, verticalSize));
        return bounds;
    }

}
