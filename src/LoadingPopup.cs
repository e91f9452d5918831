/*
 * A pooled loading overlay. Open takes an instance from the pool, parents it under the scene's
 * PopupManager and opens it. Close reverses this and returns the object to the pool.
 */
using JS;
using UnityEngine;

public class LoadingPopup : Popup
{
	private static PopupManager sManager;

	/// <summary>
	/// Found once and cached. Unity's null check treats a destroyed manager as null, so a new
	/// scene's manager is found again.
	/// </summary>
	private static PopupManager manager
	{
		get
		{
			if (sManager == null)
			{
				sManager = Object.FindObjectOfType<PopupManager>();
			}
			return sManager;
		}
	}

	public static LoadingPopup Open()
	{
		LoadingPopup popup = PoolMgr.Get("LoadingPopup").GetComponent<LoadingPopup>();
		popup.transform.SetParent(manager.transform, false);
		popup.Controller.manager = manager;
		popup.Controller.Open();
		return popup;
	}

	public void Close()
	{
		base.Controller.Close();
		// Unparents before returning to the pool so the pooled object does not stay under the
		// manager.
		base.transform.SetParent(null, false);
		Util.DestroyPooledObject(base.gameObject);
	}
}
