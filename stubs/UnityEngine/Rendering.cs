// Stand-in for the Unity engine's rendering holders: Renderer, SpriteRenderer, MeshRenderer,
// Sprite, Texture2D (with ImageConversion), Material, SortingLayer, Canvas, CanvasGroup and the GUI
// calls used by OnGUI. Nothing is drawn; they hold the values the game sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingLayerID;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { width = 2; height = 2; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // LoadImage takes PNG or JPEG data (told by its signature) and leaves the texture blank.
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return data != null && (data.Length >= 4 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G'
                || data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF);
        }
    }

    // Nothing is drawn, so a sprite keeps no pixels, rectangle or pivot.
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : null };
        }
    }

    // Holds the colours set (ThemeApply's gradient); a float property is read by nothing.
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { return m_Colors.TryGetValue(name, out Color v) ? v : Color.white; }
    }

    // Layer ids are handed out in the order names are first asked for ("Default" is 0).
    public static class SortingLayer
    {
        private static readonly List<string> s_Names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            int i = s_Names.IndexOf(name);
            if (i >= 0) return i;
            s_Names.Add(name);
            return s_Names.Count - 1;
        }

        public static string IDToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : ""; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public int sortingLayerID;
        public bool overrideSorting;

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class GUIStyle { }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
    }
}
