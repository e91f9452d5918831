/*
 * Flashes sprites by setting _FlashColor and _FlashAmount on a flash material loaded from
 * Resources. Init chooses the renderers, Start gives them that material, and Blink runs a
 * coroutine that alternates the flash colour with transparent, restarting any blink in progress. A
 * RawImage can also be registered and coloured directly through SetColorToRawImage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JS;

public class FlashColor : MonoBehaviour
{
    /// <summary>
    /// Alpha doubles as the flash strength: 0.8 for the flash, and 0 for transparent, which clears
    /// it.
    /// </summary>
    private static readonly Color flashColor    = new Color( 1f, 1f, 1f, 0.8f );
    private static readonly Color transparent   = new Color( 1f, 1f, 1f, 0f );

    const int Count         = 3;
    const float Duration1   = 0.05f;
    const float Duration2   = 0.05f;

    /// <summary>
    /// Loaded on first use and cached for every instance.
    /// </summary>
    static Material sFlashMaterial = null;
    static Material flashMaterial
    {
        get
        {
            if( sFlashMaterial == null )
            {
                sFlashMaterial = Resources.Load<Material>( "DefaultColorFlash" );
            }
            return sFlashMaterial;
        }
    }

    List<SpriteRenderer> mRenderers = new List<SpriteRenderer>();
    Coroutine mCoroutine            = null;

    #region 생성 시
    public void Init( SpriteRenderer render )
    {
        mRenderers.Clear();
        mRenderers.Add( render );
    }

    /// <summary>
    /// Keeps the caller's list object itself, so later changes to that list show up here.
    /// </summary>
    public void Init( List<SpriteRenderer> renderers )
    {
        mRenderers  = renderers;
    }

    /// <summary>
    /// Materials are assigned only here, so Init has to run before Start; renderers registered
    /// afterwards keep their own material.
    /// </summary>
    void Start()
    {
        mRenderers.ForEach
        (
            r =>
            {
                r.material = flashMaterial;
            }
        );
    }
    #endregion 생성 시

    #region 외부 호출
    public void InitColor()
    {
        SetFlashColor( transparent );
    }

    public void Blink()
    {
        Blink( flashColor, Count, Duration1, Duration2 );
    }

    public void Blink( Color color, int count = Count, float duration1 = Duration1, float duration2 = Duration2 )
    {
        if( mCoroutine != null )
        {
            StopCoroutine( mCoroutine );
        }
        mCoroutine = StartCoroutine( CoBlink( color, count, duration1, duration2 ) );
    }
    #endregion 외부 호출

    #region 깜빡임
    /// <summary>
    /// With the defaults, a blink is 3 cycles of 0.05 s on and 0.05 s off, about 0.3 s in all,
    /// ending transparent.
    /// </summary>
    IEnumerator CoBlink( Color color, int count, float duration1, float duration2 )
    {
        for( int i = 0; i < count; i++ )
        {
            SetFlashColor( color );
            yield return YieldInstructionCache.WaitForSeconds( duration1 );

            SetFlashColor( transparent );
            yield return YieldInstructionCache.WaitForSeconds( duration2 );
        }

        // Cleared so the next Blink has nothing to stop.
        mCoroutine = null;
    }

    /// <summary>
    /// With toRawImage set, the renderers are skipped and only the RawImage's material changes.
    /// </summary>
    void SetFlashColor( Color color, bool toRawImage = false )
    {
        if( toRawImage == true )
        {
            mRawImage.material.SetColor( "_FlashColor", color );
            mRawImage.material.SetFloat( "_FlashAmount", color.a );
        }
        else
        {
            mRenderers.ForEach
            (
                r =>
                {
                    r.material.SetColor( "_FlashColor", color );
                    r.material.SetFloat( "_FlashAmount", color.a );
                }
            );
        }
    }
    #endregion 깜빡임

    #region For RawImage
    RawImage mRawImage;

    public void Init( RawImage rawImage )
    {
        mRawImage   = rawImage;
    }

    public void SetColorToRawImage( Color color )
    {
        SetFlashColor( color, true );
    }
    #endregion For RawImage
}
