using UnityEngine;

/// <summary>
/// 動画の説明文(Description オブジェクトの TextMesh)の表示
/// </summary>
public class DescriptionManager : MonoBehaviour
{
    public void UpdateDescription(string description)
    {
        GetComponent<TextMesh>().text = description;
    }

    /// <summary>
    /// 説明文を0.5秒でフェードインし、2秒表示したあと0.5秒でフェードアウトする
    /// </summary>
    public void FadeInOut()
    {
        // iTween calls changeAlpha by name, so the method name must match.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onUpdate", "changeAlpha"));
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "delay", 2.5f, "onUpdate", "changeAlpha"));
    }

    private void changeAlpha(float alpha)
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        Color color = textMesh.color;
        color.a = alpha;
        textMesh.color = color;
    }
}
