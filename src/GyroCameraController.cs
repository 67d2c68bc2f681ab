using UnityEngine;

/// <summary>
/// 端末のジャイロの向きをカメラに反映する（一眼の時の視点操作）
/// </summary>
public class GyroCameraController : MonoBehaviour
{
	/// <summary>
	/// ジャイロの向きをUnityの座標系に直したもの。ジャイロが無効の間は最後の値のまま
	/// </summary>
	public Quaternion GyroOrientaiton { get; private set; }

	void Awake()
	{
		GyroOrientaiton = Quaternion.identity;
	}

	void Update()
	{
		// TouchToRotate turns the gyro off, so the camera only follows it while something has
		// switched it back on.
		if (!Input.gyro.enabled)
		{
			return;
		}

		// The device attitude is right-handed with Z up; flipping z and w makes it left-handed,
		// and the 90 degree turn about X puts the screen's back on Unity's forward.
		Quaternion attitude = Input.gyro.attitude;
		GyroOrientaiton = Quaternion.Euler(90f, 0f, 0f) * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
		transform.localRotation = GyroOrientaiton;
	}
}
