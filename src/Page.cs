/*
 * Generic base for view controllers that receive a DATA value; Init hands it to the subclass's
 * OnInit.
 */
using UnityEngine;

public abstract class Page<PAGE, DATA> : JS.ViewController where PAGE : Page<PAGE, DATA>
{
	#region Other Methods

	public void Init(DATA data)
	{
		OnInit(data);
	}

	protected abstract void OnInit(DATA data);
	
	#endregion
}
