/*
 * Base component for a dialog canvas: it tracks whether the dialog accepts input, runs one-shot
 * hooks when that state changes, places the canvas in screen or world space, and wires named child
 * buttons so a press runs a callback and then closes the dialog. DialogController calls Init after
 * instantiating, DialogActive once any open animation has finished, and DialogDeactive then
 * DialogDestroy when closing. A button press goes through CloseCallback, which asks
 * DialogController to close the top of its stack and then calls ButtonClickedEnd, which notifies
 * DialogManager and destroys this dialog. Subclasses override Init, Terminate and the
 * animation-name getters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 649
namespace VELDAZA.Dialog
{
    public class DialogBase : MonoBehaviour
    {
        [SerializeField]
        protected Text MessageLabel;

        /// <summary>
        /// One-shot hooks: each is invoked on the next DialogActive or DialogDeactive respectively
        /// and then cleared, so it fires at most once per assignment.
        /// </summary>
        protected Action ActiveCallback;
        protected Action DeactiveCallback;

        [SerializeField]
        protected ScrollRect scroll = null;
        

        /// <summary>
        /// True from DialogActive until DialogDeactive, and false from construction, so input
        /// arriving during the open animation is ignored.
        /// </summary>
        public bool IsEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// DeactiveCallback is still null at construction, so this only sets IsEnabled to false and
        /// fires no hook.
        /// </summary>
        public DialogBase()
        {
            DialogDeactive();
        }

        public void DialogActive()
        {
            IsEnabled = true;
            // Clearing after the call means a second DialogActive only sets the flag again.
            if (ActiveCallback != null)
            {
                ActiveCallback();
                ActiveCallback = null;
            }
        }

        public void DialogDeactive()
        {
            // DialogController calls this before playing the close animation, so input stops as
            // soon as closing begins.
            IsEnabled = false;
            if (DeactiveCallback != null)
            {
                DeactiveCallback();
                DeactiveCallback = null;
            }
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        public virtual void Init(object args)
        {
        }

        /// <summary>
        /// ダイアログを破壊する時に呼ばれるメソッド
        /// </summary>
        public void DialogDestroy()
        {
            // Terminate runs first so subclasses can release resources while the object still
            // exists; Unity's Destroy takes effect at the end of the frame.
            Terminate();
            Destroy(gameObject);
        }

        public virtual void Terminate()
        {

        }

        public void ButtonClickedEnd()
        {
            // The null check lets this run without a DialogManager instance; the dialog is
            // destroyed either way.
            if (DialogManager.Instance != null)
            {
                DialogManager.Instance.ButtonClicked();
            }
            DialogDestroy();
        }

        public virtual string GetOpenAnimationName()
        {
            // An empty name tells DialogController to skip the animation and activate or destroy
            // the dialog at once.
            return string.Empty;
        }

        public virtual string GetCloseAnimationName()
        {
            return string.Empty;
        }

        protected void SetDialogPosition(Constants.DialogTextType type)
        {
            // Scroll, and any other type, leave the label where the prefab placed it.
            switch (type)
            {
                case Constants.DialogTextType.Error:
                    SetError();
                    break;
                case Constants.DialogTextType.Wifi:
                    SetWifi();
                    break;
                case Constants.DialogTextType.Glasses:
                    SetGlasses();
                    break;
                case Constants.DialogTextType.Scroll:
                    break;
                default:
                    break;
            }
        }

        protected void SetGlasses()
        {
            MessageLabel.fontSize = 32;
            MessageLabel.transform.localPosition = new Vector3(10f, 20f, 0f);
        }

        protected void SetWifi()
        {
            MessageLabel.transform.localPosition = new Vector3(0.48f, 20f, 0f);
        }

        protected void SetError()
        {
            MessageLabel.transform.localPosition = new Vector3(0.48f, 20f, 0f);
        }

        protected void SetHandler(Action SingleCallback, Action TwoCallback, Action GearCallback)
        {
            if (MenuContext.Instance != null)
            {
                // TwoCallback runs only when MenuContext exists and the lens type is not Single;
                // with no MenuContext it falls back to SingleCallback. Whichever callback is
                // chosen must be non-null.
                if (MenuContext.Instance.GetLensType == Constants.LensType.Single)
                {
                    SingleCallback();
                }
                else
                {
                    TwoCallback();
                }
            }
            else
            {
                SingleCallback();
            }
        }

        protected void CloseCallback()
        {

            // The close coroutine is started on the controller, not on this object, so it keeps
            // running when this dialog is destroyed; Close does nothing if the controller's stack
            // is empty.
            DialogController.Instance.Close();
            ButtonClickedEnd();
        }

        protected void SetPosition(RenderMode renderMode, Transform parent, Transform sender)
        {
            // Both overrides are null, so a world-space dialog gets the default placement and a
            // scale of 0.004.
            SetPosition(renderMode, parent, sender, null, null);
        }

        protected void SetPosition(RenderMode renderMode, Transform parent, Transform sender, Vector3? localPosition, Vector3? localScale)
        {
            // RenderModeの変更
            if (renderMode == RenderMode.ScreenSpaceOverlay)
            {
                GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
                // In overlay mode the canvas is reparented under the given parent, or under the
                // main camera when none is given; position and scale are left as they are.
                if (parent == null)
                {
                    transform.SetParent(Camera.main.transform);
                }
                else
                {
                    transform.SetParent(parent);
                }
            }
            else
            {
                GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
                
                // 回転対応
                if (sender != null)
                {
                    // The sender's world position is multiplied by 2.5, not offset: a sender at
                    // (0, 0, 1) puts the canvas at (0, 0, 2.5).
                    transform.position = sender.position * 2.5f;
                    transform.rotation = sender.rotation;
                }
                else
                {
                    transform.localPosition = new Vector3(0f, 0f, 2.5f);
                }

                // An explicit localPosition overrides the position set from the sender or the
                // default just above.
                if (localPosition != null)
                {
                    transform.localPosition = (Vector3)localPosition;
                }
                if (localScale != null)
                {
                    transform.localScale = (Vector3)localScale;
                }
                else
                {
                    // Without an explicit scale, world-space dialogs are scaled to 0.004 on every
                    // axis.
                    transform.localScale = new Vector3(0.004f, 0.004f, 0.004f);
                }
            }
        }

        /// <summary>
        /// Overlay handling matches SetPosition; in world space it ignores sender, localPosition
        /// and localScale and places the canvas at world (0, 0, 600) with unit scale.
        /// </summary>
        protected void SetScrollPosition(RenderMode renderMode, Transform parent, Transform sender, Vector3? localPosition, Vector3? localScale)
        {
            // RenderModeの変更
            if (renderMode == RenderMode.ScreenSpaceOverlay)
            {
                GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
                if (parent == null)
                {
                    transform.SetParent(Camera.main.transform);
                }
                else
                {
                    transform.SetParent(parent);
                }
            }
            else
            {
                GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
                transform.position = new Vector3(0f, 0f, 600f);
                transform.localScale = Vector3.one;
            }
        }

        public void OnScrollValueChenged(Vector2 vec)
        {
            // MenuContext.Instance must exist here, since this method has no null check; scroll
            // changes are forwarded to motion sync only while the sync server is valid.
            if (MenuContext.Instance.IsSyncServerValid)
            {
                MenuContext.Instance.m_MotionSync.SetServerScroll(vec);
            }
        }

        public void SetScrollValueY(float valueY)
        {
            // Does nothing when no ScrollRect is assigned; a Unity scrollbar value runs from 0 to
            // 1.
            if (scroll != null)
            {
                scroll.verticalScrollbar.value = valueY;
            }
        }

        /// <summary>
        /// クリック(1眼)でも注視(2眼)でも、コールバックを実行してからダイアログを閉じる
        /// </summary>
        protected DialogButton SetButton(string buttonName, string label, Action callback)
        {
            // transform.Find matches only a direct child name or a slash path, and a missing child
            // or missing DialogButton throws here.
            DialogButton button = transform.Find(buttonName).GetComponent<DialogButton>();
            button.SetButtonText(label);
            Action onClick = () =>
            {
                // Ignored while the dialog is not active (opening, or already closing).
                if (!IsEnabled) return;
                if (callback != null) callback();
                CloseCallback();
            };
            // One closure is registered for both trigger paths, so repeated triggers after closing
            // has begun are stopped only by the IsEnabled check.
            button.SetClickCallback(onClick);
            button.SetSelectedCallback(onClick);
            return button;
        }
    }
}
