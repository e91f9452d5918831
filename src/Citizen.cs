/*
 * Background walker that appears at a random x between 4.4 and 7.5, tweens to x -5.5 over 3 to 5.5
 * seconds, and is destroyed 0.1 s after arriving.
 */
using UnityEngine;
using DG.Tweening;

public class Citizen : MonoBehaviour
{
    private float mDuration;

    private void Awake()
    {
        this.gameObject.transform.position = new Vector3(Random.Range(4.4f, 7.5f), 0.6f, 0.0f);
    }

    // Start is called before the first frame update
    void Start()
    {
        mDuration = Random.Range(3.0f, 5.5f);
        this.transform.DOMoveX(-5.5f, mDuration);
        Destroy(this.gameObject, mDuration + 0.1f);
        
    }
}
