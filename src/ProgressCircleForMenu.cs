/*
 * Drives the menu's gaze selection ring. StartProgress or StartProgressForDetailPanel records the
 * gazed button and starts grow tweens, and FixedUpdate then adds ProgressSpeed each physics step.
 * Once the amount passes maxAmount it selects once: through the button's gaze click callback if it
 * has one, otherwise through SelectedButton, which runs the stored callback or the action mapped
 * to HitType. Afterwards StopProgress shrinks the ring and the hit types reset to NONE. In sync
 * server mode the choice is also sent by RPC, which clients handle in SelectedClientButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProgressCircleforMenu : ProgressCircleBase
{
    public ButtonSync buttonSync;

    /// <summary>
    /// HitType is what a finished progress acts on; NextHitType comes from SetNextHitType and is
    /// copied to HitType at completion; StayType keeps NextHitType from when the last animation
    /// started and is read by SelectedButtonForGearVR.
    /// </summary>
    private Constants.HitButtonType HitType;
    private Constants.HitButtonType NextHitType;
    private Constants.HitButtonType StayType;

    private GameObject currentScenario;
    public ScenarioDetailButtonAction m_actor;

    [NonSerialized]
    public long nextContentId;

    private float currentScale;

    /// <summary>
    /// Built in Setup; a hit type with no entry is logged as an error instead of acting.
    /// </summary>
    private Dictionary<Constants.HitButtonType, ProgressCompleteActionState> ProgressCompleteDictionary;

    /// <summary>
    /// ITweenStateList holds one state for the ring and one for the dot; ITweenSelect and
    /// ItweenStop hold the states whose grow or shrink tween is running.
    /// </summary>
    public List<ITweenState> ITweenStateList;

    public List<ITweenState> ITweenSelect;

    public List<ITweenState> ItweenStop;

    private MenuController controller;

    public enum AnimationType
    {
        Start,
        Stop
    }

    public Constants.HitButtonType GetHitType
    {
        get
        {
            return HitType;
        }
    }

    public override Transform GetProgressTransform()
    {
        return ProgressCircleGO.transform;
    }

    void Start()
    {
        Setup();
    }

    /// <summary>
    /// In server mode the type is sent to clients first and then stored; it only takes effect when
    /// a later progress completes.
    /// </summary>
    public override void SetNextHitType(Constants.HitButtonType type)
    {
        if (MenuContext.Instance.IsSyncServerValid)
        {
            MenuContext.Instance.m_ObjectSync.CallRpcClientSetNextHitType(type.ToString());
        }

        NextHitType = type;
    }

    public override void Setup()
    {
        // Resets progress and the current button, so running Setup again drops a progress in
        // flight.
        controller = GetComponent<MenuController>();
        currentAmount = 0f;
        currentButton = null;
        currentScenario = null;

        isRunning = false;

        ProgressSpeed = Constants.AppConstants.PROGRESS_CIRCLE_SPEED;

        SetUpCircleScale();

        ProgressCompleteDictionary = new Dictionary<Constants.HitButtonType, ProgressCompleteActionState>();

        ITweenStateList = null;
        ItweenStop = null;
        ProgressScales = null;

        ITweenStateList = new List<ITweenState>();
        ItweenStop = new List<ITweenState>();
        ITweenSelect = new List<ITweenState>();

        // Index 0 is the inspector resting scale and index 1 the grown scale used while progress
        // runs; keys are object names, so the ring and dot objects need different names or this
        // initializer throws on a duplicate key.
        ProgressScales = new Dictionary<string, List<Vector3>>()
        {
            {ProgressCircleGO.name, new List<Vector3> () { ProgressCircleScale, new Vector3(0.05f, 0.05f ,0.1f)} },
            {DotCircleGO.name, new List<Vector3> () { DotCircleScale, new Vector3(0.05f, 0.05f ,0.1f)}}
        };

        ProgressCompleteDictionary.Add(Constants.HitButtonType.ForwardButton, new ProgressCompleteActionState(RightArrowButtonSelected, this));
        ProgressCompleteDictionary.Add(Constants.HitButtonType.BackwardButton, new ProgressCompleteActionState(LeftArrowButtonSelected, this));
        ProgressCompleteDictionary.Add(Constants.HitButtonType.GlassesButton, new ProgressCompleteActionState(GlassesButtonSelected, this));
        ProgressCompleteDictionary.Add(Constants.HitButtonType.categoryButton, new ProgressCompleteActionState(CategoryButtonSelected, this));
        ProgressCompleteDictionary.Add(Constants.HitButtonType.SampleButton, new ProgressCompleteActionState(SampleButtonSelected, this));
        ProgressCompleteDictionary.Add(Constants.HitButtonType.SampleButton2, new ProgressCompleteActionState(SampleButton2Selected, this));

        // The tween loops look up ProgressScales by the names of these owners.
        ITweenStateList.Add(new ITweenState(ProgressCircleGO, this.gameObject));
        ITweenStateList.Add(new ITweenState(DotCircleGO, this.gameObject));

        IsActive = true;
    }

    public void StartProgressForDetailPanel(GameObject button, GameObject MenuObjetGO, Action selectedCallback)
    {
        SelectedCallback = selectedCallback;
        isRunning = true;

        // A call for the same button keeps the accumulated amount and only replaces the callback
        // and restarts the grow tween.
        if (currentButton != button)
        {
            currentAmount = 0f;
            currentButton = button;

            // currentScenario changes only when the source carries ScenarioInfo; otherwise the
            // earlier scenario stays for cancelDownload.
            if (MenuObjetGO.GetComponent<ScenarioInfo>() != null)
            {
                currentScenario = MenuObjetGO;
            }
        }

        StartAnimation();
    }

    public override void StartProgress(GameObject button, Action selectedCallback = null)
    {
        SelectedCallback = selectedCallback;
        isRunning = true;

        if (currentButton != button)
        {
            currentAmount = 0f;
            currentButton = button;

            if (button.transform.parent != null &&
                button.transform.parent.GetComponent<ScenarioInfo>() != null)
            {
                currentScenario = button.transform.parent.gameObject;
            }
        }

        StartAnimation();
    }

    #region アニメーション
    private void StartAnimation()
    {
        // Cleared first so that OnStartHandler re-adds each state as its tween begins.
        ITweenSelect.Clear();

        StartScaleAnimation();

        StayType = NextHitType;
    }

    private void StartScaleAnimation()
    {
        foreach (var state in ITweenStateList)
        {
            // iTween calls the handlers by these string names on this object, so renaming a
            // handler method breaks its callback.
            iTween.ScaleTo(state.Owner, iTween.Hash("scale", ProgressScales[state.Owner.name][1], "time", DefaultScaleTime,
                                                "onstart", "OnStartHandler", "onstartparams", state, "onstarttarget", this.gameObject,
                                                "onupdate", "OnUpdateHandler", "onupdateparams", state, "onupdatetarget", this.gameObject,
                                                "oncomplete", "OnCompleteHandler", "oncompleteparams", state, "oncompletetarget", this.gameObject));
        }
    }

    private void StopScaleAnimation()
    {
        foreach (var state in ITweenStateList)
        {
            iTween.ScaleTo(state.Owner, iTween.Hash("scale", ProgressScales[state.Owner.name][0], "time", DefaultScaleTime,
                                                "onstart", "OnStopStartHandler", "onstartparams", state, "onstarttarget", this.gameObject,
                                                "onupdate", "OnStopUpdateHandler", "onupdateparams", state, "onupdatetarget", this.gameObject,
                                                "oncomplete", "OnStopCompleteHandler", "oncompleteparams", state, "oncompletetarget", this.gameObject));
        }
    }

    /// <summary>
    /// Together with OnCompleteHandler this keeps ITweenSelect equal to the states whose grow tween
    /// has started and not finished.
    /// </summary>
    public void OnStartHandler(ITweenState state)
    {
        if (!ITweenSelect.Contains(state))
        {
            ITweenSelect.Add(state);
        }

        state.OnStart();
    }
    public void OnCompleteHandler(ITweenState state)
    {
        state.OnComplete();

        if (ITweenSelect.Contains(state))
        {
            ITweenSelect.Remove(state);
        }
    }
    public void OnUpdateHandler(ITweenState state)
    {
        state.OnUpdate();
    }

    /// <summary>
    /// The shrink tween handlers keep ItweenStop in the same way.
    /// </summary>
    public void OnStopStartHandler(ITweenState state)
    {
        if (!ItweenStop.Contains(state))
        {
            ItweenStop.Add(state);
        }

        state.OnStart();
    }
    public void OnStopUpdateHandler(ITweenState state)
    {
        state.OnUpdate();
    }
    public void OnStopCompleteHandler(ITweenState state)
    {
        state.OnComplete();

        if (ItweenStop.Contains(state))
        {
            ItweenStop.Remove(state);
        }
    }
    #endregion
    #region progress関連
    /// <summary>
    /// isSelected is cleared here so the next progress can select again.
    /// </summary>
    public override void StopProgress()
    {
        ItweenStop.Clear();

        currentAmount = 0f;
        currentButton = null;

        isRunning = false;
        isSelected = false;

        StopScaleAnimation();
    }
    //プログレスの値を追加していく
    private void AddAmount()
    {
        currentAmount += ProgressSpeed;
    }
    /// <summary>
    /// Runs per physics step, so the fill rate depends on the fixed timestep; if ProgressSpeed were
    /// 0.02 the amount would pass 0.99 on the 50th step (0.98 after 49).
    /// </summary>
    private void FixedUpdate()
    {
        if (!enabled)
        {
            ItweenStop.Clear();
            return;
        }

        if (isRunning &&
            currentAmount < 1f)
        {
            AddAmount();
        }

        // isSelected makes this fire once per progress until StopProgress clears it.
        if (isRunning &&
            currentAmount > maxAmount &&
            !isSelected)
        {
            isSelected = true;

            if (NextHitType != HitType)
            {
                HitType = NextHitType;
            }

            // A gaze click callback on the button takes over, and the HitType action is not run.
            var handler = currentButton.GetComponent<ObjectHandler>();
            //gazectriiver登場によりcallbackの存在を考慮する
            if (handler != null && handler.OnGazeClickCallback != null)
            {
                handler.OnGazeClick();
            }
            else
            {
                // Server mode sends HitType to clients and also selects locally; client-only mode
                // selects nothing here and waits for SelectedClientButton.
                if (MenuContext.Instance.IsSyncServerValid)
                {
                    MenuContext.Instance.m_ObjectSync.CallRpcClientOnSelectedButtonForMenu(HitType.ToString());
                    SelectedButton();
                }
                else if(!MenuContext.Instance.IsSyncClientValid)
                {
                    SelectedButton();
                }
            }
        }

        // Drawn every step even when idle, so the ring shows the reset amount after StopProgress.
        SetProgress(currentAmount);
    }

    /// <summary>
    /// A stored callback has priority and is used once; otherwise the HitType action runs. Either
    /// way the ring stops and both hit types reset to NONE.
    /// </summary>
    public void SelectedButton()
    {
        if(SelectedCallback != null)
        {
            SelectedCallback();
            SelectedCallback = null;
        }
        else if (ProgressCompleteDictionary.ContainsKey(HitType))
        {
            ProgressCompleteDictionary[HitType].OnAction();
        }
        else
        {
            VELDAZA.Utility.LogUtility.LogCurrentMethodError(HitType.ToString());
        }

        StopProgress();
        NoneButtonSelected();
    }

    /// <summary>
    /// Acts on StayType, and stops and resets only when that type has an action; otherwise nothing
    /// changes.
    /// </summary>
    public void SelectedButtonForGearVR()
    {
        if (ProgressCompleteDictionary.ContainsKey(StayType))
        {
            ProgressCompleteDictionary[StayType].OnAction();
            StopProgress();
            NoneButtonSelected(); 
        }
    }

    /// <summary>
    /// The string is parsed back into a hit type; stopping and resetting happen for any non-empty
    /// string, even when parsing or the lookup fails.
    /// </summary>
    public void SelectedClientButton(string HitButtonTypeStr)
    {
        if (!string.IsNullOrEmpty(HitButtonTypeStr))
        {
            if (SelectedCallback != null)
            {
                SelectedCallback();
                SelectedCallback = null;
            }
            else
            {
                Constants.HitButtonType HitButtonType;

                if (GlobalUtil.EnumTryParse(HitButtonTypeStr, out HitButtonType))
                {
                    if (ProgressCompleteDictionary.ContainsKey(HitButtonType))
                    {
                        ProgressCompleteDictionary[HitButtonType].OnAction();
                    }
                    else
                    {
                        Debug.LogError("ProgressCompleteDictionaryに該当のキーが見つかりません HitButtonTypeStr " + HitButtonTypeStr);
                    }
                }
                else
                {
                    Debug.LogError("HitButtonTypeのParseに失敗しました HitButtonTypeStr " + HitButtonTypeStr);
                }
            }

            StopProgress();
            NoneButtonSelected();
        }
        else
        {
            Debug.LogError("HitButtonTypeStrがnullかemptyなので実行できません");
        }
    }

    public void NoneButtonSelected()
    {
        NextHitType = Constants.HitButtonType.NONE;
        HitType = Constants.HitButtonType.NONE;
    }
    #endregion

    #region Button実行関連
    /// <summary>
    /// Single lens hides the UI button canvas and other lens types hide the cardboard buttons, then
    /// the next page loads as a coroutine on this object.
    /// </summary>
    public void RightArrowButtonSelected()
    {
		if (MenuContext.Instance.GetLensType == Constants.LensType.Single)
        {
            MenuContext.Instance.UIButtonCanvasEnabled(false);
        }
        else
        {
            GlobalCardboard.Instance.HideButton();
        }

        StartCoroutine(controller.ContentsLoadCoroutine(Constants.MenuPageType.NEXT, true));
    }

    public void LeftArrowButtonSelected()
    {
		if (MenuContext.Instance.GetLensType == Constants.LensType.Single)
        {
            MenuContext.Instance.UIButtonCanvasEnabled(false);
        }
        else
        {
            GlobalCardboard.Instance.HideButton();
        }

        StartCoroutine(controller.ContentsLoadCoroutine(Constants.MenuPageType.PREV, true));
    }

    /// <summary>
    /// Two lens opens the glasses dialog for the current button; other lens types switch straight
    /// to Single.
    /// </summary>
    private void GlassesButtonSelected()
    {
        if (currentButton != null)
        {
            if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
            {
                VELDAZA.Dialog.DialogManager.Instance.showDialog(Constants.HitButtonType.GlassesButton, currentButton, Constants.DialogState.Glasses, null);
            }
            else
            {
                MenuContext.Instance.SwitchLens(Constants.LensType.Single, null);
            }
        }
    }

    private void CategoryButtonSelected()
    {
        if (currentButton != null)
        {
            currentButton.GetComponent<CategoryButton>().Click();
        }
    }

    private void SampleButtonSelected()
    {
        if (currentButton != null)
        {
            VELDAZA.Dialog.DialogManager.Instance.showDialog(Constants.HitButtonType.SampleButton, currentButton, Constants.DialogState.Sample, null);
        }
    }

    private void SampleButton2Selected()
    {
		if(currentButton != null)
		{
            VELDAZA.Dialog.DialogManager.Instance.showDialog(Constants.HitButtonType.SampleButton2, currentButton, Constants.DialogState.Sample, null);
		}
    }

    public System.Collections.IEnumerator FadeInAsync()
    {
        FadeIn();
        yield return null;
    }
    #endregion

    #region ボタン生成呼ばれるメソッド
    /// <summary>
    /// Uses the scenario recorded by the latest start whose source carried ScenarioInfo.
    /// </summary>
    public void cancelDownload()
    {
        controller.CancelDownload(currentScenario);
        controller.CancelDownloadQueue(currentScenario);
    }

    public override void HideDot()
	{
        ProgressCircleGO.SetActive(false);
    }

	public override void ShowDot()
	{
        ProgressCircleGO.SetActive(true);
	}

    public override void FadeIn()
	{
		isHidden = false;
        iTween.FadeTo(CursorGO, iTween.Hash("alpha", 1, "time", 0.2f));
        iTween.FadeTo(DotCircleGO, iTween.Hash("alpha", 1, "time", 0.2f));
        iTween.FadeTo(CircleGO, iTween.Hash("alpha", 1, "time", 0.2f));
    }

	/// <summary>
	/// isHidden stops repeated FadeOut calls from starting new tweens, while FadeIn starts its
	/// fade-in tweens on every call.
	/// </summary>
	public override void FadeOut()
	{
		if(!isHidden)
		{
			isHidden = true;
            iTween.FadeTo(CursorGO, iTween.Hash("alpha", 0, "time" , 0.2f));
            iTween.FadeTo(DotCircleGO, iTween.Hash("alpha", 0, "time", 0.2f));
            iTween.FadeTo(CircleGO, iTween.Hash("alpha", 0, "time", 0.2f));
		}
	}
    #endregion

    /// <summary>
    /// Wraps a button action so that a null action is ignored when OnAction runs.
    /// </summary>
    public class ProgressCompleteActionState
    {
        Action callback;
        public ProgressCircleforMenu Progress;

        public ProgressCompleteActionState(Action action, ProgressCircleforMenu progress)
        {
            callback = action;
            Progress = progress;
        }

        public void OnAction()
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
