/*
 * Base of the shop's package buttons (ad-skip, infinite speed-up). Init keeps the two callbacks a
 * subclass calls after a purchase (on success, and when the success popup is closed) and makes
 * the button's click start the purchase. A subclass draws its price, description and
 * bought-already state in UpdateUI and buys in OnBuyButtonClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class IAPProductButton : MonoBehaviour
{
    [SerializeField] protected Button _button;
    [SerializeField] protected GameObject _dim;
    [SerializeField] protected Text _description;
    [SerializeField] protected Text _price;

    protected Action m_OnBuySuccess;
    protected Action m_OnBuySuccessPopupClosed;

    /// <summary>
    /// Where the reward fly effect starts: the button's world position.
    /// </summary>
    public Vector2 CenterPos
    {
        get { return _button.transform.position; }
    }

    /// <summary>
    /// May be called again (GameSpeedUpPopup calls it on every Open): the callbacks are replaced
    /// and the click stays wired once.
    /// </summary>
    public void Init(Action onBuySuccess, Action onBuySuccessPopupClosed)
    {
        m_OnBuySuccess = onBuySuccess;
        m_OnBuySuccessPopupClosed = onBuySuccessPopupClosed;

        _button.onClick.RemoveListener(OnBuyButtonClicked);
        _button.onClick.AddListener(OnBuyButtonClicked);
    }

    public abstract void UpdateUI();

    public abstract void OnBuyButtonClicked();
}
