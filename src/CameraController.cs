/*
 * Keeps the camera x trailing the hero by an offset of Util.px2wd_x(160), smoothly each LateUpdate
 * or at once through FixPosition, and fades a dim sprite in and out.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : JS.Singleton<CameraController> 
{
	Transform tr;

	[SerializeField]
	SpriteRenderer _dim;
	Vector3 p = new Vector3();
	void Awake()
	{
		tr = GetComponent<Transform>();
	}
	
	void LateUpdate () 
	{
		float heroPosX = Hero.Inst.transform.position.x;
		p = tr.position;

		// Covers a share deltaTime*3 of the gap each frame, about 5% at 60 frames per second.
		p.x = Mathf.Lerp(tr.position.x, heroPosX - Util.px2wd_x(160), Time.deltaTime*3.0f);
		tr.position = p;
	}

	public void FixPosition()
	{
		float heroPosX = Hero.Inst.transform.position.x;
		p = tr.position;

		p.x = heroPosX - Util.px2wd_x(160);
		tr.position = p;
	}

	public void FadeOutIn() 
	{
		Sequence seq = DOTween.Sequence();
		// Full dim over 2 s, hold 1 s, clear over 1 s: 4 s in all.
		seq.Append(_dim.DOFade(1, 2.0f));
		seq.AppendInterval(1.0f);
		seq.Append(_dim.DOFade(0, 1.0f));
	}
}
