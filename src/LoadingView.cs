/*
 * Singleton view that owns the loading indicator and a dedicated camera restricted to the Loading
 * layer. ShowLoading opens the indicator with args whose loading check reads m_loadingVisible.
 * HideLoading clears that flag, which lets the spin finish its timed tail and close.
 */
using UnityEngine;

public class LoadingView : SingletonMonoBehaviour<LoadingView>
{
    [SerializeField]
    public Canvas UICanvas;

    public Camera LoadingCamera;
    
    [SerializeField]
    private LoadingIndicator _indicator = null;

    public bool IsLoading
    {
        get { return m_loadingVisible; }
    }

    private bool m_loadingVisible = false;
    private bool m_animation = false;
    
    private LoadingIndicator.Args LoadingArgs = null;

    private void Awake()
    {
        _indicator.Prepare();
        
        SetGvrCamera();
    }

    /// <summary>
    /// Limits the camera to the Loading layer and moves this object and every child onto it, so
    /// LoadingCamera draws only the loading view.
    /// </summary>
    private void SetGvrCamera()
    {
        LoadingCamera.cullingMask = 0;
        LoadingCamera.cullingMask |= 1 << LayerMask.NameToLayer("Loading");
        
        Transform[] trans = GetComponentsInChildren<Transform>();
        var loadLayer = LayerMask.NameToLayer("Loading");
        foreach (var tr in trans)
        {
            tr.gameObject.layer = loadLayer;
        }
    }

    private void SetOvrCamera()
    {
        LoadingCamera.cullingMask = 0;
        LoadingCamera.cullingMask |= 1 << LayerMask.NameToLayer("Loading");
        
        Transform[] trans = GetComponentsInChildren<Transform>();
        var loadLayer = LayerMask.NameToLayer("Loading");
        foreach (var tr in trans)
        {
            tr.gameObject.layer = loadLayer;
        }
    }
    private void IndicatorOpen(LoadingIndicator.Args args)
    {
        _indicator.Open(args);
    }

    /// <summary>
    /// Null args are replaced by defaults that keep spinning while LoadingVisible returns true.
    /// </summary>
    public void SetLoadingArgs(LoadingIndicator.Args args, bool reanimation = true)
    {
        LoadingArgs = null;
		m_animation = reanimation;
        if (args != null)
        {
            LoadingArgs = args;
        }
        else
        {
            LoadingArgs = new LoadingIndicator.Args(null, null, null, LoadingVisible, null, LoadingIndicator.HideType.Default);
        }
    }

    public bool IsClose()
    {
        return _indicator.IsClose;
    }

    public void FadeIn()
    {
        _indicator.FadeIn();
    }

    public void FadeOut()
    {
        _indicator.FadeOut();
    }

    public bool IsShow()
    {
        return (_indicator.State & LoadingIndicator.IndicatorFlag.Show) != 0;
    }

    /// <summary>
    /// A repeat call while already visible does nothing, so the indicator is opened once per show.
    /// </summary>
    public void ShowLoading()
    {
        if (!m_loadingVisible)
        {
            m_loadingVisible = true;
            if (LoadingArgs == null)
            {
                LoadingArgs = new LoadingIndicator.Args(null, null, null, LoadingVisible, null, LoadingIndicator.HideType.Default);
            }
            IndicatorOpen(LoadingArgs);
        }
    }

    public bool LoadingVisible()
    {
        return m_loadingVisible;
    }

    public void LoadingSprite(bool enabled)
    {
        _indicator.SetSpriteEnabled(enabled);
    }

    /// <summary>
    /// Only clears the flag; the indicator notices on its next frame, then spins another ten
    /// seconds before closing.
    /// </summary>
    public void HideLoading()
    {
        m_loadingVisible = false;
    }

    /// <summary>
    /// The hide type is set before the flag clears, so the indicator's eventual Close uses it.
    /// </summary>
    public void HideLoading(LoadingIndicator.HideType type)
    {
        _indicator.hideType = type;
        m_loadingVisible = false;
    }
}
