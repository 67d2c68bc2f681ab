using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 表示するコンテンツが無い時にメニューに出すメッセージ
/// </summary>
public class NoDataMessage : MonoBehaviour
{
	// メッセージを表示するテキスト
	[SerializeField]
	private Text m_MessageText = null;

	/// <summary>
	/// 表示するメッセージが設定されているか
	/// </summary>
	public bool HasMeesage
	{
		get { return !string.IsNullOrEmpty(m_MessageText.text); }
	}

	void Awake()
	{
		// Hidden until ShowMessage; a set message stays stored while hidden.
		HideMessage();
	}

	/// <summary>
	/// メッセージを設定する（空文字でメッセージなし）
	/// </summary>
	public void SetMessage(string message)
	{
		m_MessageText.text = message;
	}

	public void ShowMessage()
	{
		m_MessageText.enabled = true;
	}

	public void HideMessage()
	{
		m_MessageText.enabled = false;
	}
}
