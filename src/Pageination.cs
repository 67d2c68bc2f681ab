using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ページ送りの点。1ページに1つの点を横に並べ、表示中のページの点を強調する
/// </summary>
public class Pageination : MonoBehaviour
{
	// 点のプレハブ
	[SerializeField]
	private GameObject DotPrefab = null;

	// 表示中のページの点の色
	private readonly Color CurrentDotColor = Color.white;

	// それ以外のページの点の色
	private readonly Color OtherDotColor = Color.gray;

	private List<Image> m_Dots = new List<Image>();

	/// <summary>
	/// ページ数分の点を作る
	/// </summary>
	/// <param name="total">項目の総数</param>
	/// <param name="perPage">1ページの項目数</param>
	/// <param name="spacing">点の間隔</param>
	public void Setup(int total, int perPage, float spacing)
	{
		DeleteDot();

		// Rounded up: 28 items at 10 per page give 3 dots.
		int pageCount = (total + perPage - 1) / perPage;

		for (int i = 0; i < pageCount; i++)
		{
			GameObject dot = GlobalUtil.InstantiateGO(DotPrefab, gameObject);
			// The row is centred on this object: 3 dots at spacing 20 sit at -20, 0 and 20.
			dot.transform.localPosition = new Vector3((i - (pageCount - 1) / 2f) * spacing, 0f, 0f);
			m_Dots.Add(dot.GetComponent<Image>());
		}

		// A new list always opens on its first page.
		SetPageDot(0);
	}

	/// <summary>
	/// 指定ページの点を強調する
	/// </summary>
	/// <param name="page">0から始まるページ</param>
	public void SetPageDot(int page)
	{
		for (int i = 0; i < m_Dots.Count; i++)
		{
			m_Dots[i].color = (i == page) ? CurrentDotColor : OtherDotColor;
		}
	}

	/// <summary>
	/// 点を全て消す
	/// </summary>
	public void DeleteDot()
	{
		foreach (Image dot in m_Dots)
		{
			Destroy(dot.gameObject);
		}
		m_Dots.Clear();
	}
}
