/*
 * Singleton that loads dialog prefabs by path, shows them, and keeps open dialogs on a stack whose
 * top is the current dialog. Open starts a coroutine that waits for the async resource load,
 * instantiates the prefab, pushes its DialogBase, calls Init, plays the optional open animation
 * and only then calls DialogActive. Close pops the top dialog, calls DialogDeactive at once, plays
 * the optional close animation and then destroys it. Because both run as coroutines, a Close
 * issued while an Open is still loading acts on whatever is on top at that moment.
 */
using System.Collections;
using UnityEngine;
#pragma warning disable 649

namespace VELDAZA.Dialog
{
    public class DialogController : SingletonMonoBehaviour<DialogController>
    {
        public class TransformArgs
        {
            public TransformArgs()
            {

            }
        }

        /// <summary>
        /// Created in Awake, so it exists before any Open or Close; while it is empty,
        /// CurrentDialog is null and CurrentDialogName is empty.
        /// </summary>
        System.Collections.Generic.Stack<DialogBase> m_dialogStack;

        public string CurrentDialogName
        {
            get
            {
                if (m_dialogStack.Count > 0)
                {
                    // This is the GameObject name, and Unity's Instantiate appends "(Clone)": a
                    // prefab named ErrorDialog yields ErrorDialog(Clone).
                    return m_dialogStack.Peek().name;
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
                    return m_dialogStack.Peek();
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
            LoadAsyncOperation<GameObject> loadOperation = ResourceLoader.Instance.LoadAsync<GameObject>(dialogPath);

            // Polls once per frame until the resource load reports done.
            while (!loadOperation.IsDone)
            {
                yield return null;
            }

            DialogBase dialog = null;
            // A failed load, or a prefab without DialogBase, produces no dialog: the instance is
            // destroyed, nothing is pushed, and the caller gets no error.
            if (loadOperation.Asset != null)
            {
                GameObject dialogCanvas = Instantiate(loadOperation.Asset);
                dialog = dialogCanvas.GetComponent<DialogBase>();
                if (dialog == null)
                {
                    Destroy(dialogCanvas);
                }
            }

            if (dialog != null)
            {
                // It is pushed before Init and the animation, so CurrentDialog already returns it
                // while it opens but is not yet active.
                m_dialogStack.Push(dialog);
                dialog.Init(args);
                if (!string.IsNullOrEmpty(dialog.GetOpenAnimationName()))
                {
                    Animation ani = dialog.gameObject.GetComponent<Animation>();
                    if (ani != null)
                    {
                        ani.Play(dialog.GetOpenAnimationName());
                        // Waits frame by frame until the Animation stops, and DialogActive follows
                        // only after that.
                        while (ani.isPlaying)
                        {
                            yield return null;
                        }
                    }
                }
                dialog.DialogActive();
            }
        }

        public void Close()
        {
            // The emptiness check happens only when Close is called.
            if (m_dialogStack.Count > 0)
            {
                StartCoroutine(closeCoroutine());
            }
        }

        IEnumerator closeCoroutine()
        {
            // StartCoroutine runs this body synchronously up to the first yield, so the stack is
            // still non-empty here; a top dialog that is already destroyed compares equal to null
            // in Unity and is left on the stack.
            DialogBase dialog = m_dialogStack.Peek();

            if (dialog != null)
            {
                dialog = m_dialogStack.Pop();
                // Deactivating before the animation blocks button input while the dialog animates
                // out.
                dialog.DialogDeactive();
                if (!string.IsNullOrEmpty(dialog.GetCloseAnimationName()))
                {
                    Animation ani = dialog.gameObject.GetComponent<Animation>();
                    if (ani != null)
                    {
                        ani.Play(dialog.GetCloseAnimationName());
                        while (ani.isPlaying)
                        {
                            yield return null;
                        }
                    }
                }
                // DialogDestroy runs the dialog's Terminate and then Destroy on its GameObject.
                dialog.DialogDestroy();
            }
        }
    }
}
