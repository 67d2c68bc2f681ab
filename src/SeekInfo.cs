using UnityEngine;

/// <summary>
/// 動画再生時のシークバーの座標を格納するクラス
/// </summary>
public class SeekInfo
{
	/// <summary>
	/// フレキシブルスペースの座標
	/// </summary>
	public int SeekPosition;
	/// <summary>
	/// ボタンをホバリングしたときの座標
	/// </summary>
	public int ResumeSeekPosition;

	/// <summary>
	/// [0] holds the newest sampled position and [1] the one before it.
	/// </summary>
	public int[] lastPosition;
	private int lastPoisitionCount;

	/// <summary>
	/// 初期化
	/// </summary>
	public SeekInfo()
	{
		SeekPosition = 0;
		ResumeSeekPosition = 0;
		lastPosition = new int[2];
		lastPoisitionCount = 0;
	}
	
	/// <summary>
	/// 毎フレーム更新される関数
	/// </summary>
	public void OnUpdate()
	{
		// Samples every seventh call. A non-positive SeekPosition keeps the sample pending until a
		// positive value arrives.
		if(lastPoisitionCount > 5)
		{
			if(SeekPosition > 0)
			{
				lastPosition[1] = lastPosition[0]; 
				lastPosition[0] = SeekPosition;
				lastPoisitionCount = 0; 
			} 
		}
		else
		{
			lastPoisitionCount ++;
		}
	}
}
