using UnityEngine;
using System;

/// <summary>
/// DBUpdater と継承クラス間の IMasterTable 制約によって拡張メソッドなどを使用できないのを防ぐインターフェース
/// </summary>
public interface IMasterTable { }

/// <summary>
/// 各 Table の自動生成に関するアップデーター.
/// 継承クラス にて別テーブルを作成したい場合は以下を実装する.
/// 1. Table クラスの作成
/// 2. 継承クラスの作成
/// 3. EasySQLiteCommonTable のアップデート
/// </summary>
public class DBUpdater<T> : IMasterTable where T : IMasterTable {
    public EasySQLiteManager m_manager;
    public T TableType;
    public object TableObj;
    public const string SelectQuery = "Select * from {0}";

    public DBUpdater(EasySQLiteManager manager) {
        m_manager = manager;
        // default(T) is null for class tables, so TableType only marks the type.
        TableType = default(T);
    }

    /// <summary>
    /// レコードが1つでも含まれているかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsRecord() {
        return m_manager.Count<T>(string.Empty) > 0 ? true : false;
    }

    public int Count() {
        return m_manager.Count<T>(string.Empty);
    }

    public void DeleteAll() {
        m_manager.DeleteAll<T>();
    }

    public void ConfirmRecord() {
    }
}
