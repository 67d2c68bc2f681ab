using UnityEngine;

namespace VELDAZA.Utility
{
	/// <summary>
	/// 呼び出し元のメソッド名を付けてログを出す
	/// </summary>
	public static class LogUtility
	{
		/// <summary>
		/// 呼び出し元のメソッド名をログに出す
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void LogCurrentMethod()
		{
			Debug.Log(GetCallerName());
		}

		/// <summary>
		/// 呼び出し元のメソッド名とメッセージをエラーログに出す
		/// </summary>
		/// <param name="message">メッセージ</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void LogCurrentMethodError(string message)
		{
			Debug.LogError(GetCallerName() + " : " + message);
		}

		/// <summary>
		/// Frame 0 is this method and frame 1 the public method above, so frame 2 is the caller,
		/// written as "Class.Method".
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string GetCallerName()
		{
			System.Reflection.MethodBase method = new System.Diagnostics.StackFrame(2, false).GetMethod();
			if (method == null)
			{
				return string.Empty;
			}
			return method.DeclaringType.Name + "." + method.Name;
		}
	}
}
