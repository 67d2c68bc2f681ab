/*
 * Drives two kinds of modal dialog for a one- or two-lens menu. The first is the canvas on this
 * object: showDialog picks its text through SetText from the hit button or the dialog state,
 * enables buttons from the per-state flag table, turns menu input off and places the canvas in
 * front of the progress circle. Click then runs the stored OK or Cancel action once, and
 * ButtonClicked turns input back on before the canvas is hidden. The second kind is prefab dialogs
 * opened through DialogController; all but the sync warning get ActiveCallback and
 * DeactiveCallback, which switch menu handlers, collisions and gaze input off and back on around
 * the dialog. IsShow is set and cleared along both paths, and the terms dialog always fetches its
 * text through DOTermsOfServiceAPI, while the privacy dialog fetches only when nothing is cached.
 */
using VELDAZA.Dialog;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Constants;
using System.Threading;
using System;
using UniRx;

namespace VELDAZA.Dialog
{
    public class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake of each instance, so Instance returns the most recently awakened
        /// DialogManager; nothing checks for a second one.
        /// </summary>
        private static DialogManager instance;
        /// <summary>
        /// Its description is cleared in Start in both language branches.
        /// </summary>
        [SerializeField] private DescriptionManager Description;

        /// <summary>
        /// These labels get their texts once in Start: Japanese when the system language is
        /// Japanese, English for any other language.
        /// </summary>
        [SerializeField] private Text WifiText;
        [SerializeField] private Text CenterOkButtonText;
        [SerializeField] private Text OkButtonText;
        [SerializeField] private Text CancelButtonText;
        /// <summary>
        /// Order matters here: SetButtonEnabled gives the i-th button the i-th flag of
        /// ButtonEnabledDictionary, and FindButton looks buttons up by GameObject name ("OKButton",
        /// "CancelButton", "CenterOKButton").
        /// </summary>
        [SerializeField] private List<DialogButton> DialogButtons;

        public enum ShowDialog
        {
            None,
            VRMode
        }
        /// <summary>
        /// Hit type of the canvas dialog now shown; ButtonClicked reads it to decide whether camera
        /// collision comes back, and Click resets it to NONE afterwards.
        /// </summary>
        public Constants.HitButtonType HitType;
        /// <summary>
        /// Object that opened the canvas dialog; show stores it, and a center OK click sends it
        /// "HitCancel".
        /// </summary>
        public GameObject senderObject;

        /// <summary>
        /// Built in Start; maps a state to the method that fills texts and buttons for it. Only
        /// Delete, Sample and FacebookShare have entries; SetText handles the two error states
        /// itself, and any other state runs no text method.
        /// </summary>
        public Dictionary<Constants.DialogState, System.Action> ShowDialogCallBacks;
        /// <summary>
        /// For each state, one enabled flag per dialog button, matched by position in
        /// DialogButtons. A state missing here makes SetButtonEnabled throw KeyNotFoundException,
        /// and each array holds three flags, so a list of more than three buttons runs past it.
        /// </summary>
        public readonly Dictionary<Constants.DialogState, bool[]> ButtonEnabledDictionary = new
            Dictionary<Constants.DialogState, bool[]>()
            {
                {Constants.DialogState.Delete,new bool[]{true,true,false}},
                {Constants.DialogState.Sample,new bool[]{true,true,false}},
                {Constants.DialogState.NoNetworkError,new bool[]{false,false,true}},
                {Constants.DialogState.DiskFullError,new bool[]{false,false,true}},
                {Constants.DialogState.FacebookShare,new bool[]{true,true,false}},
                {Constants.DialogState.Browser,new bool[]{true,true,false}}
            };

        public static DialogManager Instance { get { return instance; } }
        /// <summary>
        /// Set by showDialog, ActiveCallback and ShowPrivacyPolicyDialog; cleared by ButtonClicked
        /// and DeactiveCallback.
        /// </summary>
        public bool IsShow { private set; get; }
        /// <summary>
        /// Kept from the last showDialog call that passed non-null args.
        /// </summary>
        DialogArgs m_Args;

        /// <summary>
        /// Actions for the canvas dialog. showDialog clears both and Click clears each after
        /// running it, so one show runs each action at most once.
        /// </summary>
        System.Action OKButtonCallback;
        System.Action CancelCallback;
        /// <summary>
        /// Timer started by ActiveCallback that disables collision menus after half a second;
        /// DeactiveCallback disposes it, so a dialog closed within that half second cancels the
        /// pending disable.
        /// </summary>
        System.IDisposable WaitDisposable;


        /// <summary>
        /// Unity runs Awake before any Start in the scene, so Instance is set by the time other
        /// objects' Start methods run.
        /// </summary>
        private void Awake()
        {
            instance = this;
            IsShow = false;
        }

