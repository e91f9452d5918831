/*
 * Damaging object that only caches its Animator on Awake; its damage list is set through the
 * DamagingObject methods.
 */
using UnityEngine;

public class Explosion : DamagingObject
{
    /***********************변수***********************/
    #region variables
    private Animator mAnimator;


    // 범위 공격 
    protected Collider2D[] mColliders = new Collider2D[20];


    #endregion

    /***********************메소드***********************/
    #region methods

    private void Awake()
    {
        mAnimator = GetComponent<Animator>();
    }

    #endregion
}
