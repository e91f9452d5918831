/*
 * Plays a reward animation: between 1 and 10 pooled wealth icons fly from a start point to a
 * finish point along curved paths with random durations. The optional callback runs once, after
 * the last icon arrives.
 */
using System;
using System.Linq;
using JS;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyEffectCreator : Singleton<FlyEffectCreator> {

    public void ShowReward(WealthType wealthType, Vector3 StartPosition, Vector3 FinishPosition, int rewardAmount, float minDuration, float maxDuration, float delay = 0f, bool isIndependentUpdate = false, Action onComplete = null) {

        // Moves this container to the end of its siblings so the icons draw on top.
        this.gameObject.transform.SetAsLastSibling();

        // The icon count is clamped, so a reward of 250 shows 10 icons and 0 or less shows 1.
        int amount = Mathf.Clamp(rewardAmount, 1, 10);

        Sprite icon = Util.GetWealthIcon(wealthType);

        // The completion counter is shared by every path callback; onComplete fires when it
        // reaches amount.
        int completeCount = 0;
        for(int i = 0; i < amount; ++i) {
            GameObject flyEffect = PoolMgr.Get("FlyEffect", 10);
            flyEffect.transform.SetParent(this.transform, false);
            flyEffect.transform.position = StartPosition;

            flyEffect.GetComponent<Image>().sprite = icon;
            // Each icon is sized to 70% of its sprite's rect.
            flyEffect.GetComponent<RectTransform>().sizeDelta = icon.rect.size * 0.7f;

            DoPathAnimation(flyEffect.gameObject, StartPosition, FinishPosition, 
                                minDuration, maxDuration, delay, isIndependentUpdate,
                                () => {
                                    completeCount++;
                                    if(completeCount >= amount) {
                                        if(onComplete != null) {
                                            onComplete();
                                        }
                                    }
                                });
        }
    }

    //보물 상자 연출 참고
    private void DoPathAnimation(GameObject obj, Vector3 from, Vector3 to,
                                    float minDuration, float maxDuration, float delay, bool isIndependentUpdate,
                                    Action onComplete) {

        obj.SetActive(true);
        obj.transform.position = from;

        // Each icon gets its own duration between min and max, so the icons land at different
        // times.
        float dur = UnityEngine.Random.Range(minDuration, maxDuration);

        // The midpoint is shifted sideways by up to 40 units, so the Catmull-Rom path through the
        // three points curves to the left or right.
        Vector3 mid = (from + to) * 0.5f;
        Vector3[] arrPoint = new Vector3[] {
            from,
            mid + Vector3.right * UnityEngine.Random.Range(-1f, 1f) * 40,
            to
        };

        obj.transform.DOPath(arrPoint, dur, PathType.CatmullRom, PathMode.Sidescroller2D, 10)
                .SetEase(Ease.OutQuad)
                .SetDelay(delay)
                .SetUpdate(isIndependentUpdate)
                .OnComplete(() => {
                    // A finished icon is deactivated before the shared completion count is
                    // updated.
                    obj.SetActive(false);
                    if(onComplete != null) {
                        onComplete();
                    }
                });
    }
}
