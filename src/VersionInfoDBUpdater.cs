/*
 * Keeps the version_info table at one row and compares that row with a new version record.
 * SelectCurrentRecord reads every row, deletes from the front until one is left and caches it.
 * GetCurrentVersionInfo, ExistColumn and EqulsNewVersion use that cache, so SelectCurrentRecord or
 * Select must run first. Insert and UpdateRecord write the new record, which the constructor
 * builds with default values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VersionInfoDBUpdater : DBUpdater<version_info>
{
	private version_info new_version_info;
	private version_info current_version_info;

	public VersionInfoDBUpdater(EasySQLiteManager manager) : base(manager)
	{
		new_version_info = new version_info();
	}

	#region public methodos
	public void Insert()
	{
		Debug.Log("新しいレコードを挿入します");
		this.m_manager.Insert<version_info>(new_version_info);
	}

	public void UpdateRecord()
	{
		Debug.Log("新しいレコードを更新します" + typeof(version_info).Name);
		this.m_manager.UpdateRecord<version_info>(new_version_info);
	}

	public version_info GetCurrentVersionInfo()
	{
		if (current_version_info != null) {
			return current_version_info;
		}

		Debug.Log ("現在のバージョンはありません");

		return null;
	}

	public bool ExistColumn()
	{
		return m_manager.HasColumns<version_info> (current_version_info);
	}

	public bool EqulsNewVersion( version_info current)
	{
		Debug.Log ("current version" + current.version);
		Debug.Log("new version" + new_version_info.version);
		return current.version == new_version_info.version;
	}

	#endregion

	#region private methodos

	/// <summary>
	/// 現在のバージョンを取得します
	/// </summary>
	/// <returns>The select all.</returns>
	public List<version_info> GetSelectAll()
	{
		return m_manager.Select<version_info>(
			string.Format(SelectQuery,typeof(version_info).Name)
		);
	}


	public void SelectCurrentRecord()
	{
		List<version_info> result = GetSelectAll ();
		// With three rows, the first two are deleted and the third is kept as current.
		while (result.Count > 1) { //2つ以上のレコードがある
			m_manager.Delete<version_info>(result[0]);
			result.RemoveAt(0);
		}

		// An empty table leaves the current record null.
		current_version_info = result.Count > 0 ? result [0] : null;
	}
	#endregion

	public void Select<T>() where T : new() {
		Debug.Log("現在レコードを選択します" + typeof(version_info).Name);
		// The query targets the version_info table for any T; only the first row is used, and it
		// is cached only when T is version_info.
		var result = m_manager.Select<T>(
			string.Format(SelectQuery,typeof(version_info).Name)
		);
        var first = result[0];
        if (typeof(T) == typeof(version_info))
        {
            this.current_version_info = first as version_info;
        }
	}
}
