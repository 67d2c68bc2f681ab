/*
 * The server-side network updater, which reports the Server connection status. While the
 * OnUIControl step flag is set, each OnUpdate calls the sync object's close-QR-code RPC. HMD
 * events only add step flags and never clear them. Unmount adds HmdUnMounted only while QRCodeOpen
 * is set, and mount adds HmdMounted when QRCodeOpen or HmdUnMounted is already set.
 */
using UnityEngine;

public class ServerUpdater : NetworkUpdater
{
    #region public properties

    public override Constants.ConnectionStatus Connect
    {
        get
        {
            return Constants.ConnectionStatus.Server;
        }
    }

    #endregion

    #region public methods(override)

    public override void OnUpdate()
    {
        if ((Step & NetworkUpdater.NetworkStepFlags.OnUIControl) != 0)
        {
            MenuContext.Instance.m_ObjectSync.CallRpcClosePossibleQRCode();
        }
    }

    public void OnHmdMounted()
    {
        const NetworkUpdater.NetworkStepFlags FLAGS =
            NetworkStepFlags.QRCodeOpen
            | NetworkStepFlags.HmdUnMounted;

        if ((Step & FLAGS) != 0)
        {
            Step |= NetworkStepFlags.HmdMounted;
        }
    }

    public void OnHmdUnMounted()
    {
        if ((Step & NetworkUpdater.NetworkStepFlags.QRCodeOpen) == 0)
        {
            return;
        }

        Step |= NetworkUpdater.NetworkStepFlags.HmdUnMounted;
    }

    #endregion

    #region private methods

    #endregion

    #region inner classes

    #endregion
}
