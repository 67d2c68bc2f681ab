/// <summary>
/// 動画再生中の視線入力（動画のSphereに付ける）。当たったボタンをコンテンツの当たり判定に渡す
/// </summary>
public class GetGazeInput : MainCameraCollision
{
	/// <summary>
	/// Read on each access, so the base class uses CollisionManager's current contents controller.
	/// </summary>
	protected override CollisionControllerBase Collision
	{
		get { return CollisionManager.Instance.ContentsCollision; }
	}
}
