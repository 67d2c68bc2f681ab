/*
 * A client-side updater that defers closing the QR code. ClosePossibleQRCode raises a flag, and
 * the next OnUpdate closes the code locally, sends the close command, resets the step flags and
 * lowers the flag.
 */
using UnityEngine;

public class ClientUpdater : NetworkUpdater
{
	bool IsClosePossibleQrCode;

    public override Constants.ConnectionStatus Connect
    {
        get
        {
            return Constants.ConnectionStatus.Client;
        }
    }
	
	public override void OnUpdate()
	{
        if (IsClosePossibleQrCode) {

            VideoManager.Instance.QRCodeCtrl.CloseQRCode ();

			MenuContext.Instance.m_ObjectSync.CallCmdCloseQRCode ();

			base.StepReset ();
            IsClosePossibleQrCode = false;
        }
	}

	public void ClosePossibleQRCode()
	{
		if (!IsClosePossibleQrCode ) {
			IsClosePossibleQrCode = true;
		}
	}


}
