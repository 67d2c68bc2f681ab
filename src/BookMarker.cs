using UnityEngine;

/// <summary>
/// メニューのブックマーク（"Bookmark" の下の項目）をまとめるオブジェクト。
/// VideoManager holds it as a scene reference only; the items are reached by name.
/// </summary>
public class BookMarker : MonoBehaviour
{
}
