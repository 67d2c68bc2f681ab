/*
 * Drives the screen that asks whether a cardboard viewer is used and accepts an optional code.
 * Awake hides the login buttons and the object itself; Initialize hides the loading view and fills
 * Texts by language. HaveCardboard and NoCardboard store isCardboard in PlayerPrefs and then, with
 * or without a logo animation, fade out, hide the canvas and start asset bundle preparation. The
 * code dialog checks an entered code with APIConnecter, then stores it, toggles sync settings or
 * shows an error. hasButtonTapped is shared by the guarded tap handlers so that only one action
 * starts at a time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;
using VELDAZA;
using VELDAZA.Dialog;

public class InsertCardboard : MonoBehaviour
{

	#region Field
    [SerializeField]
    private GameObject Cardboard_Image;
    [SerializeField]
    private GameObject Smartphone_Image;
    private bool isStarted = false;
    /// <summary>
    /// Looked up by name at the start of LogoAnimation and used by the alpha callbacks, so both are
    /// null until that animation runs.
    /// </summary>
    private CanvasGroup dialog;
    private CanvasGroup insertText;
    /// <summary>
    /// A guarded handler sets this when it starts, and TapRelease or CloseCodeDialog clears it.
    /// While it is true, ShowLoginDialog, ShowLogoutDialog, NoCardboard, HaveCardboard and
    /// ShowCodeDialog return without doing anything.
    /// </summary>
    private bool hasButtonTapped = false;
	#endregion

	public Button LoginButton;
	public Button LogoutButton;
    public Canvas MainCanvas;

    /// <summary>
    /// Each Text's GameObject name is its key into the language dictionary, so renaming a Text
    /// object changes which string it receives.
    /// </summary>
    public List<Text> Texts;

	#region UnityMethod
	/// <summary>
	/// The object starts inactive; InsertCardboardScene activates it after its fade-in.
	/// </summary>
	private void Awake() {
		LoginButton.gameObject.SetActive (false);
		LogoutButton.gameObject.SetActive (false);
		this.gameObject.SetActive (false);
	}
	#endregion

	#region PublicMethod
	/// <summary>
	/// InsertCardboardScene calls this before activating the object, so it must not depend on the
	/// object being active.
	/// </summary>
	public void Initialize() {
        
        
        LoadingView.Instance.HideLoading();
        this.isStarted = true;
        
        foreach (Text text in this.Texts) {
            // Uses the system language's two-letter code and falls back to the EN table when
            // either the code or the Text name is missing. A name that is also missing from EN
            // throws out of this loop.
            string code = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();
            string name = text.gameObject.name;
            try {
                text.text = LanguageDocument.InsertCardBoardLanguageDictionary[code][name];
            } catch (KeyNotFoundException) {
                text.text = LanguageDocument.InsertCardBoardLanguageDictionary["EN"][name];
            }
        }
    }
    
    /// <summary>
    /// Passed to both dialogs as deactiveCallback, so taps are accepted again once a dialog
    /// deactivates.
    /// </summary>
    private void TapRelease()
    {
        hasButtonTapped = false;
    }
    #endregion
    
    #region PrivateMethod
    private void ShowLogoutButton() {
		LogoutButton.gameObject.SetActive (true);
		LoginButton.gameObject.SetActive (false);
	}

	private void ShowLoginButton() {
		LogoutButton.gameObject.SetActive (false);
		LoginButton.gameObject.SetActive (true);
	}

	/// <summary>
	/// After a login the buttons swap to show logout. Cancel does nothing itself, so the tap flag
	/// is cleared only through deactiveCallback.
	/// </summary>
	private void ShowLoginDialog() {
        if (hasButtonTapped) return;

        hasButtonTapped = true;
        
        var args = new LoginDialog.Args();
        args.activeCallback = null;
        args.deactiveCallback = TapRelease;
        args.textType = Constants.DialogTextType.None;
        args.LoginCallback = ShowLogoutButton;
        args.CancelCallback = () => {

        };

		DialogController.Instance.Open ("Prefabs/LoginDialog", args);
	}

	/// <summary>
	/// Mirrors ShowLoginDialog: a logout swaps back to the login button.
	/// </summary>
	private void ShowLogoutDialog() {
        if (hasButtonTapped) return;

        hasButtonTapped = true;

        var args = new LogoutDialog.Args();
        args.activeCallback = null;
        args.deactiveCallback = TapRelease;
        args.textType = Constants.DialogTextType.None;
        args.LogoutCallback = ShowLoginButton;
        args.CancelCallback = () => {

        };

		DialogController.Instance.Open ("Prefabs/LogoutDialog", args);
	}

    /// <summary>
    /// Skips the logo animation and fades out at once. hasButtonTapped is not cleared here, so
    /// later guarded taps on this screen are ignored.
    /// </summary>
    public void NoCardboard()
    {
        if (hasButtonTapped) return;

        hasButtonTapped = true;

        PlayerPrefs.SetString("isCardboard", "false");
        ExecuterFade();
    }

    /// <summary>
    /// 投影情報の入力があるかどうか（カードボードがある）
    /// </summary>
    public void HaveCardboard()
    {
        if (hasButtonTapped) return;
        
        hasButtonTapped = true;
        
        PlayerPrefs.SetString("isCardboard", "true");
        // The coroutine is started by its name string, so renaming LogoAnimation also requires
        // changing this string.
        StartCoroutine("LogoAnimation");
    }

    /// <summary>
    /// Timeline from the start: the dialog fades from 1 to 0 in 0.25 s. At 0.5 s the cardboard
    /// image eases to local y -90, z 0 over 0.75 s. At 1.0 s, while that move is still running, the
    /// smartphone image and insert text fade in over 0.5 s. At 2.5 s the fade-out starts.
    /// </summary>
    private IEnumerator LogoAnimation()
    {
        // Both lookups need active objects named Dialog and InsertText. GameObject.Find returns
        // null otherwise, and the GetComponent call then throws.
        dialog = GameObject.Find("Dialog").GetComponent<CanvasGroup>();
        insertText = GameObject.Find("InsertText").GetComponent<CanvasGroup>();

        // iTween calls the onUpdate method by name on this gameObject at each step, so these
        // strings must match the private alpha methods exactly, including their spelling.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.25f, "onUpdate", "changeDlalogAlpha"));

        yield return new WaitForSeconds(0.50f);

        var _hash = iTween.Hash();
        _hash.Add("y", -90f);
        _hash.Add("z", 0);
        _hash.Add("time", 0.75f);
        _hash.Add("easetype", iTween.EaseType.easeInOutCubic);
        _hash.Add("islocal", true);

        iTween.MoveTo(Cardboard_Image, _hash);

        yield return new WaitForSeconds(0.50f);

        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.50f, "onUpdate", "changeSmartphoneAlpha"));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.50f, "onUpdate", "changeInsertTextAlpha"));

        yield return new WaitForSeconds(1.50f);

        ExecuterFade();
    }

    /// <summary>
    /// Fades to black over FadeOutTime with a zero fade-in. It hands HideCanvas to the transition
    /// as its callback, so hiding the canvas and the asset work start from the transition, not from
    /// here.
    /// </summary>
    public void ExecuterFade()
    {
        var args = new FadeTransiton.Args(Color.black, Constants.AppConstants.FadeOutTime, 0.0f);
        TransitionViewer.Instance.Show("FadeTransition",
            args, null, HideCanvas);
    }

    /// <summary>
    /// Only the Canvas component is turned off. The object stays active, so the loading view can
    /// show and asset preparation can run on it as a coroutine.
    /// </summary>
    public void HideCanvas()
    {
        GetComponent<Canvas>().enabled = false;

        LoadingView.Instance.SetLoadingArgs(null);
        LoadingView.Instance.ShowLoading();
        StartCoroutine(PrepareAssetAsync());
    }

    /// <summary>
    /// PrepareAssetBundle receives this MonoBehaviour, and this coroutine ends when
    /// ExistAssetDownload ends.
    /// </summary>
    public IEnumerator PrepareAssetAsync()
    {
        var assetbundle = new VELDAZA.AssetBundle.PrepareAssetBundle(this);
        yield return StartCoroutine(assetbundle.ExistAssetDownload());
    }

    private void DisableDialog()
    {
        GameObject.Find("AboutButton").GetComponent<Image>().enabled = false;
    }

    private void changeDlalogAlpha(float alpha)
    {
        dialog.alpha = alpha;
    }

    private void changeSmartphoneAlpha(float alpha)
    {
        // This fetches the CanvasGroup at every iTween step, unlike the other two callbacks, which
        // use the groups cached in LogoAnimation.
        Smartphone_Image.GetComponent<CanvasGroup>().alpha = alpha;
    }

    private void changeInsertTextAlpha(float alpha)
    {
        insertText.alpha = alpha;
    }


    /// <summary>
    /// Shows the saved code in the field. It disables Button_No and Button_Yes while the code
    /// dialog is open so they cannot be pressed under it; CloseCodeDialog re-enables them and
    /// clears hasButtonTapped.
    /// </summary>
    public void ShowCodeDialog()
    {
        if (hasButtonTapped) return;

        hasButtonTapped = true;
        
        restoreCode();
        GameObject.Find("Button_No").GetComponent<Button>().enabled = false;
        GameObject.Find("Button_Yes").GetComponent<Button>().enabled = false;
        GameObject.Find("CodeDialog").GetComponent<Canvas>().enabled = true;

    }

    /// <summary>
    /// isSave decides whether the PlayerPrefs changes made so far are written to disk now. With
    /// false they stay in memory until a later save.
    /// </summary>
    public void CloseCodeDialog(bool isSave)
    {
        hasButtonTapped = false;
        if (isSave)
        {
            PlayerPrefs.Save();
        }
        GameObject.Find("Button_No").GetComponent<Button>().enabled = true;
        GameObject.Find("Button_Yes").GetComponent<Button>().enabled = true;
        GameObject.Find("CodeDialog").transform.Find("ErrorText").GetComponent<Text>().enabled = false;
        GameObject.Find("CodeDialog").GetComponent<Canvas>().enabled = false;

    }

    public void enterCode()
    {
        StartCoroutine(enterCodeCoroutine());
    }


    private IEnumerator enterCodeCoroutine()
    {
        string code = GameObject.Find("CodeInputField").GetComponent<InputField>().text;

        // An empty entry is stored as Code, PREVIEWUPDATE is set, and the dialog closes without a
        // server check and without PlayerPrefs.Save.
        if (code == string.Empty)
        {
            PlayerPrefs.SetString("Code", code);
            PlayerPrefs.SetString("PREVIEWUPDATE", "true");
            CloseCodeDialog(false);
        }
        else
        {
            bool networkIsNotReachable = false;

            Observable.
                FromCoroutine<bool>((Observer) => APIConnecter.Instance.CheckNetworkStatus(Observer, false)).
                Subscribe(result => networkIsNotReachable = result);

            // FileNotFound is read from APIConnecter only after this check has finished, so that
            // read must stay after the yield.
            yield return StartCoroutine(APIConnecter.Instance.CheckJSONAvailability(code));

            bool fileNotFound = APIConnecter.Instance.FileNotFound;

            // A code that the JSON check accepts is stored even if it spells SYNC1 or SYNC0. The
            // sync branch is reached only when no JSON was found for the code.
            if (!fileNotFound)
            {
                // コード入力エラーOFF
                GameObject.Find("CodeDialog").transform.Find("ErrorText").GetComponent<Text>().enabled = false;
                PlayerPrefs.SetString("Code", code);
                PlayerPrefs.SetString("PREVIEWUPDATE", "true");
                CloseCodeDialog(true);

            }
            else if (IsSyncCode(code))
            {
                string key = "SYNC";
                if (code == "SYNC1")
                {
                    // Substring(4, 1) takes the fifth character, so SYNC1 stores "1" under SYNC
                    // and SYNC0 stores "0".
                    string str_sync = "SYNC1".Substring(4, 1);
                    PlayerPrefs.SetString(key, str_sync);
                    PlayerPrefs.Save();
                    Debug.Log("シンクプロジェクションを有効にしました");
                    CloseCodeDialog(true);
                }
                if (code == "SYNC0")
                {
                    string str_sync = "SYNC0".Substring(4, 1);
                    PlayerPrefs.SetString(key, str_sync);
                    // Turning sync off also stores an empty Select_Sync_Channel.
                    PlayerPrefs.SetString("Select_Sync_Channel", string.Empty);
                    Debug.Log("シンクプロジェクションを無効にしました");
                    CloseCodeDialog(true);
                }
            }
            // 既存のjson(cms, cmsapps)がなく、ネットも繋がっていない時
            else if (networkIsNotReachable)
            {
                // コードが表示されるとは限らないので、現在の言語設定から「日本語」が設定されているかどうか調べて表示を切り替える
                if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    GameObject.Find("ErrorText").GetComponent<Text>().text = "サーバーに接続できません。";
                }
                else
                {
                    GameObject.Find("ErrorText").GetComponent<Text>().text = "Cannot connect to server.";
                }
                // Shows the error text and puts the previously saved code back in the field. The
                // typed code is dropped and the stored Code is left unchanged.
                GameObject.Find("CodeDialog").transform.Find("ErrorText").GetComponent<Text>().enabled = true;
                restoreCode();
            }
            else
            {
                // コードが表示されるとは限らないので、現在の言語設定から「日本語」が設定されているかどうか調べて表示を切り替える
                if (Application.systemLanguage == SystemLanguage.Japanese) 
                {
                    GameObject.Find("ErrorText").GetComponent<Text>().text = "正しいコードを入力してください。";
                }
                else
                {
                    GameObject.Find("ErrorText").GetComponent<Text>().text = "This code is not correct.";
                }
                // ClearCode shows the error text and empties the field. Unlike the offline case,
                // the saved code is not put back.
                ClearCode();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Exact, case-sensitive match: only SYNC1 and SYNC0 return true, and null, empty or any other
    /// text returns false.
    /// </summary>
    public bool IsSyncCode(string _code)
    {
        if (string.IsNullOrEmpty(_code))
        {
            return false;
        }

        if (_code == "SYNC1")
        {
            return true;
        }

        if (_code == "SYNC0")
        {
            return true;
        }

        return false;
    }

    private void ClearCode()
    {
        GameObject.Find("CodeDialog").transform.Find("ErrorText").GetComponent<Text>().enabled = true;
        GameObject.Find("CodeInputField").GetComponent<InputField>().text = string.Empty;
    }

	/// <summary>
	/// Puts the saved Code in the field if the key exists and empties the field otherwise. It runs
	/// when the dialog opens and after an offline failure.
	/// </summary>
	private void restoreCode() {
		if (PlayerPrefs.HasKey ("Code")) {
			GameObject.Find ("CodeInputField").GetComponent<InputField>().text = PlayerPrefs.GetString ("Code");
		} else {
			GameObject.Find ("CodeInputField").GetComponent<InputField>().text = string.Empty;
		}
	}
	#endregion
}
