/*
 * Drives one content button in a video scene: it fades in and out as the video's seek position
 * enters and leaves a time window, bobs and shows a progress circle while gazed at, and on
 * selection plays another content, opens a site confirm dialog, switches to an exit menu or pops
 * out shopping sub-buttons. Update compares VideoManager's SeekPosition with FadeTimeInfo (scaled
 * by SEEK_ONE_SECONDS) to set isSelectable, then fires the one-shot FadeInCallback or
 * FadeoutCallback, which SetupButton and SetFadeCallback rearm. Fades set ButtonFlags bits that
 * block PointerClick until the iTween completion handlers clear them, and FadeInComplate snapshots
 * the rest positions that FixedUpdate restores after hovering. Hover start and stop run through
 * the ObjectSync RPC when the sync server is valid, or locally when there is no ObjectSync.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class VRButton : ObjectHandler
{
    /// <summary>
    /// Start and end of the selectable window in units that Update and SetFadeCallback multiply by
    /// SEEK_ONE_SECONDS before comparing with the seek position; when both are zero Update leaves
    /// isSelectable as it is.
    /// </summary>
    public class ButtonFadeTimeInfo
    {
        public float Start_Time = 0;
        public float End_Time = 0;
    }

    /// <summary>
    /// Separate bits so a fade-in and a fade-out can be tracked independently; DoFadeIn and
    /// DoFadeout set them, the iTween completion handlers clear them, and PointerClick ignores
    /// clicks while either is set.
    /// </summary>
    [System.Flags]
    public enum ButtonFlags
    {
        FadeIn = 0x1,
        FadeOut = 0x2,
    }

    //  Member Variables ---------------------------------------------------------------------------    
    public int id;

    bool isHovering = false;
    /// <summary>
    /// Multiplied by a sine value in -1..1 to give the local vertical step that FixedUpdate adds to
    /// each child while hovering.
    /// </summary>
    public float amplitude = 0.1f;

    /// <summary>
    /// Hover animation counter, advanced by speed each FixedUpdate while hovering and reset to zero
    /// at 10000 or when hovering stops.
    /// </summary>
    int frameCnt;
    int speed = 3;
    /// <summary>
    /// World positions of the first three children, captured when fade-in completes; FixedUpdate
    /// snaps the children back to them after hovering, and a null array skips that restore.
    /// </summary>
    Vector3[] basePosition;
    // ホバーで動かす前の位置
    Vector3 originalPosition;
    const int countdownCnt = 5;
    ProgressCircle progressCircle = null;

    #region For_Fade_Time_Control
    /// <summary>
    /// Awake replaces this with an instance whose times are both zero, which Update treats as
    /// having no time window.
    /// </summary>
    public ButtonFadeTimeInfo FadeTimeInfo = null;
    /// <summary>
    /// A value above -2 is the content id played on selection; -2 marks an exit button and -3 a
    /// shopping button, which IsInteractive treats specially unless SiteInfo is set.
    /// </summary>
    public int nextContentId;
    /// <summary>
    /// When true, Update returns at once so the timed fades never run; instead hovering fades the
    /// button in and StopMovingButton fades it back out.
    /// </summary>
    public bool isHidden = false;
    public bool isVisible = false;
    /// <summary>
    /// Click lock set by PointerClick and cleared by ClickReleaseTrigger, which OnSelected hands on
    /// to the dialog or to playContentById so the lock is released later.
    /// </summary>
    public bool IsClick = false;
    #endregion
    OutlineTextMesh outlineTextMesh;
    TextMesh textMesh;    
    public GameObject CartButton;
    public GameObject HeartButton;
    public GameObject FaceBookButton;

    /// <summary>
    /// 버튼의 ID 값을 가지는 변수, 색종료 영상에서 버튼 리스트를 저장할때 사용 
    /// </summary>
    private int m_button_id = 0;

    private ButtonFlags m_ButtonFlags;

    /// <summary>
    /// True while either fade is running, that is from DoFadeIn or DoFadeout until the matching
    /// completion handler clears its bit.
    /// </summary>
    public bool IsFadeUpdate
    {
        get
        {
            if ((m_ButtonFlags & ButtonFlags.FadeIn) != 0)
                return true;

            if ((m_ButtonFlags & ButtonFlags.FadeOut) != 0)
                return true;

            return false;
        }
    }
    /// <summary>
    /// Recomputed every frame by Update when a time window is set; HitButton ignores gaze while it
    /// is false, and an exit button's OnSelected sets it directly on its siblings.
    /// </summary>
    public bool isSelectable = false;
    /// <summary>
    /// Forces isSelectable to false in Update even inside the time window; set on an exit or
    /// shopping button once it has been selected.
    /// </summary>
    public bool isDisabled = false;

    private bool isFadeInComplete = false;
    public int progressSpeed = 0;
    /// <summary>
    /// nextContentId values of sibling buttons to reveal when this exit button is selected;
    /// OnSelected calls Contains on it, so it must be set for buttons with nextContentId -2.
    /// </summary>
    public List<int> showMenuIds;

    public float Yoffset = 0.0f;
    public float rotation = 0.0f;

    public float delta1;
    public float delta2;

    /// <summary>
    /// When set, the label shows Site_Name, IsInteractive returns false and selection opens the
    /// browser confirm dialog instead of playing content.
    /// </summary>
    public ButtonSiteInfo SiteInfo;

    /// <summary>
    /// One-shot fade triggers: Update calls each once and then sets it to null, so a button fades
    /// in or out at most once per arming.
    /// </summary>
    public System.Action FadeInCallback;
    public System.Action FadeoutCallback;

    /// <summary>
    /// Allocated here, but SetupButton clears it again and FadeInComplate allocates a fresh array.
    /// </summary>
    public VRButton()
    {
        basePosition = new Vector3[3];
    }

    /// <summary>
    /// Needs a child named Text with both OutlineTextMesh and TextMesh; the label starts fully
    /// transparent and only becomes visible through changeAlpha.
    /// </summary>
    void Awake()
    {
        this.outlineTextMesh = this.transform.Find("Text").GetComponent<OutlineTextMesh>();
        this.textMesh = this.transform.Find("Text").GetComponent<TextMesh>();
        this.outlineTextMesh.outlineColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        this.textMesh.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        this.FadeTimeInfo = new ButtonFadeTimeInfo();
    }

    /// <summary>
    /// Clears the fade flags, picks the input wiring from the lens type, registers the button and
    /// turns click handling off until FadeInComplate turns it back on.
    /// </summary>
    void Start()
    {
        this.m_ButtonFlags = 0;
        this.progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircle>();        
        
        if (MenuContext.Instance.GetLensType == MenuContext.LensType.SingleLens)
        {
            SingleLensHandler();
        }
        else
        {
            TwoLensHandler();
        }

        this.SetUp(null, Constants.TriggerCategory.Button, Constants.CollisionType.ContentButton, 0f, true);
        this.DisableClickHandler();
    }

    /// <summary>
    /// Removes the gaze hit and cancel handlers so gazing alone does not start a hover, and routes
    /// pointer clicks to PointerClick.
    /// </summary>
    public override void SingleLensHandler()
    {
        if (this.HitCallback != null)
        {
            this.HitCallback -= this.HitButton;
        }

        if (this.CancelCallback != null)
        {
            this.CancelCallback -= this.OnGazeCancel;
        }

        this.OnPointerClickCallback = this.PointerClick;
    }

    /// <summary>
    /// Assigns the gaze handlers only when none are set, so existing ones are not replaced, and
    /// clears the pointer click route.
    /// </summary>
    public override void TwoLensHandler()
    {
        if (this.HitCallback == null)
        {
            this.HitCallback = this.HitButton;
        }

        if (this.CancelCallback == null)
        {
            this.CancelCallback = this.OnGazeCancel;
        }

        this.OnPointerClickCallback = null;
    }

    /// <summary>
    /// Combines the gaze handlers with a touch route to PointerClick, each assigned only when
    /// empty.
    /// </summary>
    public override void GearVRTouchHandler()
    {
        if (this.HitCallback == null)
        {
            this.HitCallback = this.HitButton;
        }

        if (this.CancelCallback == null)
        {
            this.CancelCallback = this.OnGazeCancel;
        }

        if (this.OnGearVRTouchCallback == null)
        {
            this.OnGearVRTouchCallback = this.PointerClick;
        }
    }

    /// <summary>
    /// With a valid sync server the hover stops locally and is mirrored through the RPC; with no
    /// ObjectSync object the Unity bool conversion is false and the hover stops locally; when
    /// ObjectSync exists but the server is not valid, neither branch runs.
    /// </summary>
    private void OnGazeCancel()
    {
       MenuContext menuContext = MenuContext.Instance;

       // 네트워크에 연결되어 있으면 OnGazeCancel()에서 서버에 요청합니다.
       if (menuContext.IsSyncServerValid == true)
       {
           StopMovingButton();
           menuContext.m_ObjectSync.CallRpcVRButtonStopMovingButton(
               new ObjectSync.RpcParam(parentGameObject.name, gameObject.name));
       }

       // 만약 Load에 실패하면 Disconnect() 후 Object Instantiate를 하지 않음.
       // menuContext.m_ObjectSync는 null이 됨.
       // 네트워크에 연결되지 않았으면 직접 호출합니다.
       if ((bool)menuContext.m_ObjectSync == false)
       {
           StopMovingButton();
       }
    }   
    
    // Button Update ------------------------------------------------------------------------------
    public void SetupButton(int buttonid, string title)
    {
        // Readies the button for a new id and title: every state flag is cleared, the three
        // children and the label go transparent, and both fade callbacks are rearmed.
        this.m_button_id = buttonid;
        
        this.m_ButtonFlags = 0;

        isHovering = false;
        isVisible = false;
        isDisabled = false;
        isSelectable = false;
        isFadeInComplete = false;

        // Cleared so FixedUpdate does not snap children to stale positions before the next fade-in
        // captures new ones.
        this.basePosition = null;

        // Assumes at least three children, each with a Renderer; zero alpha keeps them hidden
        // until DoFadeIn.
        for(int i = 0; i < 3; i++)
        {
            this.transform.GetChild(i).GetComponent<Renderer>().material.color = new Color(1,1,1,0);
        }

        FadeInCallback =  new System.Action(DoFadeIn);
        FadeoutCallback = new System.Action(DoFadeout);
        
        SetText(title);

        outlineTextMesh.outlineColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        textMesh.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        originalPosition = transform.position;

    }

    /// <summary>
    /// Rearms missing fade callbacks only when a start time is set and remaintime lies strictly
    /// between 0 and Start_Time × SEEK_ONE_SECONDS; with Start_Time 5 and remaintime at or above 5
    /// × SEEK_ONE_SECONDS nothing is rearmed.
    /// </summary>
    public void SetFadeCallback(float remaintime)
    {
        bool isShowButton = FadeTimeInfo.Start_Time > 0;

        if(isShowButton && remaintime < FadeTimeInfo.Start_Time * Constants.ContentConstants.SEEK_ONE_SECONDS && remaintime > 0)
        {
            if (FadeInCallback == null)
            {
                FadeInCallback = new System.Action(DoFadeIn);    
            }

            if (FadeoutCallback == null)
            {
                FadeoutCallback = new System.Action(DoFadeout);
            }
        }
    }

    void Update()
    {
        if (isHidden)
            return;

        float SeekPosition = VideoManager.Instance.SeekPosition;

        // With Start_Time 3 and End_Time 8 the button is selectable only while the seek position
        // is strictly between 3 and 8 times SEEK_ONE_SECONDS and isDisabled is false.
        if (FadeTimeInfo.Start_Time != 0 || FadeTimeInfo.End_Time != 0)
        {
            bool isShowTime = SeekPosition > (FadeTimeInfo.Start_Time * Constants.ContentConstants.SEEK_ONE_SECONDS);
            bool isHideTime = SeekPosition < (FadeTimeInfo.End_Time * Constants.ContentConstants.SEEK_ONE_SECONDS);

            if (isShowTime && isHideTime && isDisabled == false)
            {
                isSelectable= true;
            }
            else
            {
                isSelectable = false;
            }
        }

        // Interactive buttons are excluded here, and a seek position of zero fires neither fade;
        // invoking a callback and then nulling it makes each fade run once.
        if (isVisible == false && isSelectable && IsInteractive() == false)
        {
            if (SeekPosition > 0)
            {
                if (FadeInCallback != null)
                {
                    FadeInCallback();
                    FadeInCallback = null;
                }
            }
        }
        else if (isVisible && isSelectable == false && IsInteractive() == false)
        {
            if (SeekPosition > 0)
            {
                if (FadeoutCallback != null)
                {
                    FadeoutCallback();
                    FadeoutCallback = null;
                }
            }
        }
    }

    /// <summary>
    /// Fades every child to full alpha over 0.5 s and tweens the label through changeAlpha, running
    /// FadeInComplate when done; isVisible is set at once so Update does not start the fade again.
    /// </summary>
    private void DoFadeIn()
    {
        this.m_ButtonFlags |= ButtonFlags.FadeIn;
        foreach (Transform child in transform)
        {
            iTween.FadeTo(child.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
        }

        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onUpdate", "changeAlpha" , "oncomplete", "FadeInComplate", "oncomplatetarget", gameObject));
        isVisible = true;
    }

    /// <summary>
    /// Click handling is turned off before the fade starts, so the button cannot be clicked while
    /// it disappears.
    /// </summary>
    private void DoFadeout()
    {
        DisableClickHandler();

        this.m_ButtonFlags |= ButtonFlags.FadeOut;
        foreach (Transform child in transform)
        {
            iTween.FadeTo(child.gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
        }

        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "onUpdate", "changeAlpha", "oncomplete", "FadeOutComplate", "oncomplatetarget", gameObject));
        isVisible = false;
    }

    /// <summary>
    /// Runs once the children have stopped moving, so the captured positions are their rest
    /// positions; only then are clicks enabled again.
    /// </summary>
    private void FadeInComplate()
    {
        isFadeInComplete = true;
        
        basePosition = new Vector3[3];
                
        for (int i = 0; i < 3; i++)
        {
            basePosition[i] = this.transform.GetChild(i).transform.position;
        }

        this.m_ButtonFlags &= ~ButtonFlags.FadeIn;
        EnabledClickHandler();
    }

    private void FadeOutComplate()
    {
        this.m_ButtonFlags &= ~ButtonFlags.FadeOut;
    }

    /// <summary>
    /// Ignored while IsStay is set, while already hovering or while not selectable, so a repeated
    /// hit does not restart the progress circle.
    /// </summary>
    public void HitButton()
    {
        if (IsStay)
        {
            return;
        }

        if (isHovering)
            return;

        if (isSelectable == false)
            return;
        // 네트워크에 연결되어 있으면 HitButton()에서 서버에 요청합니다.
        if (MenuContext.Instance.IsSyncServerValid == true)
        {
            ButtonUpDownMovement();
            MenuContext.Instance.m_ObjectSync.CallRpcVRButtonUpDownMovement(
                new ObjectSync.RpcParam(parentGameObject.name, gameObject.name));
        }
        // 연결되지 않았다면 직접 호출합니다.
        if ((bool)MenuContext.Instance.m_ObjectSync == false)
        {
            ButtonUpDownMovement();
        }
    }

    /// <summary>
    /// Starts the progress circle on this button and sets isHovering, which drives the bob in
    /// FixedUpdate; hidden non-interactive buttons fade in while gazed at, and an exit button shows
    /// its label.
    /// </summary>
    public void ButtonUpDownMovement()
    {
        this.progressCircle.StartProgress(this.gameObject, null);
        isHovering = true;
        if(isHidden && IsInteractive() == false)
        {
            foreach (Transform child in transform)
            {
                iTween.FadeTo(child.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
            }
            isVisible = true;
        }

        if (IsInteractive() && nextContentId == -2)
        {
            this.transform.Find("Text").gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onUpdate", "changeAlpha"));
        }
        
    }

    /// <summary>
    /// True only for exit (-2) and shopping (-3) buttons without SiteInfo; site buttons always
    /// count as non-interactive.
    /// </summary>
    public bool IsInteractive()
    {
        if (SiteInfo != null)
            return false;
        if (nextContentId == -2) // Exit
            return true;
        if (nextContentId == -3) // Shopping
            return true;

        return false;
    }

    /// <summary>
    /// Does nothing unless hovering, so repeated cancels are harmless; otherwise it stops the
    /// progress circle, fades a hidden button back out and hides an exit button's label.
    /// </summary>
    public void StopMovingButton()
    {
        if (isHovering)
        {
            isHovering = false;
            this.progressCircle.StopProgress();
            if(isHidden)
            {
                isVisible = false;
                foreach (Transform child in transform)
                {
                    iTween.FadeTo(child.gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
                }
                iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "onUpdate", "changeAlpha"));
            }

            if (IsInteractive() && nextContentId == -2)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "onUpdate", "changeAlpha"));
            }
        }
    }

    /// <summary>
    /// Ignored during any fade; the IsClick lock lets OnSelected run only once until
    /// ClickReleaseTrigger clears it.
    /// </summary>
    private void PointerClick()
    {
        if ((this.m_ButtonFlags & (ButtonFlags.FadeIn | ButtonFlags.FadeOut)) != 0)
            return;

        if(IsClick == false)
        {
            IsClick = true;
            OnSelected();
        }        
    }

    public void ClickReleaseTrigger()
    {
        IsClick = false;
    }

  
    public void OpenLink()
    { 
    }

    /// <summary>
    /// Site buttons return after opening the dialog; otherwise every nextContentId above -2,
    /// including -1 and 0, goes to playContentById, -2 runs the exit menu and -3 opens the shopping
    /// sub-menu.
    /// </summary>
    public override void OnSelected()
    {        
        if (SiteInfo != null)
        {
            VideoManager.Instance.ShowBrowserOpenConfirmDialog(ClickReleaseTrigger, SiteInfo.Site_URL);
            return;
        }

        if (nextContentId > -2)
        {
            // A release callback is passed only when PointerClick holds the click lock; a
            // selection made without it passes null.
            System.Action BufferAllClear = null;

            if (IsClick)
            {
                // A click lock taken by PointerClick is released through playContentById.
                BufferAllClear = ClickReleaseTrigger;
            }

            VideoManager.Instance.playContentById(nextContentId, null, BufferAllClear);
        }
        if (nextContentId == -2)
        {
            // Needs a scene object named Sphere whose direct children are the buttons, and an
            // object named Description with a DescriptionManager.
            foreach (Transform child in GameObject.Find("Sphere").transform)
            {
                // null check
                if(child.GetComponent<VRButton>() != null)
                {
                    // Buttons whose ids are listed in showMenuIds are shown, this exit button is
                    // disabled, other exit buttons are re-enabled (click lock released) and the rest
                    // are hidden.
                    if (showMenuIds.Contains(child.GetComponent<VRButton>().nextContentId))
                    {
                        foreach (Transform sub in child)
                        {
                            iTween.FadeTo(sub.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
                        }
                        iTween.ValueTo(child.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onUpdate", "changeAlpha"));
                        child.GetComponent<VRButton>().isSelectable = true;
                    }
                    else if (child == this.transform)
                    {
                        child.GetComponent<VRButton>().isSelectable = false;
                        child.GetComponent<VRButton>().isDisabled = true;
                    }
                    else if (child.GetComponent<VRButton>().nextContentId == -2)
                    {
                        child.GetComponent<VRButton>().isSelectable = true;
                        child.GetComponent<VRButton>().isDisabled = false;
                        child.GetComponent<VRButton>().ClickReleaseTrigger();
                    }
                    else
                    {
                        foreach (Transform sub in child)
                        {
                            iTween.FadeTo(sub.gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
                        }
                        iTween.ValueTo(child.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "onUpdate", "changeAlpha"));
                        child.GetComponent<VRButton>().isSelectable = false;
                    }
                }              
            }

            GameObject.Find("Description").GetComponent<DescriptionManager>().FadeInOut();
        }

        // Disables this button, turns on the renderers and colliders of the three sub-buttons at
        // scale 0.2, then runs two tweens: 0.8 s easeOutBack for position and 1.2 s easeOutQuint
        // for rotation.
        if (nextContentId == -3)
        {
            this.isSelectable = false;
            this.isDisabled = true;

            CartButton.transform.localScale = new Vector3(0, 0, 0);
            FaceBookButton.transform.localScale = new Vector3(0, 0, 0);
            HeartButton.transform.localScale = new Vector3(0, 0, 0);

            CartButton.GetComponent<Renderer>().enabled = true;
            FaceBookButton.GetComponent<Renderer>().enabled = true;
            HeartButton.GetComponent<Renderer>().enabled = true;
            // Requires a child at the path Heart/Pinked under this button.
            this.transform.Find("Heart/Pinked").GetComponent<Renderer>().enabled = true;

            CartButton.GetComponent<Collider>().enabled = true;
            FaceBookButton.GetComponent<Collider>().enabled = true;
            HeartButton.GetComponent<Collider>().enabled = true;   
            
            CartButton.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            FaceBookButton.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            HeartButton.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.8f, "onUpdate", "showShoppingSubMenu", "easeType" , "easeOutBack"));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 1.2f, "onUpdate", "showShoppingSubMenu2", "easeType" , "easeOutQuint"));
            StartCoroutine(ShowUIText());
        }
    }

    /// <summary>
    /// The 1.1 s wait ends just before the 1.2 s rotation tween finishes.
    /// </summary>
    IEnumerator ShowUIText()
    {
        yield return new WaitForSeconds(1.1f);

        CartButton.GetComponent<ShoppingButton>().ShowUIText();
        FaceBookButton.GetComponent<ShoppingButton>().ShowUIText();
        HeartButton.GetComponent<ShoppingButton>().ShowUIText();
    }
    
    /// <summary>
    /// iTween onUpdate target: sets the outline and text alpha together, keeping the black outline
    /// and white text colors.
    /// </summary>
    void changeAlpha(float alpha)
    {
        outlineTextMesh.outlineColor = new Color(0.0f, 0.0f, 0.0f, alpha);
        textMesh.color = new Color(1.0f, 1.0f, 1.0f, alpha);
    }

    /// <summary>
    /// As delta goes from 0 to 1 the cart moves x -6 to -2, the Facebook button y 5 to 3 and the
    /// heart x 6 to 2; easeOutBack briefly pushes delta past 1, overshooting these ends.
    /// </summary>
    void showShoppingSubMenu(float delta)
    {
        CartButton.transform.localPosition = new Vector3(4 * delta - 6, 0, -0.05f);
        FaceBookButton.transform.localPosition = new Vector3(0.08f, -2 * delta + 5, -0.05f);
        HeartButton.transform.localPosition = new Vector3(-4 * delta + 6, 0, -0.05f);
    }

    /// <summary>
    /// Over the tween the cart spins z 0 to 360, the Facebook button unwinds z 220 to 0 and the
    /// heart spins z 0 to -360.
    /// </summary>
    void showShoppingSubMenu2(float delta)
    {
        CartButton.transform.localRotation = Quaternion.Euler(0, 320, 360 * delta);
        FaceBookButton.transform.localRotation = Quaternion.Euler(330, 0, -220 * delta + 220);
        HeartButton.transform.localRotation = Quaternion.Euler(0, 30, -360 * delta);
    }

    /// <summary>
    /// The site name takes precedence over title; the game object is renamed to the label text, and
    /// that name is what the sync RPC parameters carry.
    /// </summary>
    void SetText(string title)
    {
        if (SiteInfo != null)
        {
            textMesh.text = SiteInfo.Site_Name;
        }
        else
        {
            textMesh.text = title;
        }
        gameObject.name = textMesh.text;
    }

    /// <summary>
    /// The counter advances by 3 and wraps at 10000, so only every other step is even and moves;
    /// the phase is (frameCnt % 200) / 199 of a sine cycle, e.g. frameCnt 50 gives sin(2π·50/199) ≈
    /// 1.0, a step of about amplitude 0.1 upward.
    /// </summary>
    void FixedUpdate()
    {
        if (isHovering)
        {
            frameCnt += speed;

            if (10000 <= frameCnt)
                frameCnt = 0;

            if (frameCnt  % 2 == 0 && IsInteractive() == false)
            {
                float yOffset = Mathf.Sin(((Mathf.PI * 2) * ((frameCnt % 200)) / 199));

                foreach (Transform child in this.transform)
                {
                    child.transform.DOBlendableLocalMoveBy(new Vector3(0, amplitude * yOffset, 0), 0.0f);   
                }   
            }
        }
        else
        {
            // Resets the counter and, after fade-in has captured basePosition, snaps the first
            // three children back to undo the bob steps added while hovering.
            frameCnt = 0;  
            if (isFadeInComplete && basePosition != null)
            {
                for (int i = 0; i < 3; i++)
                {
                   this.transform.GetChild(i).transform.position = basePosition[i];
                }
            }    
        }
    }

    /// <summary>
    /// Resets the thumbnail sprite's material tint to white; it expects a child named Thumbnail,
    /// and the check skips a missing SpriteRenderer or material.
    /// </summary>
    void OnDestroy()
    {
        SpriteRenderer thumbnail = this.transform.Find("Thumbnail").GetComponent<SpriteRenderer>();

        if (thumbnail != null && thumbnail.material)
        {
            thumbnail.material.color = Color.white;
        }

        basePosition = null;
    }
}
