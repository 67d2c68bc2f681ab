using UnityEngine;

/// <summary>
/// Java classes of the Android plug-ins.
/// </summary>
public static class AndroidJavaHelper
{
    public static AndroidJavaClass GetClass(string className)
    {
        return new AndroidJavaClass(className);
    }
}
