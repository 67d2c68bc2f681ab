/*
 * Base class for per-role updaters that holds a bit-flag Step state. CreateUpdater picks
 * ClientUpdater or ServerUpdater from the connection status and returns null for any other status.
 */
using UnityEngine;

public abstract class NetworkUpdater {

	[System.FlagsAttribute]
	public enum NetworkStepFlags 
	{
		QRCodeOpen = 1,                             // 0001
		HmdMounted = 2,        						// 0010
		HmdUnMounted = 4,							// 0100
		OnUIControl = 8								// 1000
	}

	public NetworkStepFlags Step;
	public Constants.MainMode mode;

    public abstract Constants.ConnectionStatus Connect
    {
        get;
    }

	public NetworkUpdater()
	{
		Step = 0;
	}

	public virtual void OnUpdate()
	{

	}

	public void OnQrCodeOpen()
	{
		Step |= NetworkStepFlags.QRCodeOpen;
	}

	public void StepReset()
	{
		Step = 0;
	}

	public void OnQrCodeClose()
	{
		StepReset ();
	}

	public void OnUIControl()
	{

		// UI control is recorded only while the QR code is marked open; for example, Step 1
		// becomes 9, but Step 0 stays 0.
		if( (Step & NetworkStepFlags.QRCodeOpen)!=0){
			Step |= NetworkStepFlags.OnUIControl;
		}
	}

	


	public static NetworkUpdater CreateUpdater(Constants.ConnectionStatus status)
	{
		if (status == Constants.ConnectionStatus.Client)
		{
			return new ClientUpdater();
		}
		if (status == Constants.ConnectionStatus.Server)
		{
			return new ServerUpdater();
		}
		return null;
	}
}
