/*
 * Keeps each Unity log message received after Instance is first read, oldest first, for a debug
 * console. The private constructor subscribes once to Application.logMessageReceived; each message
 * is stored with both stack traces, its type and local time until LogClear.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELDAZA
{
	/// <summary>
	/// Application.logMessageReceived を受けてログを溜めておく(DebugConsole用)
	/// </summary>
	public class DebugLogListener
	{
		private static DebugLogListener instance;

		private List<DebugLog> m_LogList;

		/// <summary>
		/// Made on first use, and only logs from then on are kept.
		/// </summary>
		public static DebugLogListener Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DebugLogListener();
				}
				return instance;
			}
		}

		private DebugLogListener()
		{
			m_LogList = new List<DebugLog>();
			Application.logMessageReceived += OnLogMessageReceived;
		}

		private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
		{
			DebugLog log = new DebugLog();
			log.LogString = condition;
			log.StackTrace = stackTrace;
			log.SystemStackTrace = System.Environment.StackTrace;
			log.Type = type;
			log.TimeStamp = System.DateTime.Now;

			m_LogList.Add(log);
		}

		/// <summary>
		/// 受信した順(古い順)のログ
		/// </summary>
		public List<DebugLog> GetLogList()
		{
			// Returns the live list rather than a copy, so later logs and LogClear show up in it.
			return m_LogList;
		}

		public void LogClear()
		{
			m_LogList.Clear();
		}
	}
}
