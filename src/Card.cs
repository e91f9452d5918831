/*
 * Shows one buff choice as a card. Init blanks the text, shows the back sprite, fades it in and
 * starts a flip that swaps in the buff's name, description and face sprite halfway through. A
 * click passes the card to the delegate given to Init, and only when that delegate returns true
 * does the card shake, fade out and start the particle overlay. Reset restores the scale and
 * rotation left by these tweens before the card is pooled again.
 */
using DG.Tweening;
using JS;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 카드 선택 팝업(CardSelectPopup) 위에 붙어서 실제 선택을 담당하는 카드
/// </summary>
[RequireComponent(typeof(Image))]
public class Card : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; it drives the localization keys, the face sprite name and the
    /// Const.buffValues lookup.
    /// </summary>
    public BuffType buff { get; private set; }

    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _description;

    /// <summary>
    /// 카드가 선택되었을 시 실행할 delegate (param으로 자기자신)
    /// </summary>
    private Func<Card, bool> m_onCardSelected;

    /// <summary>
    /// Clears transform state left by the flip and shake tweens; CardSelectPopup calls it before
    /// returning the card to the pool.
    /// </summary>
    public void Reset()
    {
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
    }

    public void Init(BuffType buffType, Func<Card, bool> onCardSelected)
    {
        buff = buffType;

        m_onCardSelected = onCardSelected;

        // Init mode empties the labels so no text from a previous use shows on the card back
        // during the first half of the flip.
        SetText(true);

        _icon.sprite = Rsc.GetSprite("card_back");
        DOFade(1f, 0.1f);

        Rotate(Const.Animation.CardRotationDuration);
    }

    void Rotate(float duration)
    {
        // The flip has two equal halves: a duration of 0.6 gives a 0.3 second turn from 0 to 90
        // degrees about Y, then another from 90 to 180.
        float halfDuration = duration * 0.5f;

        var sequence = DOTween.Sequence()
            .Append(transform.DORotate(new Vector3(0, 90, 0), halfDuration).OnComplete(() => // rotate to 90 degrees
            {
                SetText();

                // Sprite names come from the lowercased enum name, so Attack gives card_attack.
                var buffName = buff.ToString().ToLower();
                var spriteName = string.Format("card_{0}", buffName);
                _icon.sprite = Rsc.GetSprite(spriteName);

                // At 90 degrees the card is edge-on, so the face is swapped unseen; the negative X
                // scale mirrors it so it reads correctly while the second half turns it to 180.
                transform.localScale = new Vector3(-1, 1, 1);
            }))
            .Append(transform.DORotate(new Vector3(0, 180, 0), halfDuration).OnComplete(() =>
            {
                // After 180 degrees, resetting both scale and rotation to identity shows the same
                // unmirrored face with no turn left over.
                transform.localScale = new Vector3(1, 1, 1);
                transform.rotation = Quaternion.identity;
            }));
    }

    void SetText(bool init = false)
    {
        if (init)
        {
            _name.text = string.Empty;
            if (_description != null)
            {
                _description.text = string.Empty;
            }
        }
        else
        {
            Lang.Set(_name, string.Format("card_name_{0}", buff));

            // 설명의 경우 context popup에서는 표시 안하기 때문에, null 체크해줌.
            if (_description != null)
            {
                var descriptionKey = string.Format("card_description_{0}", buff);
                // Buff types not listed here keep the empty description set during Init.
                switch (buff)
                {
                    case BuffType.Attack:
                    case BuffType.Defense:
                    case BuffType.Gold:
                    case BuffType.Bloodsucking:
                    case BuffType.Push:
                        {
                            // The buff value is shown as a percent: a value of 0.15 is multiplied
                            // to 15 before Util.Float2Int makes it an int for the format argument.
                            var value = Util.Float2Int(Const.buffValues[buff] * 100);
                            Lang.Set(_description, descriptionKey, value);
                            break;
                        }
                    case BuffType.Heal:
                        {
                            Lang.Set(_description, descriptionKey);
                            break;
                        }
                }
            }
        }
    }

    public void OnClicked()
    {
        // 카드 선택 delegate 실행
        if (m_onCardSelected != null)
        {
            // The delegate decides whether this click counts; the popup returns false once a card
            // has been chosen, so later clicks play no animation.
            bool ret = m_onCardSelected.Invoke(this);
            if (ret)
            {
                StartCoroutine(SelectCoroutine());
            }
        }
    }

    IEnumerator SelectCoroutine()
    {
        // 흔들흔들
        transform.DOShakeScale(0.3f, 0.2f, 10, 90f);
        // Waits for the 0.3 second shake to end before fading.
        yield return YieldInstructionCache.WaitForSeconds(0.3f);

        // 사라짐
        DOFade(0f, 0.5f);

        //파티클 오버레이
        OverlayParticles.ShowContinuousParticles(transform.position);
    }

    /// <summary>
    /// Only the icon and the name fade; the description label is not tweened here.
    /// </summary>
    void DOFade(float endValue, float duration)
    {
        _icon.DOFade(endValue, duration);
        _name.DOFade(endValue, duration);
    }
}
