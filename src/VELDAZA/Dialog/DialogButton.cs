/*
 * Dialog button that sets up its input by lens mode through ObjectHandler's handler overrides. In
 * single-lens mode a pointer click runs Click, which calls the dialog-supplied ClickCallback or,
 * if none is set, forwards the press to a DialogManager on the parent. In two-lens and GearVR
 * touch modes, hovering runs OnEnter, which tints the button and starts the shared progress
 * circle, handing it SelectedCallback unless the lens type is Single; leaving runs OnExit, which
 * restores the colour and stops the circle. Start registers the button through SetUp, choosing a
 * content-button collision type in two-lens content mode.
 */
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 649
namespace VELDAZA.Dialog
{
    [RequireComponent(typeof(BoxCollider))]
    public class DialogButton : ObjectHandler
    {
        Button mButton = null;
        /// <summary>
        /// mButton stays null, so each read calls GetComponent&lt;Button&gt;, and the result is
        /// null when the object has no Button.
        /// </summary>
        public Button getButton
        {
            get
            {
                if (mButton == null && GetComponent<Button>() != null)
                {
                    return GetComponent<Button>();
                }
                return mButton;
            }
        }

        /// <summary>
        /// Reflects the last SetButtonEnabled call, and is false until then.
        /// </summary>
        public bool IsEnabled
        {
            get;
            private set;
        }

        [SerializeField]
        private Text ButtonText = null;
        [SerializeField]
        private Image ButtonImage = null;


        private ProgressCircleforMenu progressCircle;

        private System.Action ClickCallback = null;
        private System.Action SelectedCallback = null;

        private bool GazeClick = false;

        private void Start()
        {
            // Defaults to Other; only an existing MenuContext in two-lens Contents mode selects
            // ContentButton.
            Constants.CollisionType type = Constants.CollisionType.Other;
            MenuContext context = MenuContext.Instance;
            if (context != null && context.GetLensType == Constants.LensType.Two && context.Mode == Constants.MainMode.Contents)
            {
                type = Constants.CollisionType.ContentButton;
            }

            SetUp(null, Constants.TriggerCategory.Button, type, 0f, true);
        }

        public void SetButtonText(string txt)
        {
            ButtonText.text = txt;
        }

        /// <summary>
        /// 1眼での押下処理をセットする場合に使用
        /// Raycast起動なら、クリック時に処理
        /// </summary>
        /// <param name="callback"></param>
        public void SetClickCallback(System.Action callback)
        {
            ClickCallback = callback;
        }

        /// <summary>
        /// 2眼以上のメニューにおいて、一定時間注視したら処理
        /// </summary>
        /// <param name="callback"></param>
        public void SetSelectedCallback(System.Action callback)
        {
            SelectedCallback = callback;
        }

        public override void SingleLensHandler()
        {
            // 1眼モード
            // ClickCallback (Raycast起動処理)はDialogごとに差し替える
            OnPointerEnterCallback -= OnEnter;
            OnPointerExitCallback -= OnExit;
            OnPointerClickCallback = Click;
        }

        public override void GearVRTouchHandler()
        {
            // Same wiring as two-lens mode: clicks are disabled and hover drives the progress
            // circle.
            HitCallback = OnEnter;
            CancelCallback = OnExit;
            OnPointerClickCallback = null;
        }

        public override void TwoLensHandler()
        {
            // 2眼モード
            // 二眼の場合は、アニメーションあり Selected時のみ起動。クリック時にはNone
            HitCallback = OnEnter;
            CancelCallback = OnExit;
            OnPointerClickCallback = null;
        }

        public void Click()
        {
            if (ClickCallback != null)
            {
                ClickCallback();
            }
            else
            {
                // This fallback requires the parent to carry a DialogManager; otherwise
                // GetComponent returns null and the call throws.
                transform.parent.GetComponent<DialogManager>().Click(transform);
            }
        }

        private void Update()
        {
            // PCモード
            if (GazeClick)
            {
                RaycastHit hit;
                Ray ray = new Ray(Vector3.zero, Camera.main.transform.forward);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject != null)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            Click();
                        }
                    }
                }
            }
        }

        public void OnDestroy()
        {
            // Drops references to the dialog's closures along with CancelCallback and GazeClick.
            ClickCallback = null;
            SelectedCallback = null;
            CancelCallback = null;
            GazeClick = false;
        }

        public void SetButtonEnabled(bool enabled)
        {
            // Only the text and image are hidden; the Button and collider are left in place.
            ButtonText.enabled = enabled;
            ButtonImage.enabled = enabled;
            IsEnabled = enabled;
        }

        public void OnEnter()
        {
            bool isSyncValid = MenuContext.Instance.IsSyncClientValid;

            Constants.MainMode currentMainMode = MenuContext.Instance.Mode;
            Constants.DialogState state = Constants.DialogState.None;
            // The synced dialog state is parsed only if the string exactly names a DialogState
            // member, so an unknown or empty value leaves it as None.
            if (isSyncValid)
            {
                string stateString = MenuContext.Instance.m_ObjectSync.CurrentDialogParam.dialogState;
                if (!string.IsNullOrEmpty(stateString) && System.Enum.IsDefined(typeof(Constants.DialogState), stateString))
                {
                    state = (Constants.DialogState)System.Enum.Parse(typeof(Constants.DialogState), stateString);
                }
            }

            // While a synced Glasses dialog is showing, hovering only logs and does not tint or
            // start progress.
            if (isSyncValid && state == Constants.DialogState.Glasses)
            {
                Debug.LogError("Glasses");
                return;
            }
            else
            {
                Image buttonImage = getButton.image;
                ColorBlock cBlock = getButton.colors;

                // The pressed colour serves as hover feedback and is reset to the normal colour in
                // OnExit.
                buttonImage.color = cBlock.pressedColor;
                ProgressCircleBase pcircle = MenuContext.Instance.GetProgressCircle();
                pcircle.SetNextHitType(Constants.HitButtonType.DialogButtons);
                // In single-lens mode progress starts with no action, so it is only visual and
                // selection comes from Click; other modes hand SelectedCallback to the circle.
                if (MenuContext.Instance.GetLensType == Constants.LensType.Single)
                {
                    pcircle.StartProgress(this.transform.gameObject, null);
                }
                else
                {
                    pcircle.StartProgress(this.transform.gameObject, SelectedCallback);
                }
            }
        }

        public void OnExit()
        {
            // Without a Button nothing is reset, including the progress circle.
            if (getButton != null)
            {
                getButton.image.color = getButton.colors.normalColor;
                ProgressCircleBase pcircle = MenuContext.Instance.GetProgressCircle();
                pcircle.StopProgress();
            }
        }
    }
}
