/*
 * Holds one captured Unity log entry and formats it as a timestamp line followed by the message.
 * Assert, Error and Exception entries add both stack traces and are wrapped in red rich-text tags,
 * Warning entries are wrapped in yellow, and other types stay plain.
 */
using UnityEngine;

namespace VELDAZA
{
	public class DebugLog
	{
		private const string TIMESTAMP_FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

		public string LogString;
		public string StackTrace;
		public string SystemStackTrace;
		public LogType Type;
		public System.DateTime TimeStamp;

		public bool IsError()
		{
			if (Type == LogType.Assert ||
				Type == LogType.Error ||
				Type == LogType.Exception)
			{
				return true;
			}
			return false;
		}

		public bool IsWarning()
		{
			if (Type == LogType.Warning)
			{
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			string str = TimeStamp.ToString(TIMESTAMP_FORMAT) + "\n" + LogString;

			if (IsError())
			{
				str = "<color=red>" + str + "\n[StackTrace]" + StackTrace + "\n[SystemStackTrace]" + SystemStackTrace + "</color>";
			}
			if(IsWarning())
			{
				str = "<color=yellow>"+ str + "</color>";
			}

			return str;
		}	

	}
}
