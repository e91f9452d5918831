/*
 * Offers buff cards for the player to pick one. Open builds a shuffled list of buff types,
 * filtered by game mode and earlier picks, and creates the first Const.OptionCardCount of them as
 * pooled Card objects; when auto attack is on, a timer clicks a random card once it runs out. Each
 * card reports clicks through OnCardSelected, which accepts only the first one per opening, stops
 * the timer and starts WaitAndClose. That coroutine closes the popup, hands the chosen card to the
 * caller's callback and returns every card to the pool.
 */
using JS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardSelectPopup : Popup
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Transform _cardsTr;
    [SerializeField]
    private TimerGauge _timerGauge;

    private List<Card> mCards = new List<Card>();
    private Action<Card> m_OnCardSelected;
    /// <summary>
    /// Reset on each Open; it keeps a second card from being accepted, whether chosen by click or
    /// by the timer.
    /// </summary>
    private bool mWasCardSelected;

    private Coroutine mTimerCoroutine;
    public void Open(GameMode gameMode, List<BuffType> oldBuffs, Action<Card> onCardSelected)
    {
        m_OnCardSelected = onCardSelected;

        mWasCardSelected = false;

        Lang.Set(_title, "select_card_popup_title");

        Controller.Open();

        const int cardCount = Const.OptionCardCount;
        var newBuffTypes = GetOptionBuffTypes(gameMode, oldBuffs);
        // AddCards indexes the list up to the count, so the filtered list must hold at least
        // Const.OptionCardCount types.
        AddCards(newBuffTypes, cardCount);
        if (Data.AutoAttackOn)
        {
            _timerGauge.gameObject.SetActive(true);
            mTimerCoroutine = StartCoroutine(CoUpdateTimerGauge());
        }
        else
        {
            _timerGauge.gameObject.SetActive(false);
            mTimerCoroutine = null;
        }
    }

    /// <summary>
    /// 하단 카드 개수만큼 자식 카드 추가
    /// </summary>
    /// <param name="buffTypes"></param>
    /// <param name="count"></param>
    void AddCards(List<BuffType> buffTypes, int count)
    {
        for (int i = 0; i < count; i++)
        {
            var card = AddCard(buffTypes[i]);
            mCards.Add(card);
        }
    }

    List<BuffType> GetOptionBuffTypes(GameMode gameMode, List<BuffType> oldBuffs)
    {
        // 버프타입 제거
        var buffTypeArray = Enum.GetValues(typeof(BuffType));
        var buffTypes = new List<BuffType>();
        for (int i = 0; i < buffTypeArray.Length; i++)
        {
            buffTypes.Add((BuffType)buffTypeArray.GetValue(i));
        }

        // In soul tower mode gold is dropped, and push is dropped once earlier picks already hold
        // Const.SoulTower.MaxPushBuffCount of it; with a cap of 2, two past push picks remove it.
        if (gameMode.Equals(GameMode.SoulTower))
        {
            buffTypes.Remove(BuffType.Gold); // 소울타워에선 획득량이 없음

            var pastPushTypes = oldBuffs.FindAll(x => x.Equals(BuffType.Push));
            if (pastPushTypes.Count >= Const.SoulTower.MaxPushBuffCount)
            {
                buffTypes.Remove(BuffType.Push);
            }
        }

        // 버프타입 섞기
        var count = buffTypes.Count;
        // Shuffles with 100 random pair swaps; swapping an index with itself leaves the list
        // unchanged.
        for (int i = 0; i < 100; i++)
        {
            var firstIndex = UnityEngine.Random.Range(0, count);
            var secondIndex = UnityEngine.Random.Range(0, count);
            var temp = buffTypes[firstIndex];
            buffTypes[firstIndex] = buffTypes[secondIndex];
            buffTypes[secondIndex] = temp;
        }

        return buffTypes;
    }

    Card AddCard(BuffType buffType)
    {
        var cardObj = PoolMgr.Get("Card", 1);
        cardObj.name = string.Format("{0} Card", buffType);

        // Parenting without keeping world position lets the layout under _cardsTr place the card,
        // and SetAsLastSibling keeps the cards in creation order.
        cardObj.transform.SetParent(_cardsTr, false);
        cardObj.transform.SetAsLastSibling();

        var card = cardObj.GetComponent<Card>();
        card.Init(buffType, OnCardSelected);
        return card;
    }

    public bool OnCardSelected(Card card)
    {
        try
        {
            // Stopping the timer first keeps it from clicking a card after a manual pick.
            if(mTimerCoroutine != null)
            {
                StopCoroutine(mTimerCoroutine);
                mTimerCoroutine = null;
            }
        }
        catch (Exception e)
        {

        }

        // True only for the first selection after Open; the card uses this to decide whether to
        // play its select animation.
        var ret = !mWasCardSelected;
        if (!mWasCardSelected)
        {
            mWasCardSelected = true;
            // 선택시 1.5초 후 닫기
            StartCoroutine(WaitAndClose(card));

            SoundMng.instance.PlayEfx(SoundType.Efx_CardSelect);
        }

        return ret;
    }

    IEnumerator WaitAndClose(Card card)
    {
        // The delay lets the card's shake and fade play before the popup closes.
        yield return YieldInstructionCache.WaitForSeconds(Const.Animation.CardPopupCloseBeforeDelay);

        Controller.Close();

        if (m_OnCardSelected != null)
        {
            // The callback runs after Close but before ClearCards, so the card passed is still
            // live during the call.
            m_OnCardSelected(card);
        }

        ClearCards();
    }

    void ClearCards()
    {
        foreach (var card in mCards)
        {
            // Reset before pooling so the next use starts with no leftover scale or rotation.
            card.Reset();
            Util.DestroyPooledObject(card.gameObject);
        }
        mCards.Clear();
    }

    IEnumerator CoUpdateTimerGauge()
    {
        // Unscaled time keeps the countdown running at real speed even when the time scale is
        // changed or zero.
        var duration = Const.AutoSkipDuration;
        var startTime = Time.unscaledTime;
        float elapsedTime = 0f;

        do
        {
            elapsedTime = Time.unscaledTime - startTime;
            // Fill falls from 1 toward 0 and can dip slightly below 0 on the last frame; with a 5
            // second duration, 2 seconds in gives 0.6.
            var fillAmount = 1f - (elapsedTime / duration);
            _timerGauge.UpdateGauge(fillAmount);
            yield return YieldInstructionCache.WaitForEndOfFrame;
        } while (elapsedTime < duration);

        var cardIndex = UnityEngine.Random.Range(0, mCards.Count);
        // Going through the card's OnClicked uses the same acceptance path as a tap.
        mCards[cardIndex].OnClicked();
    }
}
