/// <summary>
/// Runs one screen fade as a Unity coroutine, driven by an Args object that picks the fade kind,
/// waits and callbacks, and a ScreenFadeParameter that supplies the duration and colours. ExecFade
/// sets the FadeMaterials sorting order for the kind, then starts one of two paths. The colour fade
/// polls a flag on the material until it clears. The other path runs a starting material action,
/// the optional waits, the callback and inner coroutine, and finally an ending material action.
/// ExecFade needs the four-argument constructor, since it uses the MonoBehaviour and the fade
/// parameter that the two-argument one leaves unset.
/// </summary>
public class VideoFader {
    /// <summary>
    /// Fade options; the parameterless and callback-only constructors select FadeColor with zero
    /// waits and no mid-fade callback or coroutine.
    /// </summary>
    public class Args {
        public Args() {
            this.fadeKind = VideoFader.FadeKind.FadeColor;
            this.BeforeTime = 0f;
            this.AfterTime = 0f;
            this.fadeCallback = null;
            this.FadeCoroutine = null;
            this.fadeEndCallback = null;
        }

        public Args(System.Action _fadeEndCallback) {
            this.fadeKind = VideoFader.FadeKind.FadeColor;
            this.BeforeTime = 0f;
            this.AfterTime = 0f;
            this.fadeCallback = null;
            this.FadeCoroutine = null;
            this.fadeEndCallback = _fadeEndCallback;
        }

        public Args(VideoFader.FadeKind kind, float beforetime, float aftertime, System.Action callback, System.Func<System.Collections.IEnumerator> coroutine, System.Action endCallback) {
            this.fadeKind = kind;
            this.BeforeTime = beforetime;
            this.AfterTime = aftertime;
            this.fadeCallback = callback;
            this.FadeCoroutine = coroutine;
            this.fadeEndCallback = endCallback;
        }

        public VideoFader.FadeKind fadeKind;
        /// <summary>
        /// Seconds to wait after the starting material action in the in, out and dim sequence; zero
        /// or negative skips the wait, and the colour fade ignores it, as it does AfterTime,
        /// fadeCallback and FadeCoroutine.
        /// </summary>
        public float BeforeTime;
        public float AfterTime;
        public System.Action fadeEndCallback;
        public System.Action fadeCallback;
        public System.Func<System.Collections.IEnumerator> FadeCoroutine;
    }

    /// <summary>
    /// Duration and colours handed to the material; the one-argument constructor fades from opaque
    /// black to fully transparent.
    /// </summary>
    public class ScreenFadeParameter {
        public ScreenFadeParameter(float time) {
            this.fadeTime = time;
            this.beforeFadeColor = UnityEngine.Color.black;
            this.afterFadeColor = UnityEngine.Color.clear;
        }

        public ScreenFadeParameter(float time, UnityEngine.Color _beforeColor, UnityEngine.Color _afterColor) {
            this.fadeTime = time;
            this.beforeFadeColor = _beforeColor;
            this.afterFadeColor = _afterColor;
        }

        public UnityEngine.Color beforeFadeColor { get; private set; }

        public UnityEngine.Color afterFadeColor { get; private set; }

        public float fadeTime { get; private set; }
    }

    public enum FadeKind {
        FadeIn = 0,
        FadeOut = 1,
        FadeColor = 2,
        FadeDim = 3,
    }

    /// <summary>
    /// Black at 0.8 alpha, with a fully transparent black counterpart below.
    /// </summary>
    public static readonly UnityEngine.Color DEFAULT_DIM_COLOR = new UnityEngine.Color(0f, 0f, 0f, 0.8f);
    public static readonly UnityEngine.Color DEFAULT_DIM_CLEAR = new UnityEngine.Color(0f, 0f, 0f, 0f);
    public FadeMaterials fadeMaterial;
    private VideoFader.Args args;
    private UnityEngine.MonoBehaviour m_behaviour;
    private VideoFader.ScreenFadeParameter FadeParam;

    public VideoFader(FadeMaterials _fadeMaterial, VideoFader.Args _args) {
        this.fadeMaterial = _fadeMaterial;
        this.args = _args;
    }

