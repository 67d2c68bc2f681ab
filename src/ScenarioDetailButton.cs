/*
 * Sets up one button on the scenario detail panel. It sets the button's localized label, picks
 * pointer or gaze input for the current lens mode, and hands the selection to a
 * ScenarioDetailButtonAction. Prepare stores the panel, builds the action, registers the button
 * and attaches the input callbacks, so it has to run before any input arrives. A click starts the
 * action's coroutine, and a gaze runs a progress fill whose completion calls back into
 * OnDetailButtonClick. The ButtonSelected flag blocks a second selection until the action calls
 * SelectedEnd.
 */
using System;
using VELDAZA.Dialog;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioDetailButton : ObjectHandler
{
    /// <summary>
    /// Set by the lens handlers. Hit and cancel read it to decide whether to swap sprites, and the
    /// action reads it to decide whether to run the click callback.
    /// </summary>
    public enum ButtonPointerType
    { 
        Pointer , 
        Gaze , 
    }
    [Flags]
    public enum ButtonState{
        ButtonDown = 1 << 0 , 
        ButtonSelected = 1 << 1 , 
    }
    [SerializeField]
    Text ButtonName;
    public Constants.DetailButtonType Type;
    public ButtonPointerType PointerType;
    public ScenarioDetailButtonAction m_actor;
    public ScenarioDetailPanel m_Panel;
    Button m_Button;
    public Func<bool> FadeEnd;
    public ButtonState ButtonFlags { get;private set;}
    
    void Awake(){
        // Japanese system language gets Japanese labels and every other language gets English,
        // using the serialized Type.
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            SetJAButtonName();
        }else{
            SetEnButtonName();
        }
        m_Button = GetComponent<Button>();
    }

    #region button setting

    public void Prepare(Action _pointerClick , ScenarioData _data , GameObject menuObjectGO , ScenarioDetailPanel panel)
    {
        m_Panel = panel;
        SetUpButtonAction(_pointerClick , _data  , menuObjectGO);
        this.SetUp(null, Constants.TriggerCategory.Button, Constants.CollisionType.Other, 0, true);
        SetButtonHandler ();
        // Setting this to zero clears a ButtonSelected bit left from earlier use, so a button that
        // is prepared again can be clicked again.
        ButtonFlags = 0;
    }
    
    public void SetJAButtonName()
    {
        // Any type not listed, such as Close, keeps whatever text the label already had.
        switch (this.Type) {
        case Constants.DetailButtonType.Delete:
            ButtonName.text = "削除";
            break;

        case Constants.DetailButtonType.Play:
            ButtonName.text = "再生";
            break;

        case Constants.DetailButtonType.Streaming:
            ButtonName.text = "ストリーミング";
            break;

        case Constants.DetailButtonType.Download:
            ButtonName.text = "ダウンロード";
            break;
        }
    }

    public void SetEnButtonName()
    {
        switch (this.Type) {
        case Constants.DetailButtonType.Delete:
            ButtonName.text = "Delete";
            break;

        case Constants.DetailButtonType.Play:
            ButtonName.text = "Play";
            break;

        case Constants.DetailButtonType.Streaming:
            ButtonName.text = "Streaming";
            break;

        case Constants.DetailButtonType.Download:
            ButtonName.text = "Download";
            break;
        }

    }

    public void SetButtonHandler()
    {
        var lensType = MenuContext.Instance.GetLensType;
        // Every lens type other than Solo goes to TwoLensHandler, which may pass on to the GearVR
        // touch path.
        if (lensType == Constants.LensType.Solo)
        {
            SingleLensHandler();
        }
        else
        {
            TwoLensHandler();
        }
    }
    
	void SetUpButtonAction( Action PointerClick , ScenarioData data , GameObject menuObjectGO)
	{
        switch (Type) {
        case Constants.DetailButtonType.Play:
        case Constants.DetailButtonType.Streaming:
            // For Play and Streaming, the same delegate becomes both the action's click callback
            // and its gaze completion. On a completed gaze it calls OnDetailButtonClick and starts
            // the selection. When the action runs it from inside the selection, the ButtonSelected
            // bit is already set, so the call does nothing.
            m_actor = new ScenarioDetailButtonAction (data , Type , Constants.PanelCloseType.FadeClose , () => {
                OnDetailButtonClick();
            } , this , menuObjectGO);
            break;
        default:
            // This adds to the local parameter only, because delegates are immutable and the
            // caller's delegate is left unchanged. A null argument leaves just this lambda.
            PointerClick += () => {
				if (MenuContext.Instance.NetworkClient == false) {
                    if(MenuContext.Instance.GetLensType == Constants.LensType.Solo){
					    MenuContext.Instance.UIButtonCanvasEnabled(true);
                    }else{
                        GlobalCardboard.Instance.ShowButton();
                    }
				}
                CategoryManager.Instance.EnalbedHandlers();
				MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
                // Delete leaves the setting menu button off, and every other type switches it back
                // on.
                if(Type != Constants.DetailButtonType.Delete) MenuContext.Instance.SettingMenuGroup.ToggleButton(true);    
                OnDetailButtonClick();    
			};
            m_actor = new ScenarioDetailButtonAction (data, Type, Constants.PanelCloseType.Default, PointerClick , this , menuObjectGO);
            break;
        }
	}
    #endregion

    public bool IsClickValid()
    {
        // m_Panel is set only in Prepare, so this works only after Prepare has run.
        return m_Panel.IsButtonALLTapRelease();
    }

    public override void SingleLensHandler ()
    {
        PointerType = ButtonPointerType.Pointer;
        // Adds the handler only when none is attached, so calling this again does not stack a
        // second subscription.
        if (OnPointerClickCallback == null) {
            OnPointerClickCallback += OnDetailButtonClick;
        }
        if (OnPointerEnterCallback != null) {
            OnPointerEnterCallback -= OnDetailButtonHit;
        }
        if (OnPointerExitCallback != null) {
            OnPointerExitCallback -= OnDetailButtonCancel;
        }
    }

    public override void TwoLensHandler ()
    {
		var syncPlatform = MenuContext.Instance.m_SyncPlatform;
		// A networked client whose synced target platform is GearVR uses hit and cancel callbacks
		// instead of pointer enter and exit.
		if (MenuContext.Instance.NetworkClient && syncPlatform != null) {
			if (syncPlatform.targetPlatform == Constants.Platform.GearVR.ToString ()) {
				GearVRTouchHandler ();
				return;
			}
		}

		PointerType = ButtonPointerType.Gaze;
        if (OnPointerClickCallback != null) {
            OnPointerClickCallback -= OnDetailButtonClick;
        }
        if (OnPointerEnterCallback == null) {
            OnPointerEnterCallback += OnDetailButtonHit;
        }
        if (OnPointerExitCallback == null) {
            OnPointerExitCallback += OnDetailButtonCancel;
        }
    }

    public override void GearVRTouchHandler ()
    {
        PointerType = ButtonPointerType.Gaze;
        if (HitCallback == null) {
            HitCallback += OnDetailButtonHit;
        }
        if (CancelCallback == null) {
            CancelCallback += OnDetailButtonCancel;
        }
    }

    public override void DemoRecvHandler ()
    {
        PointerType = ButtonPointerType.Gaze;
        if (HitCallback == null) {
            HitCallback += OnDetailButtonHit;
        }
        if (CancelCallback == null) {
            CancelCallback += OnDetailButtonCancel;
        }
    }
  
    public void SelectedEnd()
    {
        ButtonFlags &= ~ButtonState.ButtonSelected;
    }

    public void OnDetailButtonClick()
    {
        // Example: when ButtonFlags is 0, the bit is set (value 2) and the coroutine starts.
        // Further clicks are ignored until SelectedEnd clears it.
        if (m_actor != null && ( ButtonFlags & ButtonState.ButtonSelected ) == 0) {
            ButtonFlags |= ButtonState.ButtonSelected;
            StartCoroutine(m_actor.OnSelectedAsync());
        }
    }

    public void OnDetailButtonHit()
    {
        if (m_actor != null) {
            // In gaze mode the highlighted sprite shows while the fill runs, and cancelling
            // switches to disabledSprite.
            if (PointerType == ButtonPointerType.Gaze && m_Button != null && m_Button.image != null) {
                m_Button.image.sprite = m_Button.spriteState.highlightedSprite;
            }
            m_actor.OnGazeEnterProgress();
        }
    }

    public void OnDetailButtonCancel()
    {
        if (m_actor != null) {
            if (PointerType == ButtonPointerType.Gaze && m_Button != null && m_Button.image != null) {
                m_Button.image.sprite = m_Button.spriteState.disabledSprite;
            }

            m_actor.OnGazeExit();
        }
    }
}
