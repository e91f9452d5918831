/*
 * Optionally spawns four townsfolk prefabs at start, and scrolls three background layers left by
 * different distances.
 */
using UnityEngine;
using DG.Tweening;
public class Background : MonoBehaviour
{
	public GameObject OverObj;
	public GameObject Back1Obj;
	public GameObject Back2Obj;
	[SerializeField]
	private bool showCitizen = true;



	void Start()
	{
		if (showCitizen)
		{
			Instantiate(Resources.Load("Citizen01"));
			Instantiate(Resources.Load("Citizen02"));
			Instantiate(Resources.Load("Citizen03"));
			Instantiate(Resources.Load("Citizen04"));
		}
	}

	/// <summary>
	/// Each layer's tween lasts duration + 3 seconds. The layers move 2, 1 and 0.5 units, and any
	/// layer left unset is skipped.
	/// </summary>
	public void Move(float duration)
	{
		if (OverObj != null)
			OverObj.transform.DOMoveX(OverObj.transform.position.x - 2f, duration + 3).SetEase(Ease.OutQuint);
		if (Back1Obj != null)
			Back1Obj.transform.DOMoveX(Back1Obj.transform.position.x - 1f, duration + 3).SetEase(Ease.OutQuint);
		if (Back2Obj != null)
			Back2Obj.transform.DOMoveX(Back2Obj.transform.position.x - 0.5f, duration + 3).SetEase(Ease.OutQuint);
	}
}
