// Stand-in for the Unity engine's UnityEngine.UI: Graphic (colour, shared default material),
// Image, Text, Selectable (interactable) and Button with its onClick event. Holders only: nothing
// is drawn; the host clicks a button by invoking onClick.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;
        private Material m_Material;

        public Color color = Color.white;

        // Unless one is set, every Graphic shares the one default UI material, as in Unity.
        public Material material
        {
            get { return m_Material != null ? m_Material : s_DefaultMaterial ?? (s_DefaultMaterial = new Material { name = "Default UI Material" }); }
            set { m_Material = value; }
        }

        internal static void ClearDefaultMaterial() { s_DefaultMaterial = null; }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