        /// <summary>
        /// Lets each button install its one-lens handler. showDialog calls this, or the two-lens
        /// version, before any text method runs, so the overrides in SetOkCancelButtonCallback land
        /// after it.
        /// </summary>
        void SetSingleLensButtonCallback()
        {
            DialogButtons.ForEach((item) => {
                item.SingleLensHandler();
            });
        }

        void SetTwoLensButtonCallback()
        {
            DialogButtons.ForEach((item) => {
                item.TwoLensHandler();
            });
        }


        /// <summary>
        /// The state table is filled here, so showDialog must not run before Start: SetText reads
        /// ShowDialogCallBacks and would find it null.
        /// </summary>
        void Start()
        {

            ShowDialogCallBacks = new Dictionary<Constants.DialogState, Action>();
            ShowDialogCallBacks.Add(Constants.DialogState.Delete, SetDeleteText);
            ShowDialogCallBacks.Add(Constants.DialogState.Sample, setSampleText);
            ShowDialogCallBacks.Add(Constants.DialogState.FacebookShare, SetFacebookText);

            if (UnityEngine.Application.systemLanguage == SystemLanguage.Japanese)
            {
                Description.UpdateDescription(string.Empty);
                WifiText.text = "映像をより快適にご覧いただくため、Wi-Fiに接続することをおすすめいたします。\n\nこのまま続行する場合、大量のデータ通信による速度制限の対象となることがございます。よろしいですか。";
                // GetComponentInChildren also searches the field's own object, so when the field
                // already is the label this sets the same Text as the English branch.
                CenterOkButtonText.GetComponentInChildren<Text>().text = "OK";
                OkButtonText.GetComponentInChildren<Text>().text = "OK";
                CancelButtonText.GetComponentInChildren<Text>().text = "キャンセル";
            }
            else
            {
                Description.UpdateDescription(string.Empty);
                WifiText.text = "Turn on Wi-Fi to download the video file quickly and to avoid data charges.\n\nProceed with download?";
                CenterOkButtonText.text = "OK";
                OkButtonText.text = "OK";
                CancelButtonText.text = "Cancel";
            }

        }

