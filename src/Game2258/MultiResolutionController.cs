/*
 * Fits the dots panel to a 1200 by 1200 reference. Narrower panels are scaled down, and any
 * leftover width or height is halved and applied as offsets on the bottom-left corner.
 */
using UnityEngine;
namespace Game2258
{
    public class MultiResolutionController : InstanceManager<MultiResolutionController>, IOrderable
    {
        public RectTransform dotsParentPanel;
        public void Init()
        {
            float edgeX = 1200;
            float edgeY = 1200;
            Debug.Log("size of dots parent: " + dotsParentPanel.rect.width);
            Debug.Log("right edge: " + edgeX);

            float diffX = dotsParentPanel.rect.width - edgeX;
            Debug.Log("diff X: " + diffX);
            float baseScale = 1f;
            // Example: width 900 gives scale 0.75. With height 1600, diffY is 1600 - 900 = 700, so
            // offsetMin.y becomes 350.
            if (diffX <= 0)
            {
                baseScale = dotsParentPanel.rect.width / edgeX;
                dotsParentPanel.localScale = Vector3.one * baseScale;
                diffX = 0;
            }

            float diffY = dotsParentPanel.rect.height - edgeY * baseScale;
            Debug.Log("diff Y : " + diffY);

            Vector2 newOffset = dotsParentPanel.offsetMin;
            if (diffY > 0)
            {
                newOffset.y = diffY * 0.5f;
            }
            newOffset.x = diffX * 0.5f;
            dotsParentPanel.offsetMin = newOffset;
        }
    }
}
