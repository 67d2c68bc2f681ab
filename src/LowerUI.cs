/*
 * Builds and switches the bottom bar of gaze and tap buttons. SetUp must run first: its first call
 * makes the name-to-action table, sets each button's label from MenuDocument and wires its
 * ObjectHandler, and every call sets the mode and hides or shows buttons for it. Buttons are found
 * by child name on each call, and a button counts as usable while its collider is enabled; labels
 * show only on usable buttons while UITextVisible holds. The FocusPlane's gaze drives ShowUITexts
 * and HideUITexts, ForceShowUI shows labels for a while, and while the resume button is up the
 * other labels stay hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 下部のUI。動画再生中はコントロールバー（メニューに戻る・ひとつ前へ・15秒戻る・15秒進む・再生・一時停止・再開）、
/// メニューでは表示モード切替ボタン。
/// Each control is a child named after its key in MenuDocument ("Home", "Back", "Bwd", "Fwd",
/// "Play", "Pause", "Resume"), with a child "Text" holding its label.
/// </summary>
public class LowerUI : MonoBehaviour
{
    /// <summary>
    /// 見下ろすと当たる板。当たるとラベルを表示し、外れると隠す
    /// </summary>
    public FocusPlane FocusPlane;

    /// <summary>
    /// 表示モード切替ボタン（メニューのみ）
    /// </summary>
    public Glasses GlassesButton;

    // 再開ボタンは別扱い(ShowResumeButton / HideResumeButton)
    private static readonly string[] ControlButtonNames = { "Home", "Back", "Bwd", "Fwd", "Play", "Pause" };
    /// <summary>
    /// Kept out of ControlButtonNames, so SetTextsVisible never changes the resume label.
    /// </summary>
    private const string ResumeButtonName = "Resume";

    /// <summary>
    /// ForceShowUIでラベルを出しておく秒数
    /// </summary>
    private const float ForceShowTime = 3.0f;

    /// <summary>
    /// Read by ShowUITexts and HideUITexts to decide whether the glasses button label changes too.
    /// </summary>
    private Constants.MainMode m_Mode;
    /// <summary>
    /// Kept between SetUp calls, so a call without vrType reuses it; before any is given it holds
    /// Cardboard, the zero value.
    /// </summary>
    private Constants.VRType m_VRType;

    // ボタン名 → 選択した時の処理
    private Dictionary<string, Action> m_ButtonActions;

    /// <summary>
    /// コントロールのラベルを表示しているか（表示中は視線のトラッキングを記録しない）
    /// </summary>
    public bool UITextVisible { get; private set; }

    /// <summary>
    /// 再開ボタンを表示しているか
    /// </summary>
    public bool IsResumeButton { get; private set; }

    /// <summary>
    /// モードに合わせて設定する。VRTypeを省略した時は前回のものを使う
    /// </summary>
    public void SetUp(Constants.MainMode mode, Constants.VRType? vrType = null)
    {
        m_Mode = mode;
        if (vrType.HasValue)
        {
            m_VRType = vrType.Value;
        }

        // The button handlers are set once; later calls only switch what is usable.
        if (m_ButtonActions == null)
        {
            // Only the first SetUp call gets here, since SetUpButtons fills m_ButtonActions.
            SetUpButtons();
        }

        if (mode == Constants.MainMode.Menu)
        {
            foreach (string buttonName in ControlButtonNames)
            {
                SetDisable(buttonName);
            }
            SetDisable(ResumeButtonName);
            IsResumeButton = false;

            FocusPlane.PrepareMenu(HideUITexts);

            GlassesButton.HitCallback = GlassesButton.HitGlasses;
            // GearVRには一眼モードが無いので切替ボタンはCardboardだけ
            GlassesButton.SetUp(m_VRType == Constants.VRType.Cardboard);
        }
        else
        {
            // ホームと戻るはフェードが終わってから(HomeAndBackEnabled)
            SetDisable("Home");
            // Only Home and Back are forced off in contents mode; the other controls keep whatever
            // state they had.
            SetDisable("Back");

            FocusPlane.PrepareContents(HideUITexts);

            // In contents mode the glasses button gets false whatever the VR type.
            GlassesButton.SetUp(false);
        }
    }

    private void SetUpButtons()
    {
        // Every key must match a child name: transform.Find returns null for a missing child and
        // the loop below then throws on it.
        m_ButtonActions = new Dictionary<string, Action>()
        {
            { "Home",  () => VideoManager.Instance.CallMainMenu(VideoManager.ContentToMenuType.MenuSelected) },
            { "Back",  () => VideoManager.Instance.OnAndroidBackButton() },
            { "Bwd",   () => VideoManager.Instance.rewind(null) },
            { "Fwd",   () => VideoManager.Instance.fastForward(null) },
            { "Play",  () => VideoManager.Instance.PauseAndPlay() },
            { "Pause", () => VideoManager.Instance.PauseAndPlay() },
            { ResumeButtonName, () => VideoManager.Instance.Resume(null) }
        };

        // 日本語以外は英語
        string language = Application.systemLanguage == SystemLanguage.Japanese ? "JA" : "EN";
        // Both this lookup and texts[item.Key] use the indexer, so a missing language or button
        // key throws.
        Dictionary<string, string> texts = MenuDocument.Instance.ButtonLanguageDictionary[language];

        foreach (var item in m_ButtonActions)
        {
            Transform button = transform.Find(item.Key);
            // Declared inside the loop, so each closure below captures this iteration's button and
            // action.
            Action action = item.Value;

            button.Find("Text").GetComponent<TextMesh>().text = texts[item.Key];

            // 二眼は視線でプログレスが満ちたら、一眼はタップで実行する
            ObjectHandler handler = button.GetComponent<ObjectHandler>();
            // Hit hands the button and its action to the progress circle; cancel stops that
            // circle.
            handler.SetUp(new ObjectHandler.Args(
                () => MenuContext.Instance.GetProgressCircle<ProgressCircle>().StartProgress(button.gameObject, action),
                () => MenuContext.Instance.GetProgressCircle<ProgressCircle>().StopProgress()),
                Constants.TriggerCategory.Button, Constants.CollisionType.Lower);
            // A tap runs the same action directly, with no progress.
            handler.OnPointerClickCallback = action;
        }
    }

    /// <summary>
    /// ボタンを表示して選択できるようにする
    /// </summary>
    public void SetEnable(string buttonName)
    {
        // A newly enabled button shows its label only if labels are visible right now.
        SetButtonEnabled(buttonName, true, UITextVisible);
    }

    /// <summary>
    /// ボタンを隠して選択できないようにする
    /// </summary>
    public void SetDisable(string buttonName)
    {
        SetButtonEnabled(buttonName, false, false);
    }

    private void SetButtonEnabled(string buttonName, bool enabled, bool textVisible)
    {
        Transform button = transform.Find(buttonName);
        button.GetComponent<Renderer>().enabled = enabled;
        button.GetComponent<Collider>().enabled = enabled;
        // The label needs the button usable and textVisible both true, so disabling a button
        // always hides its label.
        button.Find("Text").GetComponent<MeshRenderer>().enabled = enabled && textVisible;
    }

    public void HomeAndBackEnabled()
    {
        SetEnable("Home");
        SetEnable("Back");
    }

    /// <summary>
    /// 一時停止中は再生ボタン、再生中は一時停止ボタンを出す
    /// </summary>
    public void TogglePlayPauseButton(bool isPause)
    {
        // After each call exactly one of Play and Pause is usable.
        if (isPause)
        {
            SetEnable("Play");
            SetDisable("Pause");
        }
        else
        {
            SetEnable("Pause");
            SetDisable("Play");
        }
    }

    /// <summary>
    /// ラベルを表示する（FocusPlaneに視線が当たった時）。再開ボタンを出している間は出さない
    /// </summary>
    public void ShowUITexts()
    {
        // In menu mode the glasses label is shown as well; in contents mode nothing is shown while
        // the resume button is up.
        if (m_Mode == Constants.MainMode.Menu)
        {
            GlassesButton.ShowUIText();
        }
        else if (IsResumeButton)
        {
            return;
        }

        SetTextsVisible(true);
    }

    /// <summary>
    /// ラベルを隠す（FocusPlaneから視線が外れた時）
    /// </summary>
    public void HideUITexts()
    {
        if (m_Mode == Constants.MainMode.Menu)
        {
            GlassesButton.HideUIText();
        }

        SetTextsVisible(false);
    }

    private void SetTextsVisible(bool visible)
    {
        // Stored even when no label ends up shown, so a later SetEnable follows the current state.
        UITextVisible = visible;

        foreach (string buttonName in ControlButtonNames)
        {
            Transform button = transform.Find(buttonName);
            // Only the labels of usable buttons are shown.
            button.Find("Text").GetComponent<MeshRenderer>().enabled = visible && button.GetComponent<Collider>().enabled;
        }
    }

    /// <summary>
    /// 動画が映った時にラベルを少しの間表示する。
    /// After ForceShowTime they are hidden again unless the gaze is on the bar, where the
    /// FocusPlane's cancel hides them.
    /// </summary>
    public void ForceShowUI()
    {
        SetTextsVisible(true);
        // Each call starts another timer, so an earlier one still waiting can hide the labels
        // before three seconds from this call.
        StartCoroutine(HideUITextsAfterForceShow());
    }

    private IEnumerator HideUITextsAfterForceShow()
    {
        yield return new WaitForSeconds(ForceShowTime);

        // Checked once, at the end of the wait; if the gaze is still on the bar the labels stay.
        if (!CollisionManager.Instance.ContentsCollision.m_IsFocusPlane)
        {
            HideUITexts();
        }
    }

    /// <summary>
    /// FocusPlaneのコライダーの有効・無効（無効の間は視線でラベルが出ない）
    /// </summary>
    public void FocusColliderEnabled<T>(bool enabled = true) where T : Collider
    {
        // T must match a collider on the FocusPlane, since GetComponent<T> finds nothing otherwise
        // and setting enabled then throws.
        FocusPlane.GetComponent<T>().enabled = enabled;
    }

    /// <summary>
    /// 再開ボタンを出す。出している間、他のラベルは隠す
    /// </summary>
    public void ShowResumeButton()
    {
        IsResumeButton = true;
        // Clears the other labels and UITextVisible before the resume button appears, so only its
        // label shows.
        SetTextsVisible(false);
        // Passing true shows the resume label whatever UITextVisible holds.
        SetButtonEnabled(ResumeButtonName, true, true);
    }

    /// <summary>
    /// 再開ボタンを隠す。isForceの時は他のラベルも隠してバー全体を消す
    /// </summary>
    public void HideResumeButton(bool isForce)
    {
        IsResumeButton = false;
        // SetDisable hides the resume label together with the button.
        SetDisable(ResumeButtonName);

        if (isForce)
        {
            // HideUITexts also hides the glasses label when in menu mode.
            HideUITexts();
        }
    }
}
