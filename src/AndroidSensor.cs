/*
 * Polls a native Android sensor plugin every frame and keeps the latest rotation sample as a
 * quaternion. Start fetches the plugin singleton, sets its sampling period and starts listening
 * for rotationvector. Update then reads that sensor's values each frame, and OnApplicationQuit
 * terminates the plugin. The sensor name sent to the plugin is the enum member's ToString, so the
 * spelling of the members is what the plugin receives.
 */
using UnityEngine;

public class AndroidSensor : MonoBehaviour
{
	private AndroidJavaObject plugin;

	/// <summary>
	/// Stays identity until the first non-null sample arrives.
	/// </summary>
	public Quaternion GyroValue = Quaternion.identity;

	public enum Sensors
	{
		accelerometer,
		ambienttemperature,
		gamerotationvector,
		geomagneticrotationvector,
		gravity,
		gyroscope,
		gyroscopeuncalibrated,
		heartrate,
		light,
		linearacceleration,
		magneticfield,
		magneticfielduncalibrated,
		pressure,
		proximity,
		relativehumidity,
		rotationvector,
		significantmotion,
		stepcounter,
		stepdetector,
	}

	private Sensors SensorType;

	void Start()
	{
		AndroidJavaClass unityPlugin = AndroidJavaHelper.GetClass("jp.kshoji.unity.sensor.UnitySensorPlugin");
		plugin = unityPlugin.CallStatic<AndroidJavaObject>("getInstance", new object[0]);

		plugin.Call("setSamplingPeriod", new object[]
		{
			100000
        });

		StartSensor(Sensors.rotationvector);
	}

	void OnApplicationQuit()
	{
		if (plugin != null)
		{
			plugin.Call("terminate", new object[0]);
			// Nulling the reference after terminate makes later polling return early.
			plugin = null;
		}
	}

	void StartSensor(Sensors sensorType)
	{
		// The chosen sensor is recorded even when the plugin is missing, because later reads use
		// this field.
		SensorType = sensorType;
		if (plugin != null)
		{
			plugin.Call("startSensorListening", new object[]
			{
		    SensorType.ToString()
			});
		}
	}

	//センサー取得
	void ExecutlerSensor()
	{
		if (plugin == null)
			return;

		float[] sensor = plugin.Call<float[]>("getSensorValues", new object[] { SensorType.ToString() });
		if (sensor == null)
			return;

        // Assumes the plugin returns at least four values and maps them in x, y, z, w order.
        GyroValue = new Quaternion(sensor[0], sensor[1], sensor[2], sensor[3]);

        Vector3 RotationRateUnbiased = Input.gyro.rotationRateUnbiased;
    	Quaternion attitude = Input.gyro.attitude;
    }

	void Update()
	{
		ExecutlerSensor();
	}
}
