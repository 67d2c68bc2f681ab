using UnityEngine;

/// <summary>
/// メニュー背景の状態。サムネイルを見ている間はHit、視線が外れたらCancel
/// </summary>
public class BGAnimation : MonoBehaviour
{
	public enum BGStatus
	{
		Hit,
		Cancel,
	}

	/// <summary>
	/// Set by the scenario thumbnails (MenuObject.HitRay and HitCancel); nothing is focused at start.
	/// </summary>
	public BGStatus Status { get; set; }

	void Awake()
	{
		Status = BGStatus.Cancel;
	}
}
