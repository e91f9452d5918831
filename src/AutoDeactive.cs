/*
 * Disables its own GameObject a set number of seconds after each time it is enabled.
 */
using UnityEngine;
/// <summary>
/// 자동 비활성화
/// </summary>
public class AutoDeactive : MonoBehaviour {
    /// <summary>
    /// 비활성화 될 때까지의 시간
    /// </summary>
    public float duration = 0f;

    void OnEnable() {
        Invoke("deactiveSelf", duration);
    }

    void deactiveSelf() {
        gameObject.SetActive(false);
    }
}
