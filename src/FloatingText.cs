/*
 * Shows pooled floating text on a canvas. Each static Show method takes a pooled object, styles it
 * by type, and places it on screen from a world position. A DOTween sequence then moves it and
 * fades it out, and when the sequence completes the object goes back to the pool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FloatingText : MonoBehaviour {

    /// <summary>
    /// Color takes floats from 0 to 1, so the byte values are divided by 255.
    /// </summary>
    private static Color SHIELD_COLOR = new Color(2f / 255f, 184f / 255f, 200f / 255f);
    public enum _Type {
        Noti,
        HeroDamage,
        HeroMiss,
        HeroBloodSucking,
        HeroShieldDamage,
        EnemyDamage,
        Gold,
        SkillCost
    }

    [SerializeField] private Text _text;
    [SerializeField] private Outline _outline;
    [SerializeField] private CanvasGroup _canvasGroup;

    void Awake() {
        // The text does not block raycasts, so it does not intercept taps.
        _text.raycastTarget = false;
    }


    #region Static Method
    private static Transform sParent;

    /// <summary>
    /// Looks up the canvas by name and caches it. The lookup is retried while nothing is found, and
    /// it returns null if the canvas does not exist.
    /// </summary>
    private static Transform Parent {
        get {
            if(sParent == null) {
                GameObject go = GameObject.Find("FloatingTextCanvas");
                if(go != null) {
                    sParent = go.transform;
                }
            }
            return sParent;
        }
    }

    public static void ShowNoti(string str, Vector2?pos = null, bool isIndependentUpdate = false) {
        // With no position given, the notice starts from the world origin.
        Vector2 position = pos == null ? Vector2.zero : pos.Value;

        FloatingText fText = GetFloatingText(str, position, _Type.Noti);

        float d = Const.FloatingText.NotiDuration;

        Sequence seq = DOTween.Sequence();
        // A notice moves to an absolute local Y. When isIndependentUpdate is true, the sequence
        // ignores Time.timeScale.
        seq.Append(fText.transform.DOLocalMoveY(Const.FloatingText.NotiMoveY, d));
        seq.SetUpdate(isIndependentUpdate);
        
        AddFadeAndCallback(seq, fText, d);
    }

    /// <summary>
    /// 전투 화면에서 텍스트 떠오르는 것 보여주기
    /// </summary>
    public static void ShowDamage(string str, Vector2 position, _Type type) {
        FloatingText fText = GetFloatingText(str, position, type);

        float d = Const.FloatingText.DamageDuration;

        Sequence seq = DOTween.Sequence();
        // Damage text rises by a relative world Y offset from where it spawned.
        seq.Append(fText.transform.DOMoveY(Const.FloatingText.DamageMoveY, d).SetRelative());
        
        AddFadeAndCallback(seq, fText, d);
    }

    /// <summary>
    /// UI에서 텍스트 떠오르는 것 보여주기
    /// </summary>
    public static void ShowOnUI(string str, Vector2 uiPosition, _Type type) {
        // Converts the screen point to a world point, because GetFloatingText expects a world
        // position and converts it back to screen space.
        Vector2 position = Camera.main.ScreenToWorldPoint(uiPosition);

        FloatingText fText = GetFloatingText(str, position, type);

        float d = Const.FloatingText.GoldDuration;
        float relativeY = Const.FloatingText.GoldMoveY;
        Sequence seq = DOTween.Sequence();
        seq.Append(fText.transform.DOMoveY(relativeY, d).SetRelative());

        AddFadeAndCallback(seq, fText, d);
    }

    private static void AddFadeAndCallback(Sequence seq, FloatingText ft, float duration) {
        ft._canvasGroup.alpha = 1f;
        // The fade starts at 30% of the duration and takes the remaining 70%. For example, with a
        // 1 s duration it runs from 0.3 s to 1.0 s and ends together with the move.
        float t = 0.3f;

        seq.Insert(duration * t, ft._canvasGroup.DOFade(0f, duration * (1 - t)));

        seq.OnComplete(() => {
            Util.DestroyPooledObject(ft.gameObject);
        });
    }

    private static FloatingText GetFloatingText(string str, Vector2 position, _Type type) {
        Color fontColor = Color.black;
        Color outlineColor = Color.white;
        // These defaults apply to any type the switch does not handle.
        int fontSize = 40;

        switch(type) {
            case _Type.Noti: 
                fontColor = Color.black;
                fontSize = 60;
                break;

            case _Type.HeroDamage:
                fontColor = Color.red;
                break;

            case _Type.HeroMiss:
                fontColor = Color.blue;
                break;

            case _Type.HeroBloodSucking:
                fontColor = Color.green;
                break;

            case _Type.HeroShieldDamage: 
                fontColor = SHIELD_COLOR;
                break;

            case _Type.EnemyDamage:
                fontColor = Color.red;
                break;

            case _Type.SkillCost:
                fontColor = Color.red;
                fontSize = 80;
                break;
        }

        GameObject text = null;
        // Gold text comes from its own pooled prefab.
        if(type == _Type.Gold) {
            text = PoolMgr.Get("FloatingGold", 1);
        }else {
            text = PoolMgr.Get("FloatingText", 1);
        }
        text.name = type.ToString();
        text.transform.SetParent(Parent, false);
        text.transform.SetAsLastSibling();

        // The world position is converted to screen pixels and assigned directly as the
        // transform's position.
        Vector2 screenPos = Camera.main.WorldToScreenPoint(position);
        text.transform.position = screenPos;

        FloatingText fText = text.GetComponent<FloatingText>();
        fText._text.text = str;

        // Miss and notice text get the font for SystemLanguage.Unknown, and every other type gets
        // the English font.
        if(type.Equals(_Type.HeroMiss) || type.Equals(_Type.Noti)) {
            Lang.SetFont(fText._text, SystemLanguage.Unknown);
        }else {
            Lang.SetFont(fText._text, SystemLanguage.English);
        }

        //change font size, color according to type
        if(type != _Type.Gold) {
            fText._text.fontSize = fontSize;
            fText._text.resizeTextMaxSize = fontSize;
            fText._text.color = fontColor;

            fText._outline.effectColor = outlineColor;
        }

        return fText;
    }
    #endregion
}
