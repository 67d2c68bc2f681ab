using UnityEngine;

/// <summary>
/// ブックマークの項目一つ。子の "Quad" と "New Text" を表示する
/// </summary>
public class BookMarkItem : MonoBehaviour
{
    /// <summary>
    /// 動画再生中は隠す. VideoManager shows the item again on return to the menu when its flag is
    /// set.
    /// </summary>
    public void hideItem()
    {
        transform.Find("Quad").GetComponent<Renderer>().enabled = false;
        transform.Find("New Text").GetComponent<Renderer>().enabled = false;
    }
}
