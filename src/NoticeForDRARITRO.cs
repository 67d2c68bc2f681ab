using UnityEngine;
using UnityEngine.UI;

public class NoticeForDRARITRO : MonoBehaviour
{
    public void OKButtonClick()
    {
        // The toggle state is stored as 1 or 0 under "draritro_notice" and saved before the scene
        // changes.
        bool isOn = this.gameObject.transform.Find("Toggle").GetComponent<Toggle>().isOn;
        PlayerPrefs.SetInt("draritro_notice", System.Convert.ToInt32(isOn));
        PlayerPrefs.Save();
        SceneChange();
    }

    private void SceneChange()
    {
        // Fade of 0.8 with a zero last value and no scene parameter.
        FadeTransiton.Args args = new FadeTransiton.Args(Color.black, 0.8f, 0.0f);
        SingletonMonoBehaviour<SceneChanger>.Instance.Change("Insert_Cardboard", null, "FadeTransition", args);
    }
}