        /// <summary>
        /// True only when a button with that GameObject name exists and reports IsEnabled; an
        /// unknown name gives false rather than an error.
        /// </summary>
        public bool IsButtonEnabled(string buttonName)
        {
            DialogButton enableButton = DialogButtons.Find((DialogButton button) => { return button.name == buttonName; });

            if (enableButton != null && enableButton.IsEnabled)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// errorText is read only for the two error states; every other caller passes null.
        /// </summary>
        void SetText(Constants.DialogState state, System.String errorText)
        {

            // With a valid sync server the state name goes out by RPC first, before the local
            // texts change.
            if (MenuContext.Instance.IsSyncServerValid)
            {
				MenuContext.Instance.m_ObjectSync.CallRpcSetCurrentDialog(new ObjectSync.RpcDialogParam(state.ToString()));
            }

            // States without an entry, such as Glasses, change no text here, so the canvas keeps
            // whatever texts and button flags the last shown state left.
            if (ShowDialogCallBacks.ContainsKey(state)) {
                ShowDialogCallBacks[state]();
            }

            if (state == Constants.DialogState.NoNetworkError || state == Constants.DialogState.DiskFullError)
            {
                setErrorText(errorText);
            }


        }


        /// <summary>
        /// Shows the built-in canvas dialog. hitType decides the text before state does: for
        /// example, hitType SampleButton with state NoNetworkError shows the sample text, and an
        /// error text appears only when hitType matches none of the four cases below. Non-null args
        /// must be a DialogArgs, because its members are read after the as-cast.
        /// </summary>
        public void showDialog(Constants.HitButtonType hitType, GameObject sender, Constants.DialogState state,
        object args)
        {
            // Actions from a previous show are dropped first, so args without actions leave OK and
            // Cancel doing only the built-in steps in Click.
            IsShow = true;
            OKButtonCallback = null;
            CancelCallback = null;

            //コールバック設定
            if (MenuContext.Instance.GetLensType == LensType.Single)
            {
                SetSingleLensButtonCallback();
            }
            else
            {
                SetTwoLensButtonCallback();
            }
            //モーションセンサーを切る
            MenuContext.Instance.SetStandaloneEnabled(false);

            if (args != null)
            {
                m_Args = args as DialogArgs;
                if (m_Args.OKCallback != null)
                {
                    OKButtonCallback = m_Args.OKCallback;
                }
                if (m_Args.CancelCallback != null)
                {
                    CancelCallback = m_Args.CancelCallback;
                }
            }

            //CollisionManager
            CollisionManager.Instance.MenuCollision.ForceLowerListClear();
            //MenuController
            MenuController menuController = GameObject.Find("MenuController").GetComponent<MenuController>();

            // Set once hitType has chosen the text, so the state switch below is skipped.
            bool overrideText = false;
            switch (hitType)
            {
                case Constants.HitButtonType.DeleteButton:
                    SetText(Constants.DialogState.Delete, null);
                    overrideText = true;
                    break;
                // Category and glasses hits both use the Glasses state, which has no text method
                // and no flags entry; for it SetText only sends the sync RPC.
                case Constants.HitButtonType.categoryButton:
                case Constants.HitButtonType.GlassesButton:
                    SetText(Constants.DialogState.Glasses, null);
                    overrideText = true;
                    break;
                case Constants.HitButtonType.SampleButton:
                    SetText(Constants.DialogState.Sample, null);
                    overrideText = true;
                    break;
                case Constants.HitButtonType.FacebookShare:
                    SetText(Constants.DialogState.FacebookShare, null);
                    overrideText = true;
                    break;


            }

            if (overrideText == false)
            {
                switch (state)
                {
                    case Constants.DialogState.NoNetworkError:
                        SetText(Constants.DialogState.NoNetworkError, Constants.LanguageTextConstants.NoNetworkText);
                        break;
                    case Constants.DialogState.DiskFullError:
                        SetText(Constants.DialogState.DiskFullError, Constants.LanguageTextConstants.diskFullErrorText);
                        break;
                }
            }

            // The UI button canvas and click menus go off here; ButtonClicked brings them back
            // after a click.
            MenuContext.Instance.UIButtonCanvasEnabled(false);

            MenuContext.Instance.GetMenuController.DisableClickMenus();

            // Stored before show, so Click and ButtonClicked see the hit type of this show.
            HitType = hitType;
            show(sender);

        }

        /// <summary>
        /// The Force methods expect the named button to be in DialogButtons, since FindButton
        /// returns null for an unknown name.
        /// </summary>
        public void ForceOKClick()
        {
            Click(FindButton("OKButton").transform);
        }

        public void ForceCenterOKClick()
        {
            Click(FindButton("CenterOKButton").transform);
        }

        public void ForceCancelClick()
        {
            Click(FindButton("CancelButton").transform);
        }

        /// <summary>
        /// Chooses its action by the sender's GameObject name. A sender with any other name runs no
        /// action but still goes through ButtonClicked and hides the canvas.
        /// </summary>
        public void Click(Transform sender)
        {
            // The canvas goes back to the world origin on close; show places it again from the
            // progress circle the next time it opens.
            this.transform.position = new Vector3(0, 0, 0);

            bool isOk = false;

            if (sender.name == "CancelButton")
            {
                if (CancelCallback != null)
                {
                    CancelCallback();
                    CancelCallback = null;
                }
            }

            if (sender.name == "CenterOKButton")
            {

                // A CancelDownloadButton hit reloads contents through the MenuController found by
                // name, before the OK action runs.
                if (HitType == Constants.HitButtonType.CancelDownloadButton)
                {
                    GameObject.Find("MenuController").GetComponent<MenuController>().GetContents();
                }

                if (OKButtonCallback != null)
                {
                    OKButtonCallback();
                    OKButtonCallback = null;
                }
            }

            if (sender.name == "OKButton")
            {
                isOk = true;

                // Facebook share runs before the OK action; other hit types only run the action.
                switch (this.HitType)
                {
                    case Constants.HitButtonType.FacebookShare:
                        FacebookManager.Instance.ShareClick();
                        break;

                }


                if (OKButtonCallback != null)
                {
                    OKButtonCallback();
                    OKButtonCallback = null;
                }
            }

            // Runs while HitType still holds this dialog's value, which it needs for the camera
            // collision choice; the reset to NONE below has to stay after this call.
            ButtonClicked();

            if (sender.name == "CenterOKButton" && senderObject != null)
            {
                // The center OK button also notifies the object that opened the dialog, by
                // sending it "HitCancel", once the dialog counts as closed.
                senderObject.SendMessage("HitCancel");
            }
            // The hit type is this dialog's alone: a prefab dialog closed later runs ButtonClicked
            // with none, so a Glasses hit does not keep camera collision off there.
            HitType = Constants.HitButtonType.NONE;

            transform.GetComponent<Canvas>().enabled = false;
        }

        /// <summary>
        /// Restores input after a canvas dialog closes and clears IsShow. In Contents mode only
        /// gaze input returns; in any other mode camera collision, the UI button canvas and the
        /// cardboard switch button come back according to hit type, retry state and lens.
        /// </summary>
        public void ButtonClicked()
        {
            MenuContext.Instance.SetStandaloneEnabled(true);
            IsShow = false;

            if (MenuContext.Instance != null)
            {
                if (MenuContext.Instance.Mode == Constants.MainMode.Contents)
                {
                    MenuContext.Instance.ValidGetGazeInput(true);
                }
                else
                {
                    // For example a MenuItem, category or glasses hit leaves camera collision off
                    // here, while a DeleteButton hit turns it back on.
                    if (HitType != Constants.HitButtonType.MenuItem &&
                    HitType != Constants.HitButtonType.categoryButton && HitType != Constants.HitButtonType.GlassesButton)
                    {
                        MenuContext.Instance.ValidCameraCollision(true);
                    }

                    // During a retry the UI button canvas stays hidden.
                    if (MenuContext.Instance.GetMenuController.IsRetry)
                    {
                        MenuContext.Instance.UIButtonCanvasEnabled(false);
                    }
                    else
                    {
                        MenuContext.Instance.UIButtonCanvasEnabled(true);

                    }

                    // One-lens view gets its cardboard switch button back.
                    if (MenuContext.Instance.GetLensType == LensType.Single)
                    {
                        MenuContext.Instance.m_ScreenUI.EnabledSwitchCardBoardButton(true);
                    }

                }
            }

            MenuContext.Instance.GetMenuController.EnabledClickMenus();
        }

        void SwitchEndCallback()
        {
            MenuContext.Instance.ValidCameraCollision(true);
            MenuContext.Instance.SetStandaloneEnabled(true);
        }


        /// <summary>
        /// Example: for Delete the flags {true, true, false} enable the first two buttons in
        /// DialogButtons and disable the third; the error states flip this to only the third.
        /// </summary>
        public void SetButtonEnabled(Constants.DialogState state)
        {
            for (int i = 0; i < DialogButtons.Count; i++)
            {
                var button = DialogButtons[i];
                button.SetButtonEnabled(ButtonEnabledDictionary[state][i]);
            }
        }

        /// <summary>
        /// Used for both error states. Their flag arrays are equal, so NoNetworkError's entry
        /// serves DiskFullError too. It also wires the center OK button and sets its label.
        /// </summary>
        private void setErrorText(String text)
        {
            transform.Find("ErrorText").GetComponentInChildren<Text>().text = text;
            transform.Find("ErrorText").GetComponentInChildren<Text>().enabled = true;
            // Each text method shows exactly one of ErrorText, GlassesText and WifiText and hides
            // the other two, so no text from an earlier show stays visible.
            transform.Find("GlassesText").GetComponentInChildren<Text>().enabled = false;
            transform.Find("WifiText").GetComponentInChildren<Text>().enabled = false;
            SetButtonEnabled(Constants.DialogState.NoNetworkError);
            SetCenterOkButtonCallback();
            transform.Find("CenterOKButton").GetComponentInChildren<Text>().text = Constants.LanguageTextConstants.okButtonText;
        }

        /// <summary>
        /// Delete confirmation: question in ErrorText, two-button flags, and in two-lens view OK
        /// and Cancel routed to Click.
        /// </summary>
        private void SetDeleteText()
        {
            if (UnityEngine.Application.systemLanguage == SystemLanguage.Japanese)
            {
                transform.Find("ErrorText").GetComponentInChildren<Text>().text = "\nダウンロードしたコンテンツを削除します。\n削除してもよろしいですか。";
            }
            else
            {
                transform.Find("ErrorText").GetComponentInChildren<Text>().text = "\nAre you sure you want to delete this content?";
            }

            SetButtonEnabled(Constants.DialogState.Delete);
            SetOkCancelButtonCallback();
            transform.Find("ErrorText").GetComponentInChildren<Text>().enabled = true;
            transform.Find("GlassesText").GetComponentInChildren<Text>().enabled = false;
            transform.Find("WifiText").GetComponentInChildren<Text>().enabled = false;

            transform.Find("OKButton").GetComponentInChildren<Text>().text = Constants.LanguageTextConstants.okButtonText;
            transform.Find("CancelButton").GetComponentInChildren<Text>().text = Constants.LanguageTextConstants.cancelButtonText;
        }

        /// <summary>
        /// Sample puts its text in GlassesText rather than ErrorText; outside Japanese the text is
        /// emptied.
        /// </summary>
        private void setSampleText()
        {

            if (UnityEngine.Application.systemLanguage == SystemLanguage.Japanese)
            {
                transform.Find("GlassesText").GetComponentInChildren<Text>().text = "リンク先をブラウザで表示するため、GuruVRアプリを離れます。";
            }
            else
            {
                transform.Find("GlassesText").GetComponentInChildren<Text>().text = string.Empty;
            }

            SetButtonEnabled(Constants.DialogState.Sample);
            SetOkCancelButtonCallback();
            transform.Find("ErrorText").GetComponentInChildren<Text>().enabled = false;
            transform.Find("GlassesText").GetComponentInChildren<Text>().enabled = true;
            transform.Find("WifiText").GetComponentInChildren<Text>().enabled = false;


            transform.Find("OKButton").GetComponentInChildren<Text>().text = Constants.LanguageTextConstants.okButtonText;
            transform.Find("CancelButton").GetComponentInChildren<Text>().text = Constants.LanguageTextConstants.cancelButtonText;

        }

        /// <summary>
        /// Facebook confirmation in ErrorText; a later OK click runs FacebookManager's share in
        /// Click.
        /// </summary>
        private void SetFacebookText()
        {
            if (UnityEngine.Application.systemLanguage == SystemLanguage.Japanese)
            {
                transform.Find("ErrorText").GetComponentInChildren<Text>().text = "\nFacebook アプリまたはブラウザに切り替えますが、\nよろしいですか?";
            }
            else
            {
                transform.Find("ErrorText").GetComponentInChildren<Text>().text = "Would you like to\nswitch to Facebook app or browser?";
            }

            SetButtonEnabled(Constants.DialogState.FacebookShare);
            SetOkCancelButtonCallback();
            transform.Find("ErrorText").GetComponentInChildren<Text>().enabled = true;
            transform.Find("GlassesText").GetComponentInChildren<Text>().enabled = false;
            transform.Find("WifiText").GetComponentInChildren<Text>().enabled = false;

            transform.Find("OKButton").GetComponentInChildren<Text>().text = Constants.LanguageTextConstants.okButtonText;
            transform.Find("CancelButton").GetComponentInChildren<Text>().text = Constants.LanguageTextConstants.cancelButtonText;
        }


        /// <summary>
        /// Returns the first button whose GameObject name matches, or null when none does.
        /// </summary>
        public DialogButton FindButton(string buttonName)
        {
            return DialogButtons.Find(
                             (DialogButtonItem) => { return DialogButtonItem.name == buttonName; });
        }

        /// <summary>
        /// Only in two-lens view are the OK and Cancel selection callbacks replaced, so a gaze
        /// selection goes through Click; in one-lens view the handlers from
        /// SetSingleLensButtonCallback stay in place.
        /// </summary>
        void SetOkCancelButtonCallback()
        {
            if (MenuContext.Instance.GetLensType == LensType.Two)
            {
                DialogButton okButton = FindButton("OKButton");
                DialogButton cancelButton = FindButton("CancelButton");

                //override
                okButton.SetSelectedCallback(() =>
               {
                   Click(okButton.transform);
               });
                cancelButton.SetSelectedCallback(() =>
               {
                   Click(cancelButton.transform);
               });
            }
        }

        /// <summary>
        /// Same as SetOkCancelButtonCallback, for the center OK button used by the error states.
        /// </summary>
        void SetCenterOkButtonCallback()
        {
            if (MenuContext.Instance.GetLensType == LensType.Two)
            {
                DialogButton CenterOKButton = FindButton("CenterOKButton");
                CenterOKButton.SetSelectedCallback(() =>
                    {
                        Click(CenterOKButton.transform);
                    });
            }

        }

        void show(GameObject sender)
        {
            senderObject = sender;

            ProgressCircleBase progress = MenuContext.Instance.GetProgressCircle();

            Transform progressTransform = progress.GetProgressTransform();
            // The canvas goes to 2.5 times the progress circle's world position, scaled from the
            // origin: a circle at (0, 0, 2) puts the dialog at (0, 0, 5), further out along the
            // same line, and it takes the circle's rotation.
            this.transform.position = progressTransform.position * 2.5f;
            this.transform.rotation = progressTransform.rotation;

            transform.GetComponent<Canvas>().enabled = true;

            // In one-lens view camera collision and gaze input stay off while this canvas is shown,
            // and ButtonClicked turns them back on. In two-lens view its buttons are gazed at, so
            // they stay on, as ActiveCallback keeps them for the prefab dialogs.
            if (MenuContext.Instance.GetLensType != LensType.Two)
            {
                MenuContext.Instance.ValidCameraCollision(false);
                MenuContext.Instance.ValidGetGazeInput(false);
            }
            progress.StopProgress();
        }

        /// <summary>
        /// In two-lens view visible category buttons are hidden before the prefab opens.
        /// </summary>
        public void ShowOfflineDialog(Action okCallback)
        {
            if (MenuContext.Instance.GetLensType == LensType.Two && CategoryManager.Instance.isShowing)
            {
                CategoryManager.Instance.HideCategoryButtons();
            }

            var args = new OkDialog.Args();
            args.renderMode = GetRenderMode();
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = DeactiveCallback;
            args.textType = Constants.DialogTextType.Error;
            args.Message = LanguageTextConstants.NoNetworkText;
            args.Callback = okCallback;
            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/OkDialog", args);
        }

        /// <summary>
        /// The same OkDialog prefab as the offline dialog, with the short network error text and a
        /// close label.
        /// </summary>
        public void ShowNetworkErroDialog(Action okCallback)
        {
            var args = new OkDialog.Args();
            args.renderMode = GetRenderMode();
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = DeactiveCallback;
            args.textType = Constants.DialogTextType.Error;
            args.Message = LanguageTextConstants.NetworkShortErrorText;
            args.OkLabel = LanguageTextConstants.CloseText;
            args.Callback = okCallback;
            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/OkDialog", args);
        }

        /// <summary>
        /// For a network client, standalone mode comes back and max amount is set to 0.99 before
        /// the network manager is cleared. No deactivate callback is passed, so closing this dialog
        /// runs none of DeactiveCallback's restore steps and IsShow keeps the value ActiveCallback
        /// gave it.
        /// </summary>
        public void ShowSyncWarningDialog(Action okCallback)
        {

            if (MenuContext.Instance.NetworkClient)
            {
                MenuContext.Instance.SetStandaloneEnabled(true);
                MenuContext.Instance.NetworkManager.SetMaxAmount(0.99f);
            }
            MenuContext.Instance.NetworkManager.Clear();
            var args = new OkDialog.Args();
            args.renderMode = GetRenderMode();
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = null;
            args.textType = Constants.DialogTextType.Error;
            args.Message = LanguageTextConstants.syncNoDownloadErrorDialogText;
            args.Callback = okCallback;
            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/OkDialog", args);
        }

        /// <summary>
        /// Yes/no prefabs are parented to the main camera and get the progress circle's transform
        /// as sender; this one reads it from a ProgressCircle, the others from a
        /// ProgressCircleforMenu.
        /// </summary>
        public void ShowBrowserConfirmDialog(Action yesCallback, Action noCallback)
        {

            var args = new YesNoDialog.Args();
            args.renderMode = GetRenderMode();
            args.parent = MenuContext.Instance.MainCamera.transform;
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = DeactiveCallback;
            args.textType = Constants.DialogTextType.Error;
            args.Message = LanguageTextConstants.BrowserChangeDialogText;
            args.YesCallback = yesCallback;
            args.NoCallback = noCallback;
            args.sender = MenuContext.Instance.GetProgressCircle<ProgressCircle>().GetProgressTransform();

            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/YesNoDialog", args);
        }

        public void ShowWifiWarningDialog(Action yesCallback, Action noCallback)
        {
            var args = new YesNoDialog.Args();
            args.renderMode = GetRenderMode();
            args.parent = MenuContext.Instance.MainCamera.transform;
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = DeactiveCallback;
            args.textType = Constants.DialogTextType.Wifi;
            args.Message = LanguageTextConstants.WifiWarningDialogText;
            args.YesCallback = yesCallback;
            args.NoCallback = noCallback;
            args.sender = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().GetProgressTransform() ;
            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/YesNoDialog", args);
        }

        public void ShowDeleteDialog(Action yesCallback, Action noCallback)
        {
            var args = new YesNoDialog.Args();
            args.renderMode = GetRenderMode();
            args.parent = MenuContext.Instance.MainCamera.transform;
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = DeactiveCallback;
            args.textType = Constants.DialogTextType.Wifi;
            args.Message = LanguageTextConstants.DeleteConfirmMessage;
            args.YesCallback = yesCallback;
            args.NoCallback = noCallback;
            args.sender = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().GetProgressTransform();
            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/YesNoDialog", args);
        }

        public void ShowApplicationQuitDialog(Action yesCallback, Action noCallback)
        {
            var args = new YesNoDialog.Args();
            args.renderMode = GetRenderMode();
            args.parent = MenuContext.Instance.MainCamera.transform;
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = DeactiveCallback;
            args.textType = Constants.DialogTextType.Wifi;
            args.Message = LanguageTextConstants.ApplicationCloseConfirmDialogText;
            args.YesCallback = yesCallback;
            args.NoCallback = noCallback;
            // The quit dialog and the non-VR warning are the only ones given a font size.
            args.FontSize = 26;
            args.sender = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().GetProgressTransform();

            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/YesNoDialog", args);
        }

       
        /// <summary>
        /// One-lens view draws prefab dialogs as a screen overlay; any other lens type places them
        /// in world space.
        /// </summary>
        RenderMode GetRenderMode()
        {
            var renderMode = RenderMode.WorldSpace;

            if (MenuContext.Instance.GetLensType == LensType.Single)
            {
                renderMode = RenderMode.ScreenSpaceOverlay;
            }

            return renderMode;
        }

        /// <summary>
        /// Always fetches first, then opens the dialog only if MainPlayer holds terms data,
        /// whatever the fetch result was. With no data no dialog shows and OkCallback never runs.
        /// </summary>
        public void ShowTermsDialog(Action OkCallback)
        {
            Observable.FromCoroutine<bool>((observer) => DOTermsOfServiceAPI(observer))
                .Subscribe((result) =>
                {
                    TermsOfServiceData termData = MainPlayer.Instance.termsOfServiceData;

                    if (termData != null)
                    {
                        var args = new OkScrollViewDialog.Args();
                        args.renderMode = GetRenderMode();
                        args.parent = MenuContext.Instance.MainCamera.transform;
                        args.activeCallback = ActiveCallback;
                        args.deactiveCallback = DeactiveCallback;
                        args.textType = Constants.DialogTextType.Scroll;
                        args.Message = termData.description;
                        args.Callback = OkCallback;
                        args.Title = termData.title;
                        args.OKButtonText = LanguageTextConstants.AgreeButtonText;
                        args.sender = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().GetProgressTransform();
                        SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/OKScrollViewDialog", args);
                    }
                });
        }

        /// <summary>
        /// Uses cached privacy data when present and fetches it otherwise. One-lens view opens the
        /// policy at once; two-lens view first shows the non-VR warning and opens the policy only
        /// on Yes. A failed fetch shows the network error dialog instead.
        /// </summary>
        public void ShowPrivacyPolicyDialog(Action OkCallback)
        {
            var privacyData = MainPlayer.Instance.privacyPolicyData;
            // IsShow is set before any dialog is on screen, so it also covers the wait for the
            // fetch.
            IsShow = true;

            if (privacyData == null)
            {
                //通信確立
                Observable.FromCoroutine<bool>((observer) => DOTermsOfServiceAPI(observer))
                    .Subscribe((result) =>
                    {
                        if (result == true)
                        {
                            privacyData = MainPlayer.Instance.privacyPolicyData;
                            if (privacyData != null)
                            {
                                if (MenuContext.Instance.GetLensType == LensType.Single)
                                {
                                    PrivacyPolicy(privacyData, OkCallback);
                                }
                                else
                                {
                                    ShowNonVRWarningDialog(
                                         () =>
                                         {
                                             OnYesNonVR(privacyData, OkCallback);
                                         },
                                         () =>
                                         {
                                             EmptyMethod();
                                         }
                                     );
                                }
                            }
                        }
                        else
                        {
                            ShowNetworkErroDialog(() =>
                            {
                                EmptyMethod();
                            });
                        }
                    });
            }
            else
            {
                if (MenuContext.Instance.GetLensType == LensType.Single)
                {
                    PrivacyPolicy(privacyData, OkCallback);
                }
                else
                {
                    ShowNonVRWarningDialog(
                       () =>
                       {
                           OnYesNonVR(privacyData, OkCallback);
                       },
                       () =>
                       {
                           EmptyMethod();
                       }
                    );
                }
            }
        }

        /// <summary>
        /// Switches lens with the current lens type, then opens the policy half a second later. The
        /// added action turns the cardboard switch button back on when the policy is closed; +=
        /// builds a new delegate, so the caller's OkCallback is left unchanged.
        /// </summary>
        private void OnYesNonVR(PrivacyPolicyData privacyData, Action OkCallback)
        {
            MenuContext.Instance.SwitchLens(MenuContext.Instance.GetLensType);
            Observable.Timer(TimeSpan.FromSeconds(0.5))
            .Subscribe((res) => {
                OkCallback += () =>
               {
                    MenuContext.Instance.m_ScreenUI.EnabledSwitchCardBoardButton(true);
               };
                PrivacyPolicy(privacyData, OkCallback);
            });
        }

        //Dummy
        private void EmptyMethod()
        {

        }
        /// <summary>
        /// Unlike the other yes/no dialogs, no sender transform is set here.
        /// </summary>
        public void ShowNonVRWarningDialog(Action yesCallback, Action noCallback)
        {
            var args = new YesNoDialog.Args();
            args.renderMode = GetRenderMode();
            args.parent = MenuContext.Instance.MainCamera.transform;
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = DeactiveCallback;
            args.textType = Constants.DialogTextType.Glasses;
            args.Message = LanguageTextConstants.GlassesWarningText;
            args.YesCallback = yesCallback;
            args.NoCallback = noCallback;
            args.FontSize = 26;
            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/YesNoDialog", args);
        }

        /// <summary>
        /// Scroll-view dialog with the policy title and text and a close label; OkCallback runs on
        /// close.
        /// </summary>
        void PrivacyPolicy(PrivacyPolicyData privacyData, Action OkCallback)
        {
            var args = new OkScrollViewDialog.Args();
            args.renderMode = GetRenderMode();
            args.parent = MenuContext.Instance.MainCamera.transform;
            args.activeCallback = ActiveCallback;
            args.deactiveCallback = DeactiveCallback;
            args.textType = Constants.DialogTextType.Scroll;
            args.Message = privacyData.description;
            args.Callback = OkCallback;
            args.Title = privacyData.title;
            args.OKButtonText = LanguageTextConstants.CloseText;
            args.sender = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>().GetProgressTransform();
            SingletonMonoBehaviour<DialogController>.Instance.Open("Prefabs/OKScrollViewDialog", args);
        }


        /// <summary>
        /// Coroutine that waits for the terms API call and then emits one bool and completes. It
        /// emits true after storing privacy and terms data in MainPlayer, and false on a null
        /// result or an error. Callers wrap it with Observable.FromCoroutine.
        /// </summary>
        public IEnumerator DOTermsOfServiceAPI(IObserver<bool> Observer)
        {
            yield return Observable.FromCoroutine<APIConnecter.TermsOfServiceParam>(
                (observer) => APIConnecter.Instance.TermsOfAPI(observer))
            .StartAsCoroutine<APIConnecter.TermsOfServiceParam>(
                (result) =>
                {
                    if (result != null)
                    {
                        MainPlayer.Instance.UpdatePrivacyPolicyAndTerm(result.PrivacyData, result.TermData);

                        Observer.OnNext(true);
                        Observer.OnCompleted();
                    }
                    else
                    {
                        Observer.OnNext(false);
                        Observer.OnCompleted();
                    }
                }, (error) =>
                {

                    Observer.OnNext(false);
                    Observer.OnCompleted();
                });
        }

        /// <summary>
        /// Run by a prefab dialog when it opens. Both lens branches hide the no-data message,
        /// disable handle menus and the settings toggle, and start the half-second timer that
        /// disables collision menus. Two-lens view also keeps camera collision on, lets gaze input
        /// work outside VR-only mode, cancels menu objects and disables category handlers; one-lens
        /// view turns camera collision off.
        /// </summary>
        private void ActiveCallback()
        {
            IsShow = true;
            var progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
            if (MenuContext.Instance.GetLensType == LensType.Two)
            {
                MenuContext.Instance.noDataMessage.HideMessage();
                progressCircle.ShowDot();

                MenuContext.Instance.ValidCameraCollision(true);
                MenuContext.Instance.SetGazeInputVrModeOnly(false);
                MenuContext.Instance.GetMenuController.ForceObjectsCancel();
                MenuContext.Instance.GetMenuController.DisableHandleMenus();
                MenuContext.Instance.SettingMenuGroup.ToggleButton(false);
                WaitDisposable = Observable.Timer(TimeSpan.FromSeconds(0.5))
                .Subscribe((_) =>
                {
                    MenuContext.Instance.GetMenuController.DisabledCollisionMenus();
                });

                CategoryManager.Instance.DisabledHandlers();
            }
            else
            {
                MenuContext.Instance.noDataMessage.HideMessage();
                MenuContext.Instance.GetMenuController.DisableHandleMenus();
                WaitDisposable = Observable.Timer(TimeSpan.FromSeconds(0.5))
                .Subscribe((_) =>
                {
                    MenuContext.Instance.GetMenuController.DisabledCollisionMenus();
                });
                MenuContext.Instance.SettingMenuGroup.ToggleButton(false);
                MenuContext.Instance.ValidCameraCollision(false);
            }
        }

        /// <summary>
        /// Undoes ActiveCallback when a prefab dialog closes. In two-lens view, Menu mode gets back
        /// handlers, category handlers, the settings toggle unless retrying and any pending no-data
        /// message; gaze input returns to VR-only, and collisions of the current mode are canceled.
        /// One-lens view restores only the Menu-mode items.
        /// </summary>
        private void DeactiveCallback()
        {
            IsShow = false;


            if (MenuContext.Instance.GetLensType == LensType.Two)
            {
                if (MenuContext.Instance.Mode == Constants.MainMode.Menu)
                {
                    MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
                    CategoryManager.Instance.EnalbedHandlers();

                    if (!MenuContext.Instance.GetMenuController.IsRetry)
                        MenuContext.Instance.SettingMenuGroup.ToggleButton(true);

                    if (MenuContext.Instance.noDataMessage.HasMeesage)
                    {
                        MenuContext.Instance.noDataMessage.ShowMessage();
                    }
                }

                MenuContext.Instance.SetGazeInputVrModeOnly(true);

                // Disposing before the half second has passed keeps DisabledCollisionMenus from
                // running after the dialog has closed.
                if (WaitDisposable != null)
                {
                    WaitDisposable.Dispose();
                }
                if (MenuContext.Instance.Mode == Constants.MainMode.Menu)
                {
                    CollisionManager.Instance.MenuCollision.CancelAll();
                }
                else
                {
                    CollisionManager.Instance.ContentsCollision.CancelAll();
                }
            }
            else
            {
                if (WaitDisposable != null)
                {
                    WaitDisposable.Dispose();
                }

                if (MenuContext.Instance.Mode == Constants.MainMode.Menu)
                {


                    if (!MenuContext.Instance.GetMenuController.IsRetry)
                        MenuContext.Instance.SettingMenuGroup.ToggleButton(true);
                    if (MenuContext.Instance.noDataMessage.HasMeesage)
                        MenuContext.Instance.noDataMessage.ShowMessage();
                    MenuContext.Instance.GetMenuController.EnabledHandlerMenus();
                }
            }
        }

    }
}
