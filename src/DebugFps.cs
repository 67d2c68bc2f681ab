/*
 * Shows a frame rate label computed every frame as 1 / Time.deltaTime, e.g. 0.016 s gives 62.5
 * fps; Show and Hide toggle the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugFps : MonoBehaviour 
{
	public Text FpsLabel;
	private const string FPSFORMAT = "{0:0.0} fps";
	private bool m_isFpsShow;
	public bool IsShow { get { return m_isFpsShow; } } 

	public void Show()
	{
		m_isFpsShow = true;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		m_isFpsShow = false;
		gameObject.SetActive(false);
	}

	void Update()
	{
		float fps = 1.0f / Time.deltaTime;
		FpsLabel.text = string.Format(FPSFORMAT,fps);
	}
}
