// Stand-in for TextMesh Pro: TMP_Text holding its text (colour and sorting come from the
// base/renderer), TextMeshProUGUI for UI and TextMeshPro for the 3-D text on bombs and coins.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text
    {
        // the MeshRenderer beside it (added when missing)
        public Renderer renderer
        {
            get { return GetComponent<Renderer>() ?? gameObject.AddComponent<MeshRenderer>(); }
        }

        public int sortingLayerID
        {
            get { return renderer.sortingLayerID; }
            set { renderer.sortingLayerID = value; }
        }

        public int sortingOrder
        {
            get { return renderer.sortingOrder; }
            set { renderer.sortingOrder = value; }
        }
    }
}
