/*
 * Asks for Android runtime permissions one at a time through UniAndroidPermission. For each
 * permission not yet held, the coroutine requests it and waits frame by frame until a result
 * handler sets complete. All three handlers only set that flag, so the loop goes on whether access
 * was granted or refused. The public callback fields are not invoked in this code.
 */
using System.Collections;
using UnityEngine;

public class PermissionController : MonoBehaviour
{
    private string[] Permissions = new string[] { 
		"WRITE_EXTERNAL_STORAGE" ,
		"ACCESS_FINE_LOCATION" ,
	};
    public System.Action OnAllowCallback;
    public System.Action OnDenyCallback;
    public System.Action OnDenyAndNeverAskAgainCallback;

    private bool complete;

    public IEnumerator RequestPermissionCoroutine()
    {
        foreach (var permission in Permissions)
        {
            // Reset for each permission so the previous result does not end the next wait.
            complete = false;
            if (UniAndroidPermission.IsPermitted(permission) == false)
            {
                // ここで許可を求める
                UniAndroidPermission.RequestPermission(
                    permission, 
                    OnAllow, 
                    OnDeny,
                    OnDenyAndNeverAskAgain);

                while (!complete)
                {
                    yield return null;
                }
            }
        }
    }

    public void OnAllow()
    {
        complete = true;
    }

    public void OnDeny()
    {
        complete = true;
    }

    public void OnDenyAndNeverAskAgain()
    {
        complete = true;
    }
}
