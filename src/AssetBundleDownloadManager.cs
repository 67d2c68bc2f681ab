/*
 * Shows download progress as a percentage label, with Japanese or English text depending on the
 * system language. Other code writes the public progress field, and Update redraws the label from
 * it every frame. Start also publishes this component through the static Instance property.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleDownloadManager : MonoBehaviour
{
	private static AssetBundleDownloadManager instance;

	[Header("UI Reference")]
	public Button cancelButton;
	public Text progressText;
	public Text progressMessage;

	public float progress;
	private string originalText;

	public static AssetBundleDownloadManager Instance
	{
		get { return instance; }
	}

	void Start() {
		instance = this;

        // 言語によって表示する言葉を変える
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            // The literal "%d" is a placeholder that SetProgress replaces; the trailing % is kept
            // as the percent sign.
            originalText = "データのダウンロード中 %d%";
            progressMessage.text = "ダウンロードが完了するまでお待ちください。";
        }
        else
        {
            originalText = "Downloading %d%";
            progressMessage.text = "Please wait until the download is completed.";
        }
        progress = 0.0f;
		SetProgress(progress);
	}

	void OnDestroy() {
		if (instance != null) {
			// Clears the static reference so Instance returns null once this component is gone.
			instance = null;
		}
	}

	void Update() {
			SetProgress(progress);
	}

	public void SetProgress(float progress) {
			// Truncates rather than rounds: progress 0.456 gives (int)45.6 = 45, so the label
			// reads "Downloading 45%".
			progressText.text = originalText.Replace("%d", ((int)(progress * 100)).ToString());
	}
}
