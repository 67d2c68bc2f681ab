/*
 * Abstract base for terms-of-service panels: subclasses supply ShowPanel, and this class fetches
 * the terms and sizes the scrolling text. DOTermsOfServiceAPI must run as a coroutine. It
 * refreshes the player's privacy and term data, then fills the panel only when that data reports a
 * timestamp update.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public abstract class AgreePanel : MonoBehaviour, IScrollWindow {

    [SerializeField]
    protected Text DescriptionText;
    [SerializeField]
    protected Text Title;
    [SerializeField]
    protected GameObject Content;
    [SerializeField]
    protected Canvas TermCanvas;
    [SerializeField]
    protected GameObject ViewPort;

    protected bool m_isOpen = false;

    public bool IsOpen {
        get { return m_isOpen; }
    }

    protected virtual void Awake() {
    }

    public abstract void ShowPanel(Action callback);

    public IEnumerator DOTermsOfServiceAPI() {

        SingletonMonoBehaviour<JSONManager>.Instance.SetupAppUUID();

        NormalResponse res = null;
        // On a null result or an error, the stored data stays as it was, and the code below still
        // reads whatever termsOfServiceData already holds.
        yield return Observable.FromCoroutine<APIConnecter.TermsOfServiceParam>(observer => APIConnecter.Instance.TermsOfAPI(observer))
            .StartAsCoroutine(result => {
                if (result != null) {
                    res = result.Response;
                    MainPlayer.Instance.UpdatePrivacyPolicyAndTerm(result.PrivacyData, result.TermData);
                }
            },
            error => {
            });

        TermsOfServiceData termData = MainPlayer.Instance.termsOfServiceData;

        if (termData != null && termData.HasTimeStampUpdate) {
            DescriptionText.text = termData.description;
            Title.text = termData.title;
            AdjustSize();
        }
    }

    public void HidePanel() {
        if (m_isOpen) {
            TermCanvas.enabled = false;
        }
    }

    public void AdjustSize() {
        RectTransform contentTransform = Content.GetComponent<RectTransform>();
        float contentHeight = contentTransform.sizeDelta.y;

        float viewportHeight = ViewPort.GetComponent<RectTransform>().sizeDelta.y;
        // The bottom offset is content height plus viewport height, minus 50, minus the text's
        // preferred height. For example, 400 + 600 - 50 - 1200 gives -250, which pushes the
        // content's bottom edge 250 below its anchors so the text fits.
        float min = -DescriptionText.preferredHeight;
        min += contentHeight + viewportHeight - 50f;
        contentTransform.offsetMin = new Vector2(DescriptionText.GetComponent<RectTransform>().rect.xMin, min);
    }
}
