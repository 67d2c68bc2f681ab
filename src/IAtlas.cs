using UnityEngine;

/// <summary>
/// アトラスから取り出したスプライトを受け取るボタン
/// </summary>
public interface IAtlas
{
	/// <summary>
	/// ボタンのアイコンを設定する
	/// </summary>
	void SetIcon(Sprite sprite);

	/// <summary>
	/// ボタンの状態ごとのスプライトを設定する
	/// </summary>
	void SetSprites(Sprite[] sprites);
}
