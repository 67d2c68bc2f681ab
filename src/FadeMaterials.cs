/*
 * Fades a colour from a start to an end value over a set time, on this object's Renderer material
 * or on a UI Graphic, whichever m_Graphic selects. The public fade methods go through StartFade or
 * FadeColor into BeginFade, which stores the start and end colours, the time and the running flag,
 * and writes the start colour at once. Update then lerps by elapsed time each frame and clears the
 * flag when the end is reached. Starting a fade replaces whatever fade was running. DOFadeDim and
 * DOFadeDimClear tween the material with DOTween instead and leave this state alone.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Fades this object's renderer material, or its UI graphic, in Update. m_FadeFlag holds the fade
/// that is running and goes back to NONE when it ends.
/// </summary>
public class FadeMaterials : MonoBehaviour
{
    /// <summary>
    /// Marked as flags, but each fade sets exactly one value and Update only tests for NONE.
    /// </summary>
    [System.Flags]
    public enum UpdateFadeFlags
    {
        NONE = 0,
        FadeIn = 1,
        FadeOut = 2,
        FadeColor = 4,
    }

    /// <summary>
    /// The same flags under the name the callers also use.
    /// </summary>
    public static class FadeFlag
    {
        public const UpdateFadeFlags NONE = UpdateFadeFlags.NONE;
    }

    /// <summary>
    /// 暗幕の透明度
    /// </summary>
    const float DimAlpha = 0.8f;

    /// <summary>
    /// Setting it to NONE from outside freezes the colour where it is, since Update then returns
    /// early.
    /// </summary>
    public UpdateFadeFlags m_FadeFlag = UpdateFadeFlags.NONE;

    Graphic m_Graphic;
    Color m_FromColor;
    Color m_ToColor;
    float m_FadeTime;
    float m_Elapsed;

    Material FadeMaterial
    {
        get
        {
            var rend = GetComponent<Renderer>();
            // Null when no Renderer is attached; fades with a Graphic set never reach this.
            return rend != null ? rend.material : null;
        }
    }

    public Texture MainTexture
    {
        get { return FadeMaterial.mainTexture; }
        set { FadeMaterial.mainTexture = value; }
    }

    public void SetColor(Color color)
    {
        FadeMaterial.color = color;
    }

    public void SetSortingOrder(int order)
    {
        GetComponent<Renderer>().sortingOrder = order;
    }

    public void FadeIn(float time)
    {
        StartFade(null, UpdateFadeFlags.FadeIn, 1f, time);
    }

    public void FadeOut(float time)
    {
        StartFade(null, UpdateFadeFlags.FadeOut, 0f, time);
    }

    public void FadeDim(float time)
    {
        // Reuses the FadeOut flag with the current alpha as start, so alpha 0 rises to 0.8 and
        // alpha 1 falls to 0.8.
        StartFade(null, UpdateFadeFlags.FadeOut, DimAlpha, time);
    }

    public void FadeInUI(float time)
    {
        StartFade(GetComponent<Graphic>(), UpdateFadeFlags.FadeIn, 1f, time);
    }

    /// <summary>
    /// UIならGraphic、それ以外はマテリアルをフェードアウト
    /// </summary>
    public void FadeOutForType(float time)
    {
        // When GetComponent finds no Graphic, m_Graphic is null and the material fades instead.
        StartFade(GetComponent<Graphic>(), UpdateFadeFlags.FadeOut, 0f, time);
    }

    public void FadeColor(Color before, Color after, float time)
    {
        // Cleared so a Graphic left from FadeInUI or FadeOutForType does not redirect this fade
        // away from the material.
        m_Graphic = null;
        BeginFade(UpdateFadeFlags.FadeColor, before, after, time);
    }

    public void DOFadeDim(float time)
    {
        // Runs through DOTween outside Update; an Update fade still running writes the colour each
        // frame over this tween.
        FadeMaterial.DOFade(DimAlpha, time);
    }

    public void DOFadeDimClear(float time)
    {
        FadeMaterial.DOFade(0f, time);
    }

    void StartFade(Graphic graphic, UpdateFadeFlags flag, float alpha, float time)
    {
        m_Graphic = graphic;
        var from = CurrentColor;
        var to = from;
        // FadeIn always starts from alpha 0; other fades start from the current alpha, and RGB
        // stays the current colour's.
        from.a = flag == UpdateFadeFlags.FadeIn ? 0f : from.a;
        to.a = alpha;
        BeginFade(flag, from, to, time);
    }

    void BeginFade(UpdateFadeFlags flag, Color from, Color to, float time)
    {
        m_FadeFlag = flag;
        m_FromColor = from;
        m_ToColor = to;
        m_FadeTime = time;
        m_Elapsed = 0f;
        // Written at once so the start colour shows before the first Update tick.
        CurrentColor = from;
    }

    Color CurrentColor
    {
        get { return m_Graphic != null ? m_Graphic.color : FadeMaterial.color; }
        set
        {
            if (m_Graphic != null)
            {
                m_Graphic.color = value;
            }
            else
            {
                FadeMaterial.color = value;
            }
        }
    }

    void Update()
    {
        if (m_FadeFlag == UpdateFadeFlags.NONE)
        {
            return;
        }

        m_Elapsed += Time.deltaTime;
        // A time of zero or less jumps to the end colour on the next Update; time 0.5 with 0.2
        // elapsed gives rate 0.4.
        float rate = m_FadeTime > 0f ? Mathf.Clamp01(m_Elapsed / m_FadeTime) : 1f;
        CurrentColor = Color.Lerp(m_FromColor, m_ToColor, rate);
        if (rate >= 1f)
        {
            // Cleared only after the final colour is written, so the end value is exact.
            m_FadeFlag = UpdateFadeFlags.NONE;
        }
    }
}
