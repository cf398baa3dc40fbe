/*
 * Runs the targeting mode for a selected help item. Show opens a description panel and cover,
 * turns off map touch and subscribes to LeanTouch finger events. While a finger is down,
 * OnFingerSet draws markers over the affected cells: square offsets for HELPS1, the row for HELPS2
 * and the column for HELPS3. On release, OnFingerUp clears the markers, destroys those cells
 * through MapManager, plays an effect and reports through the stored callback. HELPS4 uses an OK
 * button instead of a tap, and Hide reverses what Show set up.
 */
using Lean.Touch;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpHandler : InstanceManager<HelpHandler>, IScreenEventsHandler
{
	public CoverItem coverItem;

	public GameObject descriptionPanel;

	public TextMeshProUGUI desriptionText;

	public Button desriptionCloseBtn;

	public Button desriptionOKBtn;

	public GameObject bombExplosionEffect;

	public GameObject missileRowEffect;

	public GameObject missileColumnEffect;

	public LeanTouch leanTouchObj;

	/// <summary>
	/// Holds the target markers spawned through SpawnerManager. The list is emptied on every finger
	/// update and on release.
	/// </summary>
	private List<GameObject> shadowBlockList = new List<GameObject>();

	private Action<bool> OnComplete;

	private bool isCancelable = true;

	private void Awake()
	{
		descriptionPanel.SetActive(value: false);
		coverItem.Hide();
		desriptionOKBtn.gameObject.SetActive(value: false);
		desriptionOKBtn.onClick.AddListener(OnOkBtnClicked);
		desriptionCloseBtn.onClick.AddListener(OnCloseBtnClicked);
	}

	private void OnEnable()
	{
		OnScreenShow();
	}

	public void SetEnabledLeanTouch(bool isEnabled, bool delayOneFrame = true)
	{
		// The LeanTouch object toggles at once, but the subscription change may be deferred. A
		// deferred change still pending is dropped, so the latest call decides.
		StopAllCoroutines();
		leanTouchObj.gameObject.SetActive(isEnabled);
		if (delayOneFrame)
		{
			StartCoroutine(_SetEnabledLeanTouch(isEnabled));
			return;
		}
		if (isEnabled)
		{
			LeanTouch.OnFingerSet += OnFingerSet;
			LeanTouch.OnFingerUp += OnFingerUp;
		}
		else
		{
			LeanTouch.OnFingerSet -= OnFingerSet;
			LeanTouch.OnFingerUp -= OnFingerUp;
		}
	}

	private IEnumerator _SetEnabledLeanTouch(bool isEnabled)
	{
		// The deferred change happens at the end of the current frame. Show takes this path, while
		// Hide uses the immediate path below.
		yield return new WaitForEndOfFrame();
		if (isEnabled)
		{
			LeanTouch.OnFingerSet += OnFingerSet;
			LeanTouch.OnFingerUp += OnFingerUp;
		}
		else
		{
			LeanTouch.OnFingerSet -= OnFingerSet;
			LeanTouch.OnFingerUp -= OnFingerUp;
		}
	}

	private void OnFingerUp(LeanFinger finger)
	{
		// HELPS4 and the enum's zero value skip cell destruction, so a release then leaves the
		// panel open.
		if (InstanceManager<HelpsManager>.Instance.CurrentHelp != HELPS.HELPS4 && InstanceManager<HelpsManager>.Instance.CurrentHelp != 0)
		{
			ClearShadowBlock();
			ApplyDestroyBlocks(finger);
		}
	}

	private void ApplyDestroyBlocks(LeanFinger finger)
	{
		// Converts the finger to a world point on the camera's near plane, then to grid indexes: x
		// is the column (dimension 1) and y is the row (dimension 0).
		Vector2 indexesByPos = InstanceManager<MapManager>.Instance.GetIndexesByPos(finger.GetWorldPosition(InstanceManager<Finder>.Instance.MainCamera.near, InstanceManager<Finder>.Instance.MainCamera));
		// A release outside the grid does nothing at all: no callback fires and the panel stays
		// open.
		if (!(indexesByPos.x < 0f) && !(indexesByPos.y < 0f) && !(indexesByPos.x >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(1)) && !(indexesByPos.y >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(0)))
		{
			List<Vector2> list = new List<Vector2>();
			// HELPS1, and any other value reaching here, uses the square offsets; rows and columns
			// replace them below.
			Vector2[] dragonPowerRange = InstanceManager<HelpsManager>.Instance.dragonPowerRange;
			switch (InstanceManager<HelpsManager>.Instance.CurrentHelp)
			{
			case HELPS.HELPS2:
				dragonPowerRange = InstanceManager<HelpsManager>.Instance.lineRange;
				break;
			case HELPS.HELPS3:
				dragonPowerRange = InstanceManager<HelpsManager>.Instance.columnRange;
				break;
			}
			Vector2[] array = dragonPowerRange;
			foreach (Vector2 vector in array)
			{
				// Each offset is added to the tapped cell, and results off the grid are dropped,
				// so cells near an edge give a shorter list.
				Vector2 vector2 = indexesByPos + vector;
				if (!(vector2.x < 0f) && !(vector2.y < 0f) && !(vector2.x >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(1)) && !(vector2.y >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(0)))
				{
					list.Add(vector2);
				}
			}
			if (list.Count > 0)
			{
				// The effect is anchored at the middle kept cell. For example, with 3 cells it
				// uses index 1, and with 4 cells it uses index 2.
				Vector2 vector3 = list[list.Count / 2];
				switch (InstanceManager<HelpsManager>.Instance.CurrentHelp)
				{
				case HELPS.HELPS1:
					PlayExplosionEffect(bombExplosionEffect, InstanceManager<MapManager>.Instance.GridTransforms[(int)vector3.y, (int)vector3.x]);
					InstanceManager<MapManager>.Instance.ApplyDestroyHelps(list, 0.02f);
					GlobalEventTrigger.TriggerEvent_OnExplosionBombItem(new OnExplosionBombItem());
					OneTracker.Instance.TriggerEvent("HELP_BOMB_APPLY");
					break;
				case HELPS.HELPS2:
					PlayExplosionEffect(missileRowEffect, InstanceManager<MapManager>.Instance.GridTransforms[(int)vector3.y, (int)vector3.x]);
					InstanceManager<MapManager>.Instance.ApplyDestroyHelps(list, 0.5f);
					GlobalEventTrigger.TriggerEvent_OnUseMissile(new OnUseMissile());
					OneTracker.Instance.TriggerEvent("HELP_MISSLE_ROW_APPLY");
					break;
				case HELPS.HELPS3:
					PlayExplosionEffect(missileColumnEffect, InstanceManager<MapManager>.Instance.GridTransforms[(int)vector3.y, (int)vector3.x]);
					InstanceManager<MapManager>.Instance.ApplyDestroyHelps(list, 0.5f);
					GlobalEventTrigger.TriggerEvent_OnUseMissile(new OnUseMissile());
					OneTracker.Instance.TriggerEvent("HELP_MISSLE_COLUMN_APPLY");
					break;
				}
			}
			if (OnComplete != null)
			{
				// The callback runs even when no cell was in range; it gets true only if at least
				// one cell was affected.
				OnComplete(list.Count > 0);
			}
			// A non-cancelable session stays open for another tap after a hit.
			if (isCancelable)
			{
				Hide();
			}
		}
	}

	private void OnFingerSet(LeanFinger finger)
	{
		// Markers from the previous finger position are removed first, so only the current target
		// shows, and a finger off the grid shows none.
		ClearShadowBlock();
		Vector2 indexesByPos = InstanceManager<MapManager>.Instance.GetIndexesByPos(finger.GetWorldPosition(InstanceManager<Finder>.Instance.MainCamera.near, InstanceManager<Finder>.Instance.MainCamera));
		if (indexesByPos.x < 0f || indexesByPos.y < 0f || indexesByPos.x >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(1) || indexesByPos.y >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(0))
		{
			return;
		}
		switch (InstanceManager<HelpsManager>.Instance.CurrentHelp)
		{
		case HELPS.HELPS1:
			HandleSquareSelect(indexesByPos);
			break;
		case HELPS.HELPS2:
			HandleLineSelect(indexesByPos);
			break;
		case HELPS.HELPS3:
			HandleColumnSelect(indexesByPos);
			break;
		}
	}

	private void HandleSquareSelect(Vector2 indexes)
	{
		Vector2[] dragonPowerRange = InstanceManager<HelpsManager>.Instance.dragonPowerRange;
		foreach (Vector2 vector in dragonPowerRange)
		{
			Vector2 vector2 = indexes + vector;
			if (!(vector2.x < 0f) && !(vector2.y < 0f) && !(vector2.x >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(1)) && !(vector2.y >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(0)))
			{
				GameObject gameObject = InstanceManager<SpawnerManager>.Instance.Instantiate(InstanceManager<HelpsManager>.Instance.dragonTargetSegment);
				gameObject.transform.SetParent(base.transform);
				gameObject.transform.position = InstanceManager<MapManager>.Instance.GridTransforms[(int)vector2.y, (int)vector2.x].position;
				// Drawn one sorting order above the world-space canvas, so markers appear over the
				// board.
				gameObject.GetComponent<SpriteRenderer>().sortingOrder = InstanceManager<Finder>.Instance.WordSpaceWorldSpaceCanvas.sortingOrder + 1;
				shadowBlockList.Add(gameObject);
			}
		}
	}

	private void HandleLineSelect(Vector2 index)
	{
		// This check repeats the caller's bounds test, so it never triggers when called from
		// OnFingerSet.
		if (index.y < 0f || index.x < 0f || index.x >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(1) || index.y >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(0))
		{
			ClearShadowBlock();
			return;
		}
		// Marks every column of the tapped row.
		for (int i = 0; i < InstanceManager<MapManager>.Instance.GridTransforms.GetLength(1); i++)
		{
			GameObject gameObject = InstanceManager<SpawnerManager>.Instance.Instantiate(InstanceManager<HelpsManager>.Instance.dragonTargetSegment);
			gameObject.transform.SetParent(base.transform);
			gameObject.transform.position = InstanceManager<MapManager>.Instance.GridTransforms[(int)index.y, i].position;
			gameObject.GetComponent<SpriteRenderer>().sortingOrder = InstanceManager<Finder>.Instance.WordSpaceWorldSpaceCanvas.sortingOrder + 1;
			shadowBlockList.Add(gameObject);
		}
	}

	private void HandleColumnSelect(Vector2 index)
	{
		if (index.y < 0f || index.x < 0f || index.x >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(1) || index.y >= (float)InstanceManager<MapManager>.Instance.GridTransforms.GetLength(0))
		{
			ClearShadowBlock();
			return;
		}
		// Marks every row of the tapped column.
		for (int i = 0; i < InstanceManager<MapManager>.Instance.GridTransforms.GetLength(0); i++)
		{
			GameObject gameObject = InstanceManager<SpawnerManager>.Instance.Instantiate(InstanceManager<HelpsManager>.Instance.dragonTargetSegment);
			gameObject.transform.SetParent(base.transform);
			gameObject.transform.position = InstanceManager<MapManager>.Instance.GridTransforms[i, (int)index.x].position;
			gameObject.GetComponent<SpriteRenderer>().sortingOrder = InstanceManager<Finder>.Instance.WordSpaceWorldSpaceCanvas.sortingOrder + 1;
			shadowBlockList.Add(gameObject);
		}
	}

	private void PlayExplosionEffect(GameObject effectPrefab, Transform parent)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(effectPrefab);
		Transform transform = gameObject.transform;
		// Takes x and y from the cell but keeps the prefab's own z. The effect is not parented to
		// the cell.
		transform.position = new Vector3(parent.position.x, parent.position.y, transform.position.z);
	}

	private void ClearShadowBlock()
	{
		foreach (GameObject shadowBlock in shadowBlockList)
		{
			InstanceManager<SpawnerManager>.Instance.Destroy(shadowBlock.gameObject);
		}
		shadowBlockList.Clear();
	}

	public void SetEnabledInteractivePanel(bool isEnabled)
	{
		// The two flags are inverted: an active help panel turns map touch off, and closing it
		// turns map touch back on.
		InstanceManager<MapManager>.Instance.SetEnabledTouch(!isEnabled);
	}

	private void OnCloseBtnClicked()
	{
		// When the session is not cancelable, the close button is ignored.
		if (isCancelable)
		{
			Hide();
			InstanceManager<MapManager>.Instance.DisableDelayHelps();
			if (OnComplete != null)
			{
				OnComplete(obj: false);
			}
		}
	}

	private void OnOkBtnClicked()
	{
		// OK always reports true and does not check isCancelable.
		Hide();
		InstanceManager<MapManager>.Instance.DisableDelayHelps();
		if (OnComplete != null)
		{
			OnComplete(obj: true);
		}
		OneTracker.Instance.TriggerEvent("HELP_CHANGE_APPLY");
	}

	public void Show(string message, Action<bool> onComplete, bool cancelable = true)
	{
		// Hiding first unsubscribes the finger handlers immediately. Otherwise the deferred
		// subscription below would attach a second copy when Show is called twice.
		Hide();
		isCancelable = cancelable;
		SetEnabledInteractivePanel(isEnabled: true);
		SetEnabledLeanTouch(isEnabled: true);
		descriptionPanel.SetActive(value: true);
		// The OK button starts hidden each time and is shown only for HELPS4.
		desriptionOKBtn.gameObject.SetActive(value: false);
		coverItem.Show();
		desriptionText.text = message;
		// The callback is replaced on every Show and is not cleared by Hide.
		OnComplete = onComplete;
		if (InstanceManager<HelpsManager>.Instance.CurrentHelp == HELPS.HELPS4)
		{
			desriptionOKBtn.gameObject.SetActive(value: true);
		}
	}

	public void Hide()
	{
		SetEnabledInteractivePanel(isEnabled: false);
		// Unsubscribes at once, and StopAllCoroutines inside also cancels a deferred subscription
		// that a Show in the same frame left pending.
		SetEnabledLeanTouch(isEnabled: false, delayOneFrame: false);
		descriptionPanel.SetActive(value: false);
		coverItem.Hide();
	}

	public void OnScreenShow()
	{
	}

	public void OnScreenHide()
	{
		Hide();
	}
}
