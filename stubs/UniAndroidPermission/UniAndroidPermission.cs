// Stand-in for the UniAndroidPermission plug-in: a request is logged and answered "granted" on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UniAndroidPermission
{
    static readonly HashSet<string> granted = new HashSet<string>();
    static EngineOptions grantedUnder; // a fresh engine start is a fresh device: nothing granted

    static HashSet<string> Granted
    {
        get
        {
            if (!ReferenceEquals(grantedUnder, Engine.Options)) { granted.Clear(); grantedUnder = Engine.Options; }
            return granted;
        }
    }

    public static bool IsPermitted(string permission)
    {
        return Granted.Contains(permission);
    }

    public static void RequestPermission(string permission, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null)
    {
        Engine.Options.Out.WriteLine("Permission requested: " + permission);
        Engine.Post(() =>
        {
            Granted.Add(permission);
            if (onAllow != null) onAllow();
        });
    }
}
