/*
 * Coroutine that downloads an image, decodes it into a new texture and passes a sprite to the
 * callback, or null after a download or decode error. Nonzero width and height crop the sprite
 * rect from the texture's bottom-left corner, with the pivot at zero.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class NetworkUtils {
    public static IEnumerator LoadImageFromUrl(string url, UnityAction<Sprite> callback = null, int width = 0, int height = 0) {
        using WWW imageURLWWW = new WWW(url);
        yield return imageURLWWW;
        Texture2D texture = new Texture2D(2, 2);
        if(TextUtil.Empty(imageURLWWW.error) && texture.LoadImage(imageURLWWW.bytes)){
            Sprite s = new Sprite ();
            s = Sprite.Create (texture, new Rect(0, 0, width > 0 ? width : texture.width, height > 0 ? height : texture.height), Vector2.zero);
            if(callback != null) callback.Invoke(s);
            yield break;
        }
        Object.Destroy(texture);
        if(callback != null) callback.Invoke(null);
        yield return null;
    }
}
