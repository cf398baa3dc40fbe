using UnityEngine;

/// <summary>
/// Lazily resolved scene references. A cached reference is looked up again once it is destroyed or
/// inactive, because the active one may have been swapped; an inactive one stays when no active one
/// is found.
/// </summary>
public class Finder : InstanceManager<Finder>
{
	RectTransform _dotsParent;

	public RectTransform DotsParent
	{
		get
		{
			// Tag lookups only see active objects, so a tagged object that is currently inactive
			// is not found.
			if(_dotsParent == null || !_dotsParent.gameObject.activeInHierarchy)
			{
				_dotsParent = GameObject.FindGameObjectWithTag("DotsParent")?.GetComponent<RectTransform>() ?? _dotsParent;
			}
			return _dotsParent;
		}
	}

	private Canvas _worldSpaceCanvas;
	public Canvas WordSpaceWorldSpaceCanvas
	{
		get
		{
			if (_worldSpaceCanvas == null || !_worldSpaceCanvas.gameObject.activeInHierarchy)
			{
				_worldSpaceCanvas = GameObject.FindWithTag("WorldSpaceCanvas")?.GetComponent<Canvas>() ?? _worldSpaceCanvas;
			}
			return _worldSpaceCanvas;
		}
	}

	private Camera _mainCamera;
	public Camera MainCamera 
	{
		get
		{
			if (_mainCamera == null || !_mainCamera.gameObject.activeInHierarchy)
			{
				_mainCamera = GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>() ?? _mainCamera;
			}
			return _mainCamera;
		}
	}

	private NewRecordEffect _newRecordEffect;
	public NewRecordEffect NewRecordEffect
	{
		get
		{
			// Cached until destroyed. Unlike the tagged references, an inactive NewRecordEffect
			// stays cached.
			if (_newRecordEffect == null)
			{
				_newRecordEffect = FindObjectOfType<NewRecordEffect>().GetComponent<NewRecordEffect>();
			}

			return _newRecordEffect;
		}
	}
}
