/*
 * Wraps Android platform calls made through Unity's Java bridge. Each of the four block helpers
 * builds its own android.os.StatFs for the given path, calls one query, disposes the Java object
 * and returns the result converted to T. T must be a type the bridge can convert the Java return
 * value into. GetExternalDirectory reads the external storage root as a string, and
 * ShowYesNoDialog routes a yes/no answer to optional callbacks.
 */
using UnityEngine;

public static class AndroidPluginConnector
{
	public static T getAvailableBlocks<T>(string path)
	{
		AndroidJavaObject fs = new AndroidJavaObject("android.os.StatFs", path);
		T blockValue = fs.Call<T>("getAvailableBlocks");
		fs.Dispose();
		return blockValue;
	}
	
	public static T getFreeBlocks<T>(string path)
	{
		AndroidJavaObject fs = new AndroidJavaObject("android.os.StatFs", path);
		T blockValue = fs.Call<T>("getFreeBlocks");
		fs.Dispose();
		return blockValue;
	}
	
	public static T getBlockSize<T>(string path)
	{
		AndroidJavaObject fs = new AndroidJavaObject("android.os.StatFs", path);
		T blockValue = fs.Call<T>("getBlockSize");
		fs.Dispose();
		return blockValue;
	}
	
	public static T getBlockCount<T>(string path)
	{
		AndroidJavaObject fs = new AndroidJavaObject("android.os.StatFs", path);
		T blockValue = fs.Call<T>("getBlockCount");
		fs.Dispose();
		return blockValue;
	}

	public static string GetExternalDirectory()
	{
		string path = string.Empty;
		using (AndroidJavaClass cls = new AndroidJavaClass("android.os.Environment"))
		{
			using (AndroidJavaObject directory = cls.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
			{
				// The Environment call returns a java.io.File, and its toString gives the path
				// text; both Java handles are released by the using blocks.
				path = directory.Call<string>("toString");
			}
		}
		return path;
	}

    public static void ShowYesNoDialog(string DialogMessage, System.Action yesCallback = null, System.Action NoCallback = null)
    {
        // The labels are set before the dialog is shown, so it uses the localized yes/no texts and
        // "Close".
        VELDAZA.Native.DialogManager.Instance.SetLabel(Constants.LanguageTextConstants.YesButtonText, Constants.LanguageTextConstants.NoButtonText, "Close");

        VELDAZA.Native.DialogManager.Instance.ShowSelectDialog(
            DialogMessage
            ,(result) =>
            {
                if (result)
                {
                    if (yesCallback != null)
                    {
                        yesCallback();
                        // The captured callback is cleared after it runs, so if the same result
                        // handler fires again the action is not repeated.
                        yesCallback = null;
                    }

                }
                else
                {
                    if (NoCallback != null)
                    {
                        NoCallback();
                        // Cleared for the same reason as the yes callback.
                        NoCallback = null;
                    }

                }
            }
            );
    }
}
