/*
 * Fades a full-screen image in, holds it, and fades it out, through the phases that TransitionBase
 * drives. Init finds the child Canvas and Image, turns on the shared transition camera, and stores
 * the Args, or a default Args when none are given. BeforeTransition raises alpha with the process
 * rate, CoreLogicStart holds the image opaque, and CoreLogicEnd runs the optional callback.
 * AfterTransition lowers alpha again, and Terminate clears it. Every phase writes through
 * ChangeAlpha, so Init must run first to set m_args and m_image.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class FadeTransiton : TransitionBase 
{
    /// <summary>
    /// Settings for one fade: tint color, seconds before and after the core step, and an optional
    /// callback for when the core step ends. The parameterless form gives black and zero seconds
    /// for both phases.
    /// </summary>
    public class Args
    {
        public Color Color = Color.black;
        public float BeforeTransitonSeconds;
        public float AfterTransitonSeconds;
        public Action EndCallback;
        public RenderMode m_CanvasRenderMode;

        public Args()
        {
        }

        public Args(Color color, float beforeTransitonSeconds, float afterTransitonSeconds)
        {
            Color = color;
            BeforeTransitonSeconds = beforeTransitonSeconds;
            AfterTransitonSeconds = afterTransitonSeconds;
            EndCallback = null;
        }

        public Args(Color color, float beforeTransitonSeconds, float afterTransitonSeconds, Action endCallback)
        {
            Color = color;
            BeforeTransitonSeconds = beforeTransitonSeconds;
            AfterTransitonSeconds = afterTransitonSeconds;
            EndCallback = endCallback;
        }
    }

    public const string PATH = "FadeTransition";

    private Canvas m_canvas;
    private Image m_image;
    Args m_args;

    /// <summary>
    /// A non-null args that is not an Args makes the cast throw InvalidCastException.
    /// </summary>
    public override void Init(object args)
    {
        m_canvas = gameObject.GetComponentInChildren<Canvas>();
        m_image = gameObject.GetComponentInChildren<Image>();

        SingletonMonoBehaviour<TransitionViewer>.Instance.TransitionCamera.enabled = true;

        if (args != null)
        {
            m_args = (Args)args;

            // Only an explicit Args switches the canvas to screen-space overlay; with null args
            // the canvas keeps the render mode it already had.
            m_canvas.renderMode = RenderMode.ScreenSpaceOverlay;

        }
        else
        {
            m_args = new Args();
        }

        ChangeAlpha(0f);
    }

    public override float GetBeforeTransitonSeconds()
    {
        return m_args.BeforeTransitonSeconds;
    }

    /// <summary>
    /// Alpha follows the rate directly: a rate of 0.5 gives a half-covered screen in the chosen
    /// color.
    /// </summary>
    public override void BeforeTransition(float processRate)
    {
        ChangeAlpha(processRate);
    }

    public override void CoreLogicStart()
    {
        ChangeAlpha(1f);
    }

    /// <summary>
    /// The callback runs while the image is still fully opaque, before the fade-out phase.
    /// </summary>
    public override void CoreLogicEnd()
    {
        if (m_args != null)
        {
            if (m_args.EndCallback != null)
            {
                m_args.EndCallback();
            }
        }
    }

    public override float GetAfterTransitionSeconds()
    {
        return m_args.AfterTransitonSeconds;
    }

    /// <summary>
    /// Mirrors BeforeTransition: a rate of 0.25 gives alpha 0.75, uncovering the screen as the rate
    /// grows.
    /// </summary>
    public override void AfterTransition(float processRate)
    {
        ChangeAlpha(1f - processRate);
    }

    public override void Terminate()
    {
        ChangeAlpha(0f);
    }

    /// <summary>
    /// Keeps the RGB of the configured color and replaces only alpha, so the tint stays the same
    /// through the whole fade.
    /// </summary>
    void ChangeAlpha(float alpha)
    {
        float r = m_args.Color.r;
        float g = m_args.Color.g;
        float b = m_args.Color.b;

        m_image.color = new Color(r, g, b, alpha);
    }
}
