using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What every Dialog&lt;T&gt; shares: the dialogs open now, in the order they were opened, and the
/// back key, which goes only to the most recently opened one that is still open.
/// </summary>
public abstract class Dialog : MonoBehaviour
{
    private static readonly List<Dialog> openDialogs = new List<Dialog>();
    private static BackKey backKey;

    /// <summary>
    /// Called when the back key is pressed while this is the top dialog. Closes it by default.
    /// </summary>
    public virtual void OnBackPressed()
    {
        SetOpen(false);
    }

    /// <summary>
    /// Opening activates the dialog's object, which runs its Awake the first time, and puts it on
    /// top; closing deactivates it.
    /// </summary>
    protected void SetOpen(bool open)
    {
        openDialogs.Remove(this);
        if (open)
        {
            openDialogs.Add(this);
            if (backKey == null)
            {
                backKey = new GameObject("DialogBackKey").AddComponent<BackKey>();
            }
        }
        gameObject.SetActive(open);
    }

    /// <summary>
    /// One reader of the back key for all dialogs, so a press reaches exactly one of them even
    /// when that one closes and uncovers another in the same frame.
    /// </summary>
    private class BackKey : MonoBehaviour
    {
        void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }
            // Dialogs destroyed or switched off by other means are no longer open.
            openDialogs.RemoveAll(dialog => dialog == null || !dialog.gameObject.activeInHierarchy);
            if (openDialogs.Count > 0)
            {
                openDialogs[openDialogs.Count - 1].OnBackPressed();
            }
        }
    }
}

/// <summary>
/// A dialog kept in the scene and shown on demand. Instance is InstanceManager's lookup (inactive
/// objects included, looked up again once destroyed, never created).
/// </summary>
public class Dialog<T> : Dialog where T : Dialog<T>
{
    public static T Instance
    {
        get { return InstanceManager<T>.Instance; }
    }

    public static void Open()
    {
        Instance.SetOpen(true);
    }

    public static void Close()
    {
        Instance.SetOpen(false);
    }

    /// <summary>
    /// Nothing to do here; subclasses extend it (base.Awake()).
    /// </summary>
    protected virtual void Awake()
    {
    }
}
