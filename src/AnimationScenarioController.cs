using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// シナリオのメニューオブジェクトを表示するアニメーション
/// 親オブジェクトを軸に回り込みながら、配置した位置まで移動させる
/// </summary>
public class AnimationScenarioController
{
	/// <summary>
	/// 1つのメニューオブジェクトが回り込む時間
	/// </summary>
	private const float AnimationTime = 0.3f;

	/// <summary>
	/// 並び順が指定された時に、次のメニューオブジェクトを動かし始めるまでの間隔
	/// </summary>
	private const float OrderInterval = 0.03f;

	/// <summary>
	/// ページ送りで回り込ませる角度
	/// </summary>
	private const float PageAngle = 30.0f;

	private Transform m_Parent;
	private Constants.MenuPageType m_PageType;
	private float m_StartAngle;
	private int[] m_Order;

	/// <summary>
	/// 全てのメニューオブジェクトが配置した位置に着いたか
	/// </summary>
	public bool IsComplete { get; private set; }

	/// <param name="parent">回り込みの軸になる親オブジェクト</param>
	/// <param name="pageType">ページのタイプ（NEXTは右から、PREVは左から、STAYはその場で表示）</param>
	/// <param name="startAngle">回り込みに足す角度</param>
	/// <param name="order">動かす順番（メニューオブジェクトのindexOrder）。nullなら全て同時に動かす</param>
	public AnimationScenarioController(Transform parent, Constants.MenuPageType pageType, float startAngle, int[] order)
	{
		m_Parent = parent;
		m_PageType = pageType;
		m_StartAngle = startAngle;
		m_Order = order;
		IsComplete = false;
	}

	public void ExecAnimation()
	{
		IsComplete = false;
		Observable.FromCoroutine(_ => AnimationCoroutine()).Subscribe();
	}

	IEnumerator AnimationCoroutine()
	{
		List<MenuObject> menuObjects = new List<MenuObject>(MenuContext.Instance.GetMenuController.MenuObjects);

		// The positions the tiles were placed at are where they must end; they are read before
		// anything moves.
		Vector3[] endPositions = new Vector3[menuObjects.Count];
		Quaternion[] endRotations = new Quaternion[menuObjects.Count];
		float[] delays = new float[menuObjects.Count];
		for (int i = 0; i < menuObjects.Count; i++)
		{
			endPositions[i] = menuObjects[i].transform.position;
			endRotations[i] = menuObjects[i].transform.rotation;
			delays[i] = GetDelay(menuObjects[i].indexOrder);

			// サムネイルを表示する
			menuObjects[i].ThumbnailEnable();
			menuObjects[i].Thumbnail.enabled = true;
		}

		float offsetAngle = m_StartAngle;
		if (m_PageType == Constants.MenuPageType.NEXT)
		{
			offsetAngle += PageAngle;
		}
		else if (m_PageType == Constants.MenuPageType.PREV)
		{
			offsetAngle -= PageAngle;
		}

		float lastEnd = AnimationTime;
		foreach (float delay in delays)
		{
			lastEnd = Mathf.Max(lastEnd, delay + AnimationTime);
		}

		float time = 0.0f;
		while (true)
		{
			for (int i = 0; i < menuObjects.Count; i++)
			{
				// A tile destroyed meanwhile (a category switched during the animation) is skipped.
				if (menuObjects[i] == null)
				{
					continue;
				}

				// Eases out: the turn left is (1 - t)^2 of the offset, so a tile slows as it arrives.
				float t = Mathf.Clamp01((time - delays[i]) / AnimationTime);
				float angle = offsetAngle * (1.0f - t) * (1.0f - t);
				Quaternion turn = Quaternion.AngleAxis(angle, m_Parent.up);
				Transform trans = menuObjects[i].transform;
				trans.position = m_Parent.position + turn * (endPositions[i] - m_Parent.position);
				trans.rotation = turn * endRotations[i];
			}

			if (time >= lastEnd)
			{
				break;
			}

			yield return null;
			time += Time.deltaTime;
		}

		// アニメーション終了後に視線が当たるようにレイヤーと当たり判定を戻す
		foreach (MenuObject menuObject in menuObjects)
		{
			if (menuObject == null)
			{
				continue;
			}
			menuObject.SetThumbnailLayer("Default");
			menuObject.Thumbnail.GetComponent<ObjectHandler>().EnabledCollision();
			menuObject.Terminate();
		}

		IsComplete = true;
	}

	/// <summary>
	/// Without an order every tile starts at once; with one, a tile waits OrderInterval for each
	/// tile listed before it, and a tile not in the list starts last.
	/// </summary>
	float GetDelay(int indexOrder)
	{
		if (m_Order == null)
		{
			return 0.0f;
		}

		int position = System.Array.IndexOf(m_Order, indexOrder);
		if (position < 0)
		{
			position = m_Order.Length;
		}
		return position * OrderInterval;
	}
}
