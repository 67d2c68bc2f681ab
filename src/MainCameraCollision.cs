using UnityEngine;

/// <summary>
/// メニュー画面の視線入力。メインカメラの正面にレイを飛ばし、当たったボタンをメニューの当たり判定に渡す
/// </summary>
public class MainCameraCollision : MonoBehaviour
{
	/// <summary>
	/// 同期用（ButtonSyncが自分を登録する）
	/// </summary>
	public ButtonSync buttonSync;

	// 今視線が当たっているハンドラー
	private ObjectHandler m_HitHandler;

	/// <summary>
	/// 有効にし直した時に呼ぶ。次のフレームで今見ている物から当たり判定をやり直す
	/// </summary>
	public void Setup()
	{
		m_HitHandler = null;
	}

	/// <summary>
	/// 視線の当たりを渡す当たり判定
	/// </summary>
	protected virtual CollisionControllerBase Collision
	{
		get { return CollisionManager.Instance.MenuCollision; }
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
			// Only a change of target is entered; the controller keeps the previous hit to tell a
			// move from one object to another.
			if (handler != m_HitHandler)
			{
				m_HitHandler = handler;
				Collision.EntryhitCollision(handler);
			}
		}
		else if (m_HitHandler != null)
		{
			// The gaze left every button: everything hit so far is cancelled.
			m_HitHandler = null;
			Collision.CancelAll();
		}
	}
}
