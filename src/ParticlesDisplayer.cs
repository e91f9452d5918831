/*
 * Tints a RawImage through FlashColor, starting it transparent in Awake, and moves its
 * RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticlesDisplayer : MonoBehaviour
{
    public RectTransform imageTransform;

    [SerializeField] RawImage _rawImage;
    [SerializeField] FlashColor _flashColor;

    void Awake()
    {
        _flashColor.Init(_rawImage);
        SetFlashColor(Const.CustomColor.transparent);
    }
    
    public void SetFlashColor(Color color)
    {
        _flashColor.SetColorToRawImage(color);
    }

    public void ResetPosition()
    {
       // This resets the position relative to the anchors, while MoveToPosition sets the world
       // position.
       imageTransform.anchoredPosition = Vector2.zero;
    }

    public void MoveToPosition(Vector3 pos)
    {
        imageTransform.position = pos;
    }
}
