using System.Collections;
using UnityEngine;
#pragma warning disable 649

namespace VELDAZA.Dialog
{
    public class DialogController : SingletonMonoBehaviour<DialogController>
    {
        /// <summary>
        /// This class has no fields or members.
        /// </summary>
        public class TransformArgs
        {
            public TransformArgs()
            {

            }
        }

        /// <summary>
        /// The top of the stack is the current dialog, and only the top can be closed.
        /// </summary>
        System.Collections.Generic.Stack<DialogBase> m_dialogStack;

        public string CurrentDialogName
        {
            get
            {
                if (m_dialogStack.Count > 0)
                {
                    DialogBase db = m_dialogStack.Peek();

                    return db.name;
                }
                return string.Empty;
            }
        }

        public DialogBase CurrentDialog
        {
            get
            {
                if (m_dialogStack.Count > 0)
                {
                    DialogBase db = m_dialogStack.Peek();
                    return db;
                }
                return null;
            }
        }

        void Awake()
        {
            m_dialogStack = new System.Collections.Generic.Stack<DialogBase>();
        }

        public void Open(string dialogPath, object args)
        {
            StartCoroutine(openCoroutine(dialogPath, args));
        }

        IEnumerator openCoroutine(string dialogPath, object args)
        {
            LoadAsyncOperation<GameObject> ope = ResourceLoader.Instance.LoadAsync<GameObject>(dialogPath);

            // Waits one frame at a time until loading ends; a failed load or a prefab with no
            // DialogBase opens nothing.
            while (!ope.IsDone)
            {
                yield return null;
            }

            DialogBase d = null;
            if (ope.Asset != null)
            {
                GameObject dialogCanvas = (GameObject)Instantiate(ope.Asset);
                d = dialogCanvas.GetComponent<DialogBase>();
                if (d == null)
                {
                    Destroy(dialogCanvas);
                }
            }

            if (d != null)
            {
                // The dialog is pushed before its animation, so it is already current but still
                // disabled while it animates.
                m_dialogStack.Push(d);
                d.Init(args);
                if (!string.IsNullOrEmpty(d.GetOpenAnimationName()))
                {
                    Animation ani = d.gameObject.GetComponent<Animation>();
                    if (ani != null)
                    {
                        ani.Play(d.GetOpenAnimationName());
                        // The dialog becomes active only after the open animation finishes.
                        while (ani.isPlaying)
                        {
                            yield return null;
                        }
                    }
                }
                d.DialogActive();
            }
        }

        public void Close()
        {
            if (m_dialogStack.Count > 0)
            {
                StartCoroutine(closeCoroutine());
            }
        }

        IEnumerator closeCoroutine()
        {
            // Peek on an empty stack throws, so Close checks Count first; a second Close in the
            // same frame can still find the stack empty.
            DialogBase d = m_dialogStack.Peek();

            if (d != null)
            {
                d = m_dialogStack.Pop();
                d.DialogDeactive();
                if (!string.IsNullOrEmpty(d.GetCloseAnimationName()))
                {
                    Animation ani = d.gameObject.GetComponent<Animation>();
                    if (ani != null)
                    {
                        ani.Play(d.GetCloseAnimationName());
                        while (ani.isPlaying)
                        {
                            yield return null;
                        }
                    }
                }
                d.DialogDestroy();
            }
        }
    }
}
