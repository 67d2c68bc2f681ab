/*
 * Writes each string of a list to the Unity log as its own entry, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// デバッグ用ログ出力
/// </summary>
public static class Debugger
{
    /// <summary>
    /// リストの要素を1行ずつログに出す
    /// </summary>
    public static void List(List<string> list)
    {
        // An empty list logs nothing; a null list throws before anything is logged.
        foreach (string item in list)
        {
            Debug.Log(item);
        }
    }
}
