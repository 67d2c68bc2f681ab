/*
 * Drives one scenario tile of the main menu. SetupElement places it on a ring of 20 slots around
 * the world origin and fills in its title, description, detail info and thumbnail. Start then
 * turns it to face away from the camera, wires its three pointer handlers (thumbnail,
 * download-cancel button, detail button) and looks up the shared menu controller, progress circle
 * and two background quads. Pointing at the thumbnail (HitRay) pulls the tile closer, cross-fades
 * its image onto a background quad and arms the buttons; leaving it (HitCancel) reverses the move
 * and restores the resting position and colliders. Download state is a set of bit flags that
 * StartDownload, SetDownloadProgress, CompleteDownload and CancelDownload update, and these flags
 * gate the overlay, the buttons and ShowDetail. The scenario data must be set before Start runs,
 * because Start reads it and records the current position as the one the tile returns to.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using VELDAZA.Dialog;

public partial class MenuObject : MonoBehaviour
{
    /// <summary>
    /// Used as bits in m_AnimState even though the enum is not marked [Flags]. HitAnim is set only
    /// while the hit animation runs, and Stay is set from HitRay until ResetPosition ends the
    /// cancel path.
    /// </summary>
    public enum AnimFlags
    {
        HitAnim = 1 << 0,
        CancelAnim = 1 << 1,
        Stay = 1 << 2,
    }
    /// <summary>
    /// Records which background quad holds the current image. HitRay flips it on every hit so that
    /// the two quads take turns fading in.
    /// </summary>
    enum BGActive
    {
        BG1 = 1 << 0,
        BG2 = 1 << 1,
    }
    public enum ButtonOpenState
    {
        None,
        ButtonOpen,
        ButtonClose,
    }
    /// <summary>
    /// Holds the callbacks and trigger category for one MenuObjectHandler. SetUpHandlerRenewal
    /// pairs each entry with a handler by list position.
    /// </summary>
    class ObjectHandlerArgs
    {
        public Action HitCallback;
        public Action CancelCallback;
        public Action ClickCallback;
        
        public Constants.TriggerCategory TriggerType;
        
        public ObjectHandlerArgs(Constants.TriggerCategory _type,
                                 Action _hitcallback,
                                 Action _cancelcallback,
                                 Action _clickCallback)
        {
            TriggerType = _type;
            HitCallback = _hitcallback;
            CancelCallback = _cancelcallback;
            ClickCallback = _clickCallback;
        }
    }
    /// <summary>
    /// These flags combine. For example, Downloading|PlayVideo keeps the download running but hides
    /// the overlay. StartDownload clears both Cancel and Complete.
    /// </summary>
    [Flags]
    public enum DownloadStateFrag
    {
        None = 0 << 0,
        Downloading = 1 << 0,
        Cancel = 1 << 1,
        Complete = 1 << 2,
        PlayVideo = 1 << 3,
    }
    private AnimFlags m_AnimState;
    private FadeMaterials BGThumbQuad;
    private FadeMaterials BGThumbQuad2;
    /// <summary>
    /// Holds the menu's shared dwell-progress circle, found in InitializeRenewal, so it is null
    /// before Start.
    /// </summary>
    private ProgressCircleforMenu progressCircle;
    private BGAnimation backAnimation;
    public MeshRenderer Thumbnail;
    public GameObject Title;
    public MeshRenderer Overlay;
    public Text Progress;
    public SpriteRenderer balloon;
    public Text balloonText;
    public SpriteRenderer CategoryThumbnail;
    [SerializeField] SpriteRenderer DetailButton;
    [SerializeField] ScenarioDetailInfo m_DetailInfo = null;
    public GameObject ProgressParent;
    public int indexOrder;

    BGActive bgActive;
    // 配置した位置（フォーカスが外れた時に戻る位置）
    Vector3 baseVec;

    public bool IsStay { get { return ((m_AnimState& AnimFlags.Stay) != 0); } }
    public float ProgressValue { get; private set; }

    /// <summary>
    /// InitializeRenewal overwrites these three with 2.0, 2.5 and 2.5, so inspector values have no
    /// effect after Start.
    /// </summary>
    [SerializeField] float nearDis;
    [SerializeField] float farDis;
    [SerializeField] float animSpd;
    [SerializeField] MenuObjectDownloadProgressIndicator m_DownloadIndicator;
    public ScenarioData m_ScenarioData;
    public IEnumerator CurrentCoroutine;
    public ScenarioDetailInfo GetDetailInfo { get { return m_DetailInfo; } }

    /// <summary>
    /// Puts the thumbnail on the "Ignore Raycast" layer and hides it and the overlay until later
    /// calls show them.
    /// </summary>
    void Awake()
    {
        SetThumbnailLayer("Ignore Raycast");

        if (Thumbnail.gameObject.activeSelf)
        {
            Thumbnail.gameObject.SetActive(false);
        }
        if (Overlay.enabled)
        {
            Overlay.enabled = false;
        }
    }
    /// <summary>
    /// GetComponentInChildren checks the object itself first, so this changes the layer of
    /// Thumbnail's own GameObject and not the layers of its children.
    /// </summary>
    public void SetThumbnailLayer(string layerName)
    {
        var thumbnailTransform = Thumbnail.GetComponentInChildren<Transform>();
        int layer = LayerMask.NameToLayer(layerName);
        thumbnailTransform.gameObject.layer = layer;
    }
    public bool IsDownLoading { get { return ((m_downloadStateFrags & DownloadStateFrag.Downloading) != 0); } }
    /// <summary>
    /// Length of the hit animation in seconds. With animSpd 2.5 the tile moves 0.2 × 2.5 = 0.5
    /// units, from farDis 2.5 to nearDis 2.0.
    /// </summary>
    readonly float AnimationTotalDuration = 0.2f;
    /// <summary>
    /// StartDownload sets this to true and the next HitRay clears it.
    /// </summary>
    public bool IsCancelInvalid;
    /// <summary>
    /// HitRay sets this guard so that repeated pointer-enter events do not restart the hit. The end
    /// of HitAnimCoroutine or a HitCancel clears it.
    /// </summary>
    public bool IsHitProcess;
    public bool IsMenuFocus;
    /// <summary>
    /// Shared by both animations: the hit counts it up and the cancel counts it down from wherever
    /// the hit left it.
    /// </summary>
    float animationTime;
    /// <summary>
    /// Holds the running hit or cancel coroutine, which is stopped before the other one starts so
    /// that only one moves the tile.
    /// </summary>
    Coroutine currentCoroutine;
    ButtonOpenState OpenState;
    DownloadStateFrag m_downloadStateFrags;
    [SerializeField]
    List<MenuObjectHandler> m_MenuObjectHandlers;
    List<ObjectHandlerArgs> HandlerArgs;

    public void Start()
    {
        InitializeRenewal();
    }

    /// <summary>
    /// Returns true as soon as any item has a non-empty streaming URL. Null data or an empty item
    /// list gives false.
    /// </summary>
    bool IsScenarioStreaming()
    {
        if ( m_ScenarioData == null ) {
            return false;
        }

        var items = m_ScenarioData.itemList;
        foreach( var item in items ) {
            string url = item.content_streaming_video_url;
            if( !string.IsNullOrEmpty( url ) ) {
                return true;
            }
        }
        return false;
    }

    public void SetupsScenario ( ScenarioData data ) {

        m_ScenarioData = data;
    }

    /// <summary>
    /// One page of tiles (20) goes once round the viewer, 18 degrees apart, at the distance the
    /// focus animation starts from.
    /// </summary>
    const int ElementCount = 20;
    const float ElementAngle = 360f / ElementCount;
    const float ElementDistance = 2.5f;

    /// <summary>
    /// 生成したメニューオブジェクトの状態を初期化する（アニメーション・ダウンロードの状態をクリア）
    /// </summary>
    public void Init()
    {
        // Clears only the animation, download and detail state. The position, handlers and the
        // IsHitProcess guard keep their values.
        m_AnimState = 0;
        m_downloadStateFrags = DownloadStateFrag.None;
        animationTime = 0;
        OpenState = ButtonOpenState.None;
        IsDetailOpen = false;
    }

    /// <summary>
    /// メニューオブジェクトの要素を設定する
    /// </summary>
    /// <param name="parent">親オブジェクト</param>
    /// <param name="data">シナリオデータ</param>
    /// <param name="orderParent">並び順の親オブジェクト（この向きを正面にして並べる）</param>
    /// <param name="line">ボタンを下げる量</param>
    /// <param name="fontSize">シナリオ名の文字の大きさ</param>
    /// <param name="index">シナリオ一覧の中の順番</param>
    public void SetupElement(GameObject parent, ScenarioData data, Transform orderParent, int line, int fontSize, int index)
    {
        SetupsScenario(data);
        indexOrder = index;
        // The scenario id names the tile, so synced devices and the detail panel find it by name.
        gameObject.name = data.scenario_id;

        // ScenarioInfo carries the same data and index for other components that look the tile up.
        ScenarioInfo info = gameObject.AddComponent<ScenarioInfo>();
        info.scenario = data;
        info.order = index;

        // worldPositionStays is true, so the next lines read the tile's world x and y as it was
        // created.
        transform.SetParent(parent.transform, true);

        // The tile keeps the side offset and height it was made at and goes to its slot on the
        // ring, at ElementDistance from the viewer: index 1 is 18 degrees right of index 0.
        Vector3 local = new Vector3(transform.position.x, transform.position.y, ElementDistance);
        // index % ElementCount wraps later pages onto the same slots. For example, index 23 lands
        // where index 3 does, 54 degrees right of orderParent's facing.
        Quaternion slot = orderParent.rotation * Quaternion.Euler(0f, ElementAngle * (index % ElementCount), 0f);
        // Because the vector is normalized and then scaled, the tile is always exactly
        // ElementDistance from the world origin. Its x and y only tilt the direction.
        transform.position = (slot * local).normalized * ElementDistance;

        Text titleText = Title.transform.Find("Canvas/TitleText").GetComponent<Text>();
        titleText.text = data.scenario_title;
        titleText.fontSize = fontSize;
        balloonText.text = data.scenario_description;

        // Lowers the buttons by `line`, which is passed in as an int and widened to a float.
        InitializeUIPosition(line);
        ScenarioImageLoader loader = MenuContext.Instance.GetMenuController.GetScenarioLoader;
        AddDetailInfo(loader.m_SerialSprites, loader.m_ContentInfos);

        // The load runs asynchronously, so the tile keeps its current texture until the loader
        // finishes.
        StartCoroutine(LoadThumbnail());
    }

    /// <summary>
    /// サムネイルを読み込む前のテクスチャを設定する
    /// </summary>
    public void SetThumbnailDefaultTexture()
    {
        Thumbnail.material.mainTexture = Resources.Load<Texture2D>(Constants.ResourceOtherPath.DefaultThumbnail);
    }

    /// <summary>
    /// Replaces the default texture once the scenario thumbnail has loaded; a failed load keeps
    /// the default.
    /// </summary>
    IEnumerator LoadThumbnail()
    {
        ScenarioImageLoader loader = MenuContext.Instance.GetMenuController.GetScenarioLoader;
        Texture2D texture = null;

        // FromCoroutine wraps the loader coroutine as an observable. StartAsCoroutine then yields
        // until it completes and captures the texture from its response.
        yield return Observable.FromCoroutine<ScenarioImageLoader.ImageResponseParam>(
            observer => loader.LoadScenarioThumbnailAsync(observer, m_ScenarioData))
            .StartAsCoroutine(result => texture = result.texture2D);

        if (texture != null)
        {
            Thumbnail.material.mainTexture = texture;
        }
    }


    public void InitializeUIPosition(float line)
    {
        Vector3 vec = DetailButton.transform.position;
        vec.Set(vec.x, vec.y - line, vec.z);
        DetailButton.transform.position = vec;

        m_DownloadIndicator.CancelButton.transform.position = vec;
    }

    public void SwitchPlayVideoFrag()
    {
        // A clear flag is always set. A set flag is cleared only outside Contents mode, so in
        // Contents mode the flag stays on.
        if((m_downloadStateFrags & DownloadStateFrag.PlayVideo) == DownloadStateFrag.PlayVideo)
        {
            //コンテンツUIじゃなかったらリセットする
            if(MenuContext.Instance.Mode != Constants.MainMode.Contents)
                m_downloadStateFrags &= ~DownloadStateFrag.PlayVideo;
        }
        else
        {
            m_downloadStateFrags |= DownloadStateFrag.PlayVideo;
        }
    }

    public void SetDownloadProgress(float currentProgress)
    {
        // The overlay shows only while Downloading is set and PlayVideo is not.
        bool showOverlay = false;
        if ((m_downloadStateFrags & DownloadStateFrag.Downloading) == DownloadStateFrag.Downloading)
        {
            showOverlay = true;
        }
        if ((m_downloadStateFrags & DownloadStateFrag.PlayVideo) == DownloadStateFrag.PlayVideo)
        {
            showOverlay = false;
        }
        Overlay.enabled = showOverlay;
        ProgressValue = currentProgress;
        // After a cancel the indicator shows 0, even though ProgressValue still stores the value
        // passed in.
        if ((m_downloadStateFrags & DownloadStateFrag.Cancel) != 0)
        {
            m_DownloadIndicator.ProgressUpdate(0);
        }
        else
        {
            m_DownloadIndicator.ProgressUpdate(ProgressValue);
        }
    }
    /// <summary>
    /// The indicator, overlay and collider are reset every time. The flags change only if no cancel
    /// happened, so a completion that arrives after CancelDownload leaves Cancel set and Complete
    /// unset.
    /// </summary>
    public void CompleteDownload()
    {
        m_DownloadIndicator.CompleteProgress();
        if (Overlay != null)
        {
            Overlay.enabled = false;
        }

        // Shrinks the thumbnail box back from the larger focus size.
        SetBoxCollider(Thumbnail.gameObject, defaultCollisionCenter, defaultCollisionSize);

        if ((m_downloadStateFrags & DownloadStateFrag.Cancel) == DownloadStateFrag.Cancel)
            return;

        m_downloadStateFrags |= DownloadStateFrag.Complete;
        m_downloadStateFrags &= ~DownloadStateFrag.Downloading;
    }
    public bool IsSyncClient()
    {
        return MenuContext.Instance.IsSyncClientValid;
    }

    /// <summary>
    /// Box presets for the thumbnail. The focus box spans local y −1.44 to 0.64 (center −0.4 ±
    /// 1.04), while the default box spans −0.5 to 0.5, so focusing extends the box downward.
    /// </summary>
    Vector3 defaultCollisionSize = new Vector3(0.6f, 1.0f, 1.0f);
    Vector3 defaultCollisionCenter = new Vector3(0.0f, 0f, 0.0f);
    Vector3 focusCollisionSize = new Vector3(1f, 2.08f, 0.1f);
    Vector3 focusCollisionCenter = new Vector3(0f, -0.4f, 0.1f);

    /// <summary>
    /// Only the two-lens type gets the enlarged box; every other lens type keeps the default.
    /// </summary>
    public void SetThumbnailFocusCollider()
    {
        Constants.LensType type = MenuContext.Instance.GetLensType;
        if (type == Constants.LensType.Two)
        {
            Thumbnail.gameObject.GetComponent<BoxCollider>().center = focusCollisionCenter;
            Thumbnail.gameObject.GetComponent<BoxCollider>().size = focusCollisionSize;
        }
        else
        {
            Thumbnail.gameObject.GetComponent<BoxCollider>().center = defaultCollisionCenter;
            Thumbnail.gameObject.GetComponent<BoxCollider>().size = defaultCollisionSize;
        }
    }
    // for GearVR
    public void selectedButtonForGearVR()
    {
        // Goes through MenuContext rather than the cached progressCircle field.
        MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().SelectedButtonForGearVR();
    }
    public void ThumbnailEnable()
    {
        if (!Thumbnail.gameObject.activeSelf)
        {
            Thumbnail.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Replaces the material instead of editing it. The white tint has alpha 0, so the texture
    /// stays invisible until some other code raises its alpha.
    /// </summary>
    public void SetThumbnailTexture(Texture2D texture)
    {
        Shader shader = Shader.Find("Custom/UI/Legacy Shaders/Transparent/Diffuse");
        Material newMaterial = new Material(shader);
        newMaterial.color = new Color(1f, 1f, 1f, 0f);
        newMaterial.mainTexture = texture;
        if (Thumbnail != null)
        {
            Thumbnail.material = newMaterial;
        }
    }

    /// <summary>
    /// An opaque black material with no texture.
    /// </summary>
    public void SetThumbnailTextureBlack()
    {
        Shader shader = Shader.Find("Custom/UI/Legacy Shaders/Transparent/Diffuse");
        Material newMaterial = new Material(shader);
        newMaterial.color = Color.black;
        if (Thumbnail != null)
        {
            Thumbnail.material = newMaterial;
        }
    }
    public IEnumerator HitAnimCoroutine()
    {
        // The balloon shows only when the description text is non-empty. It is turned off for a
        // network client whose sync is not valid.
        bool balloonEnabled = true;
        if (MenuContext.Instance.NetworkClient && !MenuContext.Instance.IsSyncClientValid)
        {
            balloonEnabled = false;
        }
        if (transform.Find("Balloon/Canvas/BalloonText").GetComponentInChildren<Text>().text != string.Empty)
        {
            balloon.enabled = balloonEnabled;
            transform.Find("Balloon/Canvas").GetComponentInChildren<Canvas>().enabled = balloonEnabled;
        }

        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            m_AnimState |= AnimFlags.HitAnim;
            while (animationTime < AnimationTotalDuration)
            {
                // Position is measured from the world origin along the tile's forward. For
                // example, after 0.1 s anim is 0.25, which puts the tile 2.25 units out.
                float anim = animationTime * animSpd;
                transform.position = transform.forward * (farDis - anim);
                animationTime += Time.deltaTime;
                yield return null;
            }
            m_AnimState &= ~AnimFlags.HitAnim;
            // Snaps to the end pose exactly, because the last frame's step usually overshoots 0.2
            // s. animationTime is set to its full value so that a later cancel reverses the whole
            // distance.
            transform.position = transform.forward * nearDis;
            animationTime = AnimationTotalDuration;
        }

        // The guard is cleared for every lens type, including those that skip the animation.
        IsHitProcess = false;
    }
    IEnumerator CancelAnimCoroutine()
    {
        // The balloon and both button colliders go off at once, so the buttons cannot be triggered
        // while the tile retreats.
        balloon.enabled = false;
        DetailButton.GetComponent<Collider>().enabled = false;
        m_DownloadIndicator.CancelButton.GetComponent<Collider>().enabled = false;
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            // Counts down from the current animationTime. A hit interrupted at 0.08 s (2.3 units
            // out) therefore retreats only the remaining 0.2 units.
            while (animationTime > 0)
            {
                float anim = animationTime * animSpd;
                transform.position = transform.forward * (farDis - anim);
                animationTime -= Time.deltaTime;
                yield return null;
            }
            transform.position = transform.forward * farDis;
        }
        animationTime = 0;
        ResetPosition();
    }
    /// <summary>
    /// The collider and sprite are forced off for NoneLens or while downloading, whatever value is
    /// passed in.
    /// </summary>
    public void SetDetailButtonEnabled(bool enabled)
    {
        Constants.LensType type = MenuContext.Instance.GetLensType;
        bool isEnabled = enabled;
        if (type == Constants.LensType.NoneLens)
        {
            isEnabled = false;
        }
        if ((m_downloadStateFrags & DownloadStateFrag.Downloading) != 0)
        {
            isEnabled = false;
        }

        DetailButton.GetComponent<Collider>().enabled = isEnabled;
        DetailButton.enabled = isEnabled;
    }

    public void HitRay()
    {
        // Ignores repeat hits until HitAnimCoroutine or HitCancel clears the guard.
        if (IsHitProcess) { return; }
        if (IsCancelInvalid)
            IsCancelInvalid = false;
        IsHitProcess = true;
        // Stops any dwell progress still running on a button before this tile takes focus.
        HitBtnCancel();
        SetDetailButtonEnabled(true);
        m_AnimState |= AnimFlags.Stay;

        // The cancel button appears only for a tile with a download in progress.
        if ((m_downloadStateFrags & DownloadStateFrag.Downloading) != 0)
        {
            m_DownloadIndicator.ShowCancelButton();
        }
        backAnimation.Status = BGAnimation.BGStatus.Hit;

        CategoryManager categoryManager = GameObject.Find("CategoryManager").GetComponent<CategoryManager>();
        CategoryData categoryData = categoryManager.GetCategoryData();

        // BGメニューのスクリーンがなくなったらするべきではない
        if ( !MenuContext.Instance.IsBackgroundAssetBundle ) {
            // Loads the thumbnail into the inactive quad, fades that quad in and fades the other
            // out. This cross-fades the background over 0.2 s.
            if (bgActive == BGActive.BG1)
            {
                bgActive = BGActive.BG2;
                BGThumbQuad.MainTexture = Thumbnail.material.mainTexture;
                if (BGThumbQuad.MainTexture != null)
                {
                    BGThumbQuad.SetColor(new Color(1, 1, 1, 0));
                }
                else
                {
                    // With no texture, the quad fades in as a flat gray instead of white.
                    BGThumbQuad.SetColor(new Color(0.4f, 0.4f, 0.4f, 0));
                }
                BGThumbQuad.GetComponent<FadeMaterials>().FadeIn(0.2f);
                BGThumbQuad2.GetComponent<FadeMaterials>().FadeOut(0.2f);
            }
            else
            {
                bgActive = BGActive.BG1;
                BGThumbQuad2.GetComponent<Renderer>().material.mainTexture = Thumbnail.material.mainTexture;
                if (BGThumbQuad2.MainTexture != null)
                {
                    BGThumbQuad2.SetColor(new Color(1, 1, 1, 0));
                }
                else
                {
                    BGThumbQuad2.SetColor(new Color(0.4f, 0.4f, 0.4f, 0));
                }
                BGThumbQuad.FadeOut(0.2f);
                BGThumbQuad2.FadeIn(0.2f);
            }
        }
        SetThumbnailFocusCollider();
        // Stops a running cancel animation so that it does not fight the new hit animation over
        // the position.
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }
        currentCoroutine = StartCoroutine(HitAnimCoroutine());
    }


    public void StartDownload()
    {
        // Shows the overlay before the first progress update arrives.
        Overlay.GetComponent<Renderer>().enabled = true;
        m_DownloadIndicator.PrepareProgress();

        // Handler 0 is the thumbnail handler, so this returns the thumbnail box to default size.
        SetBoxCollider(m_MenuObjectHandlers[0].gameObject, defaultCollisionCenter, defaultCollisionSize);
        m_downloadStateFrags &= ~DownloadStateFrag.Complete;
        m_downloadStateFrags &= ~DownloadStateFrag.Cancel;
        m_downloadStateFrags |= DownloadStateFrag.Downloading;

        // Set so that the next HitRay clears it.
        IsCancelInvalid = true;
    }

    public void CancelDownload()
    {
        m_downloadStateFrags &= ~DownloadStateFrag.Downloading;
        m_downloadStateFrags |= DownloadStateFrag.Cancel;

        ProgressValue = 0;
        m_DownloadIndicator.CancelProgress();

        // With two lenses the thumbnail collider is turned off and the tile retreats.
        // ResetPosition may turn the collider back on afterwards, depending on the mode, an open
        // dialog and the menu animation.
        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            Thumbnail.GetComponent<Collider>().enabled = false;
            HitCancel();
        }

        if (Overlay.enabled)
        {
            Overlay.enabled = false;
        }
    }

    /// <summary>
    /// Undoes a hit: clears the guard, stops dwell progress, hides the buttons and balloon, tells
    /// the background to cancel, and starts the retreat.
    /// </summary>
    public void HitCancel()
    {
        IsHitProcess = false;
        HitBtnCancel();

        HideButtons();

        backAnimation.Status = BGAnimation.BGStatus.Cancel;
        SetBoxCollider( null, defaultCollisionCenter, defaultCollisionSize );
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }
        currentCoroutine = StartCoroutine(CancelAnimCoroutine());
    }

    /// <summary>
    /// A null obj is ignored. A non-null obj must carry a BoxCollider.
    /// </summary>
    void SetBoxCollider( GameObject obj, Vector3 center, Vector3 size ) {
        if ( obj != null ) {
            obj.GetComponent<BoxCollider>().center = center;
            obj.GetComponent<BoxCollider>().size = size;
        }
    }

    public void OnDestroy()
    {
        // Removes the callbacks so that the handlers no longer call into this tile.
        m_MenuObjectHandlers.ForEach((item) =>
        {
            item.HitCallback = null;
            item.CancelCallback = null;
        });

        if (DetailButton != null && DetailButton.GetComponent<Renderer>() != null)
        {
            DetailButton.GetComponent<Renderer>().material.color = Color.white;
        }

        if (Thumbnail != null)
        {
            // Frees the thumbnail texture held by the tile's material.
            Destroy(Thumbnail.material.mainTexture);
        }
    }

    /// <summary>
    /// Ends the cancel path and clears Stay.
    /// </summary>
    void ResetPosition()
    {
        // Child 0 is expected to carry the thumbnail's BoxCollider.
        GameObject boxObj = transform.GetChild(0).gameObject;
        MenuController menu = MenuContext.Instance.GetMenuController;
        // Returns to the recorded slot only once the menu's own animation has finished. Otherwise
        // the tile stays where the cancel animation left it.
        if (menu.IsAnimComplete)
        {
            transform.position = this.baseVec;
        }
        SetBoxCollider( boxObj, defaultCollisionCenter, defaultCollisionSize );

        // The thumbnail stays unclickable in Contents mode, while a dialog is shown, or while the
        // menu is still animating.
        if (MenuContext.Instance.Mode == Constants.MainMode.Contents)
        {
            Thumbnail.GetComponent<Collider>().enabled = false;
        }
        else
        {
            if (DialogManager.Instance.IsShow || !menu.IsAnimComplete)
            {
                Thumbnail.GetComponent<Collider>().enabled = false;
            }
            else
            {
                Thumbnail.GetComponent<Collider>().enabled = true;
            }
        }

        m_AnimState &= ~AnimFlags.Stay;
    }
    public void Terminate()
    {
    }
    /// <summary>
    /// Set by ShowDetail on a non-sync device and cleared by Init.
    /// </summary>
    public bool IsDetailOpen
    {
        get;
        set;
    }

    public void SetUpHandlerRenewal()
    {
        // Throws when no handlers are attached in the inspector.
        if (m_MenuObjectHandlers.Count <= 0)
        {
            throw new ArgumentNullException("MenuObjectHandlerにObjectがAttachされてません。");
        }

        HandlerArgs = new List<ObjectHandlerArgs>();
        // The order must match the handler list: 0 is the thumbnail, 1 the cancel button and 2 the
        // detail button. CancelButtonPointerEnter and DetailButtonPointerEnter use those same
        // indices.
        HandlerArgs.Add(new ObjectHandlerArgs(Constants.TriggerCategory.Thumbnail, ThumbnailPointerEnter, ThumbnaillPointerExit, ShowDetail));
        HandlerArgs.Add(new ObjectHandlerArgs(Constants.TriggerCategory.Button, CancelButtonPointerEnter, CancelButtonPointerExit, OnCancelDownload));
        // The detail entry has no click callback. Its dwell completion calls ShowDetail instead.
        HandlerArgs.Add(new ObjectHandlerArgs(Constants.TriggerCategory.Button, DetailButtonPointerEnter, DetailButtonPointerExit, null));

        for (int i = 0; i < m_MenuObjectHandlers.Count; i++)
        {
            m_MenuObjectHandlers[i].HitCallback = HandlerArgs[i].HitCallback;
            m_MenuObjectHandlers[i].CancelCallback = HandlerArgs[i].CancelCallback;
            m_MenuObjectHandlers[i].SetUp(new ObjectHandler.Args(0f, 0f),
                                          HandlerArgs[i].TriggerType,
                                          Constants.CollisionType.MainMenu,
                                      0.0f, true);
            // The lens type decides whether each handler also reacts to a direct click.
            Constants.LensType type = MenuContext.Instance.GetLensType;
            InitClickHandler(i, type, HandlerArgs[i].ClickCallback);
        }
    }

    void InitClickHandler(int index, Constants.LensType type, Action callback)
    {
        // Only NoneLens gets direct clicks. The lens modes rely on dwell progress.
        if (type == Constants.LensType.NoneLens)
        {
            OnClickHandler(index);
        }
        else
        {
            OffClickHandler(index);
        }
    }

    void InitBalloon(Constants.LensType type)
    {
        if (type == Constants.LensType.NoneLens)
        {
            SetLargeBalloon();
        }
        else
        {
            SetDefaultBalloon();
        }
    }

    //同期で上だとボタン押したらエラーになるから作る。
    public void DemoSyncClickHandler(int index)
    {
        // Subscribes only when nothing is subscribed yet, so repeated calls do not stack the same
        // callback.
        if (m_MenuObjectHandlers[index].OnPointerClickCallback == null)
        {
            m_MenuObjectHandlers[index].OnPointerClickCallback += HandlerArgs[index].ClickCallback;
        }
    }
    void OnClickHandler(int index)
    {
        if (m_MenuObjectHandlers[index].OnPointerClickCallback == null)
        {
            m_MenuObjectHandlers[index].OnPointerClickCallback += HandlerArgs[index].ClickCallback;
        }
    }
    void OffClickHandler(int index)
    {
        // Unsubscribes only when something is subscribed.
        if (m_MenuObjectHandlers[index].OnPointerClickCallback != null)
        {
            m_MenuObjectHandlers[index].OnPointerClickCallback -= HandlerArgs[index].ClickCallback;
        }
    }

    //=>MenuControllerから叩くようにして、Inspectorからは叩かない。
    //ボタンクリック後、オブジェクトが２レンズ時補正値が効かないから。
    public void SingleLensHandler() {
        // Turns on click handling on every handler and enlarges the balloon.
        for ( int i = 0; i < m_MenuObjectHandlers.Count; i++ ) {
            OnClickHandler( i );
        }
        SetLargeBalloon();
    }

    public void TwoLensHandler() {
        // Turns off click handling on every handler and restores the default balloon.
        for ( int i = 0; i < m_MenuObjectHandlers.Count; i++ ) {
            OffClickHandler( i );
        }
        SetDefaultBalloon();
    }

    /// <summary>
    /// The large balloon is 0.25 scale at height 0.65; the default balloon is 0.2 scale at height
    /// 0.6.
    /// </summary>
    public void SetLargeBalloon()
    {
        balloon.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        balloon.transform.localPosition = new Vector3(0f, 0.65f, -0.06f);
    }

    public void SetDefaultBalloon()
    {
        balloon.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        balloon.transform.localPosition = new Vector3(0f, 0.6f, -0.06f);
    }

    public void ShowDetail()
    {
        // The detail panel is refused while a download is running.
        if ((m_downloadStateFrags & DownloadStateFrag.Downloading) != 0)
        {
            return;
        }

        if ( IsSyncClient() )
        {
            // On a sync client the panel opens without setting IsDetailOpen.
            MenuContext.Instance.ScenarioDetailController.ShowPanel(gameObject, m_ScenarioData, m_DetailInfo);
        }
        else
        {
            IsDetailOpen = true;
            MenuContext.Instance.ScenarioDetailController.ShowPanel(gameObject, m_ScenarioData, m_DetailInfo);
        }
    }

    public void ForceShowDetail()
    {
        // Skips both the download check and the IsDetailOpen flag.
        MenuContext.Instance.ScenarioDetailController.ShowPanel(gameObject, m_ScenarioData, m_DetailInfo);
    }

    void CancelButtonPointerEnter()
    {
        // Greys out handler 1, the cancel button, and starts the dwell. Both branches do the same
        // thing.
        m_MenuObjectHandlers[1].ButtonGrayedOut<SpriteRenderer>(true);

        if (IsSyncClient())
        {
            HitDownloadCancelButton();
        }
        else
        {
            HitDownloadCancelButton();
        }
    }

    void CancelButtonPointerExit()
    {
        // What happens depends on where the pointer went. A move to nothing or to the thumbnail
        // runs the full HitCancel. A sync client reads these transitions from the synced
        // parameter, while a local device asks the collision controller.
        if (IsSyncClient())
        {
            var param = MenuContext.Instance.m_ObjectSync.CurrentParam;
            if (param.IsButtonToNoRay)
            {
                HitCancel();
            }
            if (param.IsButtonToThumbnail)
            {
                HitCancel();
            }
            // On a sync client, dwell progress is stopped when the parameter reports a move from
            // button to button.
            if (param.IsButtonToButton)
            {
                HitBtnCancel();
            }
        }
        else
        {
            MainMenuCollisionController menuCollision = CollisionManager.Instance.MenuCollision;
            if (menuCollision.IsButtonToNoRay())
            {
                HitCancel();
            }
            if (menuCollision.IsButtonToThumbnail())
            {
                HitCancel();
            }
            // On a local device, dwell progress is stopped unless the controller reports a move
            // from button to button.
            if (!menuCollision.IsButtonToButton())
            {
                HitBtnCancel();
            }
        }
    }

    void DetailButtonPointerEnter()
    {
        // Greys out handler 2, the detail button, and starts the dwell.
        m_MenuObjectHandlers[2].ButtonGrayedOut<SpriteRenderer>(true);
        if (IsSyncClient())
        {
            HitDetailButton();
        }
        else
        {
            HitDetailButton();
        }
    }

    /// <summary>
    /// Follows the same exit rules as CancelButtonPointerExit, applied to the detail button.
    /// </summary>
    void DetailButtonPointerExit()
    {
        if (IsSyncClient())
        {
            var param = MenuContext.Instance.m_ObjectSync.CurrentParam;
            if (param.IsButtonToNoRay)
            {
                HitCancel();
            }
            if (param.IsButtonToThumbnail)
            {
                HitCancel();
            }
            if (param.IsButtonToButton)
            {
                HitBtnCancel();
            }
        }
        else
        {
            MainMenuCollisionController menuCollision = CollisionManager.Instance.MenuCollision;
            if (menuCollision.IsButtonToNoRay())
            {
                HitCancel();
            }
            if (menuCollision.IsButtonToThumbnail())
            {
                HitCancel();
            }
            if (!menuCollision.IsButtonToButton())
            {
                HitBtnCancel();
            }
        }
    }

    /// <summary>
    /// Removes both the running download and any queued entry for this tile.
    /// </summary>
    void OnCancelDownload()
    {
        MenuController menu = MenuContext.Instance.GetMenuController;
        menu.CancelDownload(gameObject);
        menu.CancelDownloadQueue(gameObject);
    }

    void ThumbnailPointerEnter()
    {
        // A sync client always focuses the tile. A local device focuses it only when no dwell is
        // running and the collision controller has registered menu handlers, and it then stops any
        // dwell.
        if (IsSyncClient())
        {
            HitRay();
        }
        else
        {
            ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
            if (!progressCircle.isRunning)
            {
                List<ObjectHandler> handlers = CollisionManager.Instance.MenuCollision.MainMenuHandlerList;
                if (handlers != null && handlers.Count != 0)
                {
                    HitRay();
                }
            }
            HitBtnCancel();
        }
    }

    void ThumbnaillPointerExit()
    {
        if (IsSyncClient())
        {
        	HitCancel();
        }
        else
        {
            HitCancel();
        }
    }

    /// <summary>
    /// Hides the detail sprite, the cancel button and the balloon together with its canvas.
    /// </summary>
    public void HideButtons()
    {
        DetailButton.enabled = false;
        m_DownloadIndicator.HideCancelButton();
        if (balloon != null)
        {
            balloon.enabled = false;
            transform.Find("Balloon/Canvas").GetComponentInChildren<Canvas>().enabled = false;
        }
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are removed unless USE_GEAR_VR is
    /// defined. Only active handlers are restored.
    /// </summary>
    [System.Diagnostics.Conditional("USE_GEAR_VR")]
    public void ButtonDefaultColor()
    {
        // ボタンの色を元に戻す
        foreach (ObjectHandler handler in m_MenuObjectHandlers)
        {
            if( handler.gameObject.activeSelf )
                handler.ButtonGrayedOut<SpriteRenderer>(false);
        }
    }

    public void HitBtnCancel()
    {
        // Does nothing before Start, while progressCircle is still null.
        if (progressCircle != null)
        {
            if (progressCircle.isRunning)//正確にはボタンを見てるか
            {
                progressCircle.StopProgress();
            }
        }
    }

    /// <summary>
    /// When the dwell completes, ShowDetail runs, and it still refuses while a download is running.
    /// </summary>
    public void HitDetailButton()
    {
        progressCircle.SetNextHitType(Constants.HitButtonType.DetailButton);
        progressCircle.StartProgress(DetailButton.gameObject, ShowDetail);
    }

    /// <summary>
    /// When the dwell completes, OnCancelDownload runs.
    /// </summary>
    private void HitDownloadCancelButton()
    {
        progressCircle.SetNextHitType(Constants.HitButtonType.CancelDownloadButton);
        progressCircle.StartProgress(m_DownloadIndicator.CancelButton.gameObject, OnCancelDownload);
    }

    /// <summary>
    /// Set once in InitializeRenewal from the scenario's order status.
    /// </summary>
    public bool NotPurchased
    {
        get;
        set;
    }
    private void InitializeRenewal ( ) {
        IsCancelInvalid = false;
        IsHitProcess = false;

        ProgressValue = 0;
        Constants.LensType type = MenuContext.Instance.GetLensType;
        // Without a main camera the tile keeps its orientation.
        if ( Camera.main ) {
            GameObject camera = Camera.main.gameObject;
            // LookAt followed by a 180-degree turn points the tile's forward away from the camera.
            // The hit and cancel animations use that direction.
            transform.LookAt( camera.transform );
            transform.Rotate( 0, 180f, 0 );
        }

        SetUpHandlerRenewal();

        MenuController menu = GameObject.Find("MenuController").GetComponent<MenuController>();
        progressCircle = menu.gameObject.GetComponent<ProgressCircleforMenu>();
        backAnimation = menu.GetComponent<BGAnimation>();
        BGThumbQuad = MenuContext.Instance.GetBGThumbnail(0);
        BGThumbQuad2 = MenuContext.Instance.GetBGThumbnail(1);

        // Both background quads start faded out.
        BGThumbQuad.FadeOut(0.2f);
        BGThumbQuad2.FadeOut(0.2f);

        Thumbnail.gameObject.GetComponent<BoxCollider>().center = defaultCollisionCenter;
        Thumbnail.gameObject.GetComponent<BoxCollider>().size = defaultCollisionSize;

        CategoryThumbnail.enabled = false;
        SetDetailButtonEnabled(false);

        // Reads m_ScenarioData, so the data must already be set when Start runs.
        if (m_ScenarioData.scenarioOrderStatus == Constants.ScenarioOrderStatus.NotPurchased)
        {
            NotPurchased = true;
        }
        else
        {
            NotPurchased = false;
        }

        balloon.enabled = false;
        InitBalloon(type);
        transform.Find("Balloon/Canvas").GetComponentInChildren<Canvas>().enabled = false;
        HiddenUIRenewal();

        // BG1 is set first, so the first HitRay loads BGThumbQuad.
        bgActive = BGActive.BG1;
        nearDis = 2.0f;
        farDis = 2.5f;
        animSpd = 2.5f;
        
        // Records the position after placement. ResetPosition returns the tile here.
        baseVec = transform.position;
    }
    
    //DetailButtonOperationByCategoryから移動
    public void AddDetailInfo(Dictionary<string, ScenarioImageLoader.TextureInfo> serialSprites
                                , List<ScenarioImageLoader.TextureInfo> contentSprites)
    {
        // A new ScenarioDetailInfo is created only when the serialized field already holds one; a
        // null field stays null.
        if (m_DetailInfo != null)
        {
            m_DetailInfo = new ScenarioDetailInfo(serialSprites, contentSprites, m_ScenarioData, gameObject);
        }
    }
    //DetailButtonOperationByCategoryから移動
    public void HiddenUIRenewal()
    {
        List<Renderer> renderers = new List<Renderer>();
        renderers.Add( Thumbnail.GetComponent<Renderer>() );
        renderers.ForEach( ( re ) => re.enabled = false );
    }
}
