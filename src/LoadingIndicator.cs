/*
 * Shows a spinning loading graphic and drives its lifecycle from caller-supplied callbacks. Open
 * copies the callbacks from Args, activates the graphic, and runs a start callback or start
 * coroutine before a spin coroutine. The spin lasts while IsLoadingCallback returns true, then ten
 * more seconds, then runs EndCallback and Close. Close either hides the graphic at once or fades
 * the Image alpha out with iTween, depending on hideType. State records Show and Fade bits and
 * returns to Close when the graphic is hidden or the fade finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingIndicator : MonoBehaviour
{
    /// <summary>
    /// Close is zero, so IsClose only holds when no bit is set.
    /// </summary>
    public IndicatorFlag   State;
    private event Action         StartCallback;
    private event Func<IEnumerator> StartAsyncCallback = null;
    private event Action         EndCallback;
    private event Action         UpdateCallback;
    private Func<bool>     IsLoadingCallback = null;

    public GameObject      LoadingGO;
    public SpriteType      spriteType;
    private float          IndicatorSpeed;

    private event Action<bool>   SpriteChangeCallback;

    /// <summary>
    /// Seconds the spin keeps running after the loading callback reports done, before OnEnd.
    /// </summary>
    private const float EndTime          = 10f;
    /// <summary>
    /// Degrees per second passed to Rotate; at 60 fps one frame turns about -8.3 degrees.
    /// </summary>
    private const float BaseLoadingSpeed = -500f;

    public HideType hideType = HideType.Default;

    public enum SpriteType
    {
        SpriteRenderer = 0,
        Image,
    }
    
    public enum HideType
    {
        Default = 0,
        FadeOut,
    }

    [Flags]
    public enum IndicatorFlag
    {
        Close = 0,
        Show  = 1 << 0,
        Fade  = 1 << 1,
    }

    public class Args
    {
        public Func<IEnumerator>  StartAsync = null;
        public Action             StartCallback;
        public Action             EndCallback;
        public Action             UpdateCallback;
        public Func<bool>         IsLoadingCallback = null;
        public Action<bool>       SpriteChangeCallback;
        public float              IndicatorSpeed;
        public HideType           hideType;
        public Args()
        {
        }

        public Args(Action startcallback, Action updatecallback, Action endcallback, Func<bool> isLoadingcallback, Action<bool> spriteChangeCallback, HideType type = HideType.Default)
        {
            StartCallback = startcallback;
            EndCallback = endcallback;
            UpdateCallback = updatecallback;
            IsLoadingCallback = isLoadingcallback;
            SpriteChangeCallback = spriteChangeCallback;
            IndicatorSpeed = BaseLoadingSpeed;
            hideType = type;
        }

        /// <summary>
        /// Leaves IndicatorSpeed at 0, so the graphic does not rotate, and leaves hideType at
        /// Default.
        /// </summary>
        public Args(Func<IEnumerator> startasync)
        {
            StartAsync = startasync;
            StartCallback = null;
        }
    }

    public bool IsClose
    {
        get { return State == IndicatorFlag.Close; }
    }

    public void Prepare()
    {
        if (LoadingGO.activeSelf)
        {
            LoadingGO.SetActive(false);
        }

        State = IndicatorFlag.Close;
        
        StartCallback = null;
        EndCallback = null;
        UpdateCallback = null;
        IsLoadingCallback = null;
    }

    /// <summary>
    /// Clears the callbacks after hiding. With FadeOut, State stays Fade until FadeComplete runs,
    /// and a second Close during the fade returns before touching anything.
    /// </summary>
    public void Close()
    {
        switch (hideType)
        {
            case HideType.Default:
                if (LoadingGO.activeSelf)
                {
                    LoadingGO.SetActive(false);
                }
                State = IndicatorFlag.Close;
                break;
            case HideType.FadeOut:
            {
                if ((State & IndicatorFlag.Fade) == IndicatorFlag.Fade)
                {
                    return;
                }
                if (LoadingGO.activeSelf)
                {
                    FadeOut();
                }
                break;
            }
        }
        hideType = HideType.Default;
        
        StartCallback = null;
        EndCallback = null;
        UpdateCallback = null;
        IsLoadingCallback = null;
    }

    /// <summary>
    /// A null args keeps whatever callbacks are still stored, while Prepare and Close clear most of
    /// them. setAlpha(1) undoes any earlier fade before the graphic is shown.
    /// </summary>
    public void Open(Args args)
    {
        if (args != null)
        {
            StartCallback = args.StartCallback;
            StartAsyncCallback = args.StartAsync;
            EndCallback = args.EndCallback;
            UpdateCallback = args.UpdateCallback;
            IsLoadingCallback = args.IsLoadingCallback;
            IndicatorSpeed = args.IndicatorSpeed;
            SpriteChangeCallback = args.SpriteChangeCallback;
            hideType = args.hideType;
            setAlpha(1);
        }

        if (!LoadingGO.activeSelf)
        {
            LoadingGO.SetActive(true);
            SetSpriteEnabled(true);
        }
        OnStart();
        // With StartAsync set, OnStart leaves the spin to OnStartAsync, so one spin loop runs.
        if (StartAsyncCallback != null)
            StartCoroutine(OnStartAsync());
    }
    
    private void OnStart()
    {
        if (StartCallback != null)
    	    StartCallback();
        
        if (StartAsyncCallback == null)
            StartCoroutine(LoadingAnimation());
    }
    
    /// <summary>
    /// Waits for the caller's coroutine to finish before the spin starts.
    /// </summary>
    IEnumerator OnStartAsync()
    {
        yield return StartCoroutine(StartAsyncCallback());
        yield return StartCoroutine(LoadingAnimation());
    }

    /// <summary>
    /// EndCallback runs before Close clears it.
    /// </summary>
    private void OnEnd()
    {
        if (EndCallback != null)
            EndCallback();
        
        Close();
    }

    public void ForceStop()
    {
        // Stops the running spin (and any start-async) coroutine, so it cannot end a later open.
        StopAllCoroutines();
        Prepare();
    }

    public void HideIndicator()
    {
        LoadingGO.SetActive(false);
    }

    /// <summary>
    /// Inverted: enabled true hides the sprite, while the callback receives the value as passed.
    /// Nothing happens while LoadingGO is inactive.
    /// </summary>
    public void LoadingSpriteAction(bool enabled)
    {
        if (LoadingGO.activeSelf)
        {
            SetSpriteEnabled(!enabled);
            if (SpriteChangeCallback != null)
            {
                SpriteChangeCallback(enabled);
            }
        }
    }

    public void SetSpriteEnabled(bool enabled)
    {
        if (spriteType == SpriteType.SpriteRenderer)
        {
            LoadingGO.GetComponent<SpriteRenderer>().enabled = enabled;
        }
        if (spriteType == SpriteType.Image)
        {
            LoadingGO.GetComponent<Image>().enabled = enabled;
        }
    }

    /// <summary>
    /// iTween calls setAlpha by name on each update, tweening alpha from 0 to 1 over one second.
    /// </summary>
    public void FadeIn()
    {
        setAlpha(0);
        iTween.ValueTo(gameObject, iTween.Hash("from", getAlpha(), "to", 1.0f, "time", 1f, "easetype", "linear", "onupdate", "setAlpha"));
    }

    public void FadeOut()
    {
        setAlpha(1);
        // Set before the tween starts so Close can see a fade in progress.
        State |= IndicatorFlag.Fade;
        iTween.ValueTo(gameObject, iTween.Hash("from", getAlpha(), "to", 0.0f, "time", 1f, "easetype", "linear", "onupdate", "setAlpha", "oncomplete", "FadeComplete", "oncompletetarget", gameObject)); 
    }

    /// <summary>
    /// Assigning Close drops both Show and Fade, so IsClose holds once the fade finishes.
    /// </summary>
    private void FadeComplete()
    {
        State &= ~IndicatorFlag.Fade;
        State = IndicatorFlag.Close;
    }

    /// <summary>
    /// Reads an Image on LoadingGO whatever spriteType says; setAlpha has the same need.
    /// </summary>
    private float getAlpha()
    {
        Image image = LoadingGO.GetComponent<Image>();
        return image.color.a;
    }

    public void setAlpha(float newAlpha)
    {
        var image = LoadingGO.GetComponent<Image>();
        image.color = new Color(image.color.r, image.color.g, image.color.b, newAlpha);
    }

    /// <summary>
    /// Runs in two phases: it spins while IsLoadingCallback returns true, then spins until EndTime
    /// seconds of deltaTime have accumulated before ending. Without a loading callback only the
    /// timed phase runs, so the indicator closes about ten seconds after opening.
    /// </summary>
    IEnumerator LoadingAnimation()
    {
        float accumulatedTime = 0.0f;
        float deltarotate = 0.0f;
        State |= IndicatorFlag.Show;
        
        if (IsLoadingCallback != null)
        {
            // A later Open's loop may close the indicator and clear the callback while this one waits.
            while (IsLoadingCallback != null && IsLoadingCallback())
            {
                deltarotate = IndicatorSpeed * Time.deltaTime;
                LoadingGO.transform.Rotate(Vector3.forward, deltarotate);
                yield return null;
            }
        }
        
        // With a deltaTime of 0.02, the loop runs about 500 frames before 10 seconds accumulate.
        while (accumulatedTime < EndTime)
        {
            accumulatedTime += (Time.deltaTime);
            deltarotate = IndicatorSpeed * Time.deltaTime;
            LoadingGO.transform.Rotate(Vector3.forward, deltarotate);
            yield return null;
        }
        
        OnEnd();
    }
}
