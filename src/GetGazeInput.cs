using UnityEngine;

/// <summary>
/// 動画再生中の視線入力（動画のSphereに付ける）。メインカメラの正面にレイを飛ばし、当たったボタンを
/// コンテンツの当たり判定に渡す
/// </summary>
public class GetGazeInput : MonoBehaviour
{
	/// <summary>
	/// 同期用（ButtonSyncが自分を登録する）
	/// </summary>
	public ButtonSync buttonSync;

	// 今視線が当たっているハンドラー
	private ObjectHandler m_HitHandler;

	/// <summary>
	/// 再生開始時に呼ぶ。次のフレームで今見ている物から当たり判定をやり直す
	/// </summary>
	public void Setup()
	{
		m_HitHandler = null;
	}

	void Update()
	{
		Camera mainCamera = Camera.main;
		if (mainCamera == null)
		{
			return;
		}

		ObjectHandler handler = null;
		RaycastHit hit;
		if (Physics.Raycast(mainCamera.transform.position, mainCamera.transform.forward, out hit))
		{
			handler = hit.collider.GetComponent<ObjectHandler>();
		}

		if (handler != null)
		{
			// Only a change of target is entered, as in MainCameraCollision.
			if (handler != m_HitHandler)
			{
				m_HitHandler = handler;
				CollisionManager.Instance.ContentsCollision.EntryhitCollision(handler);
			}
		}
		else if (m_HitHandler != null)
		{
			m_HitHandler = null;
			CollisionManager.Instance.ContentsCollision.CancelAll();
		}
	}
}
