using JS;
using UnityEngine;

public class LoadingPopup : Popup
{
	private static PopupManager sManager;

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
		GameObject obj = PoolMgr.Get("LoadingPopup");
		LoadingPopup component = obj.GetComponent<LoadingPopup>();
		component.transform.SetParent(manager.transform, false);
		component.Controller.manager = manager;
		component.Controller.Open();
		return component;
	}

	public void Close()
	{
		base.Controller.Close();
		base.transform.SetParent(null, false);
		Util.DestroyPooledObject(base.gameObject);
	}
}
