using UnityEngine;

/// <summary>
/// どこからでも使う共通処理
/// </summary>
public static class GlobalUtil
{
	/// <summary>
	/// 同じ親の下に、同じ位置・回転・大きさで複製する
	/// </summary>
	/// <param name="original">複製元</param>
	/// <returns>複製したオブジェクト</returns>
	public static GameObject Clone(GameObject original)
	{
		// Instantiate with a parent keeps the local position, rotation and scale, so under the same
		// parent the copy sits exactly on the original.
		return Object.Instantiate(original, original.transform.parent);
	}

	/// <summary>
	/// プレハブを生成して、指定した親の子にする
	/// </summary>
	/// <param name="prefab">プレハブ</param>
	/// <param name="parent">親オブジェクト</param>
	/// <returns>生成したオブジェクト</returns>
	public static GameObject InstantiateGO(GameObject prefab, GameObject parent)
	{
		return Object.Instantiate(prefab, parent.transform, false);
	}

	/// <summary>
	/// 文字列を列挙体に変換する。列挙体に無い名前ならfalseを返す
	/// </summary>
	/// <param name="value">列挙子の名前</param>
	/// <param name="result">変換結果（失敗した時は既定値）</param>
	public static bool EnumTryParse<T>(string value, out T result) where T : struct
	{
		// Only defined names pass. A number such as "3" is not taken for a value, because values
		// travel between synced devices by name.
		if (!string.IsNullOrEmpty(value) && System.Enum.IsDefined(typeof(T), value))
		{
			result = (T)System.Enum.Parse(typeof(T), value);
			return true;
		}

		result = default(T);
		return false;
	}
}
