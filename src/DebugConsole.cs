/*
 * Shows the captured debug log in a scrollable UI text. Open and LogClear rebuild the text from
 * DebugLogListener's list, newest entry first, then size the text field to the scroll view, and
 * OnEnable resizes it as well. IsOpen reflects the last Open or Close call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VELDAZA;

public class DebugConsole : MonoBehaviour 
{
	public Text TextFieldLabel;
	public RectTransform ScrollViewTransform;
	public RectTransform TextFieldTransform;

	private bool m_isConsoleOpen;
	public bool IsOpen { get { return m_isConsoleOpen; } } 

	void OnEnable()
	{
		consoleResize();
	}

	private void consoleResize()
	{
		float maxTextFieldHeightSize = TextFieldTransform.rect.height;
		maxTextFieldHeightSize = ScrollViewTransform.rect.height;

		TextFieldTransform.sizeDelta = new Vector2(ScrollViewTransform.rect.width, maxTextFieldHeightSize);

		TextFieldTransform.localPosition = Vector3.zero;
		// The height was just set to the scroll view height, so this y offset works out to 0.
		TextFieldTransform.localPosition = new Vector3(0, -(maxTextFieldHeightSize - ScrollViewTransform.rect.height),0);
	}

	public void Open()
	{
		m_isConsoleOpen = true;
		debugConsoleFieldWrite();
		gameObject.SetActive(true);
	}

	private void debugConsoleFieldWrite()
	{
		List<DebugLog> logList = DebugLogListener.Instance.GetLogList();
		string logString = string.Empty;
		int i = logList.Count;
		// Counts down from the last index, so the most recently appended entry comes first; an
		// empty list leaves the label empty.
		while(--i >= 0)
		{
			logString += logList[i].ToString()+"\n";
		}

		TextFieldLabel.text = logString;
		consoleResize();
	}

	public void Close()
	{
		m_isConsoleOpen = false;
		gameObject.SetActive(false);
	}

	public void LogClear()
	{
		DebugLogListener.Instance.LogClear();
		debugConsoleFieldWrite();
	}

}