    public VideoFader(FadeMaterials _fadeMaterial, VideoFader.ScreenFadeParameter param, VideoFader.Args _args, UnityEngine.MonoBehaviour behaviour) {
        this.fadeMaterial = _fadeMaterial;
        this.args = _args;
        this.FadeParam = param;
        this.m_behaviour = behaviour;
    }

    /// <summary>
    /// Each kind first sets the material's sorting order, 500 for FadeIn and FadeOut and 1 for
    /// FadeDim and FadeColor, before the fade starts. Values outside the four kinds yield a single
    /// frame and do nothing.
    /// </summary>
    public System.Collections.IEnumerator ExecFade() {
        switch (this.args.fadeKind) {
            // FadeIn passes the material's FadeOut as the starting action and FadeIn as the ending
            // one; FadeOut swaps them.
            case VideoFader.FadeKind.FadeIn: {
                this.fadeMaterial.SetSortingOrder(500);
                yield return this.m_behaviour.StartCoroutine(this.ExecuterFadeInOut(this.fadeMaterial.FadeOut, this.fadeMaterial.FadeIn));
                break;
            }
            case VideoFader.FadeKind.FadeOut: {
                this.fadeMaterial.SetSortingOrder(500);
                yield return this.m_behaviour.StartCoroutine(this.ExecuterFadeInOut(this.fadeMaterial.FadeIn, this.fadeMaterial.FadeOut));
                break;
            }
            // Dim starts with the material's FadeIn and ends with FadeDim.
            case VideoFader.FadeKind.FadeDim: {
                this.fadeMaterial.SetSortingOrder(1);
                yield return this.m_behaviour.StartCoroutine(this.ExecuterFadeInOut(this.fadeMaterial.FadeIn, this.fadeMaterial.FadeDim));
                break;
            }
            case VideoFader.FadeKind.FadeColor: {
                this.fadeMaterial.SetSortingOrder(1);
                yield return this.m_behaviour.StartCoroutine(this.ExecuterFadeColor());
                break;
            }
            default: {
                yield return null;
                break;
            }
        }
    }

    /// <summary>
    /// Starts the material's colour fade and yields one frame at a time until the FadeColor bit of
    /// m_FadeFlag clears. Unlike the in and out sequence, it leaves fadeEndCallback set afterwards,
    /// so reused Args fire it again.
    /// </summary>
    private System.Collections.IEnumerator ExecuterFadeColor() {
        this.fadeMaterial.FadeColor(this.FadeParam.beforeFadeColor, this.FadeParam.afterFadeColor, this.FadeParam.fadeTime);
        while ((0 != (this.fadeMaterial.m_FadeFlag & FadeMaterials.UpdateFadeFlags.FadeColor))) {
            yield return null;
        }
        if (null != this.args.fadeEndCallback) {
            this.args.fadeEndCallback();
        }
    }

    /// <summary>
    /// Example with BeforeTime 0.5 and AfterTime 0: the starting action runs with fadeTime. The
    /// coroutine then waits 0.5 seconds, calls fadeCallback and waits for FadeCoroutine to finish.
    /// It skips the after wait, calls fadeEndCallback, and runs the ending action.
    /// </summary>
    private System.Collections.IEnumerator ExecuterFadeInOut(System.Action<float> beforeFadeAction, System.Action<float> afterFadeAction) {
        beforeFadeAction(this.FadeParam.fadeTime);
        if (0f < this.args.BeforeTime) {
            yield return new UnityEngine.WaitForSeconds(this.args.BeforeTime);
        }
        if (null != this.args.fadeCallback) {
            this.args.fadeCallback();
            // Both callbacks are cleared after firing, so running ExecFade again with the same
            // Args skips them.
            this.args.fadeCallback = null;
        }
        if (null != this.args.FadeCoroutine) {
            yield return this.m_behaviour.StartCoroutine(this.args.FadeCoroutine());
        }
        if (0f < this.args.AfterTime) {
            yield return new UnityEngine.WaitForSeconds(this.args.AfterTime);
        }
        if (null != this.args.fadeEndCallback) {
            this.args.fadeEndCallback();
            this.args.fadeEndCallback = null;
        }
        // The ending action runs last, after fadeEndCallback has already fired.
        afterFadeAction(this.FadeParam.fadeTime);
    }
}
