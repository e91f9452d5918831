/*
 * Shows a cooldown as an Image fill that drains from full to empty, and exposes OnCooltime so
 * callers can tell whether one is running; StartCooltime is ignored while one is active.
 */
using JS;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CooltimeUIController : MonoBehaviour
{
    private Image mCooltimeImage;
    public bool OnCooltime { get; private set; }
    // Use this for initialization
    void Awake()
    {
        mCooltimeImage = GetComponent<Image>();
        Init();
    }

    // Hiding the object stops the coroutine, so the cooltime ends with it.
    void OnDisable()
    {
        Init();
    }

    void Init()
    {
        mCooltimeImage.fillAmount = 0;
        OnCooltime = false;
    }

    public void StartCooltime(float cooltime)
    {
        if (!OnCooltime)
        {
            StartCoroutine(CoStartCooltime(cooltime));
        }
    }

    IEnumerator CoStartCooltime(float cooltime)
    {
        // Scaled time, so a zero time scale also pauses the cooldown.
        var endTime = Time.time + cooltime;
        OnCooltime = true;
        mCooltimeImage.fillAmount = 1;

        while (Time.time < endTime)
        {
            yield return null;
            // Remaining fraction: for a 3 second cooldown with 1 second left, the fill is about
            // 0.33.
            mCooltimeImage.fillAmount = (endTime - Time.time) / cooltime;
        }
        OnCooltime = false;
        mCooltimeImage.fillAmount = 0;
    }
}
