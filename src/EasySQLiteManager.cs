using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Reflection;

public class EasySQLiteManager : MonoBehaviour
{
		public bool isDebug;
		public EnumAndroidPathSetting androidPathSetting;
		public EnumiOSPathSetting iosPathSetting;
		public EnumiOSPathSetting editorPathSetting = EnumiOSPathSetting.PersistentDataPath;
		public EnumRefreshSetting refreshSetting;
		// -- const string ----------------------------------------
		private const string TrackingSqLitePathVer2 = "Tracking2.sqlite";
		private const string copySqLite = "copyTracking.sqlite";
		private string dataBaseFileName;
	
	public string[] TableNames = new string[]{ "LogVer2", "sqlite_sequence", "sqlite_stat1", "version_info" };

		#region PrimaryKey
		[AttributeUsage (AttributeTargets.Property)]
		public class PrimaryKey:System.Attribute
		{
				public PrimaryKey ()
				{
				}
		}
		#endregion

		#region ファイル名
		public string TrackingSqLiteFileName {
				get {
						return TrackingSqLitePathVer2;
				}
		}

		#endregion

		#region 初期化
		// Use this for initialization

		private void Awake ()
		{
	
						dataBaseFileName = TrackingSqLiteFileName;
						dataBasePath = GetDorveRioDatabasePath (dataBaseFileName);			
						newDataBasePath = GetDorveRioDatabasePath (copySqLite);
						StreamingDataBasePath = Path.Combine (Application.streamingAssetsPath, dataBaseFileName);
						if (HasDatabaseFile ()) {
		
								bool copySuccess = CopyDatabase (StreamingDataBasePath, newDataBasePath);
								if (copySuccess) {
										int newVersion = ExecuteSelectIntSingleCopy ("Select * From version_info");

										string query = string.Format ("Select * From {0}", TableNames [0]);

										int newColumnCount = CopyColumnCount (query);

										//updateのやり方	
										ExecuteVersionInfo (newVersion, newColumnCount);
										File.Delete (newDataBasePath);
								} else {
										Debug.LogError ("コピーできませんでした");	
								}				
						} else {
								Debug.Log ("temporaryにファイルが存在しないので" + TrackingSqLiteFileName + "を作成します");	
								Init ();
								Open ();
						}

				
		}

		private void ExecuteVersionInfo (int newVersion, int newColumnCount)
		{
				VersionInfoDBUpdater dB = new VersionInfoDBUpdater (this);
		
				if (dB.Count () >= 2) {
						dB.SelectCurrentRecord ();

				} else {
						//ローカルファイルにversioninforが一つも組み込まれていない場合は組み込む
				
						while (!dB.IsRecord ()) {
								dB.Insert ();
						}
						dB.Select<version_info> ();
				}
		
				version_info version = dB.GetCurrentVersionInfo ();

				if (version != null) {
						//column数確認
						int currentColumnCount = ColumnCount<LogVer2> ();
						if (newVersion != version.version) {
			
								Debug.Log (string.Format ("バージョンが異なっていたのでデータベースを上書きします new : {0} current : {1} ", newVersion, version.version));
								//上書きが必要
								CopyDatabase ();
								return;								

						} else {
								Debug.Log ("現在のバージョン : " + version.version);	
								if (newColumnCount != currentColumnCount) {

										//column数が違うので上書きが必要
										Debug.Log ("column数が異なっていたので上書きします newColumnCount : " + newColumnCount.ToString () + "currentColumnCount : " + currentColumnCount.ToString ());						
										CopyDatabase ();
										return;				
								}
						}
				}
		
		}

		private bool CompareTableHasColumn<T> (T model) where T:new()
		{
				//DBを生成するだけの処理なのでデータ自体は消しても問題がない
				DeleteAll<T> ();
				if (Count<T> (string.Empty) <= 0) {
		
						T tmodel = new T ();
						if (HasColumns (tmodel)) {
								return true;
						}
						return false;
				}
				return true;					
		}
		#endregion

		#region sqlite3操作
		[DllImport ("sqlite3")]
		private static extern int sqlite3_open (
		string filename, out IntPtr db);

		[DllImport ("sqlite3")]
		private static extern int sqlite3_close (IntPtr db);
		[DllImport ("sqlite3")]
		private static extern int sqlite3_prepare_v2 (
		IntPtr db,
		string zSql,
		int nByte,
		out IntPtr ppStmpt,
		IntPtr pzTail);
		[DllImport ("sqlite3")]
		private static extern int sqlite3_step (IntPtr stmHandle);

		[DllImport ("sqlite3")]
		private static extern int sqlite3_finalize (IntPtr stmHandle);
		[DllImport ("sqlite3")]
		private static extern IntPtr sqlite3_errmsg (IntPtr db);
		#region カラムを取る処理
		[DllImport ("sqlite3")]
		private static extern int sqlite3_column_count (IntPtr stmHandle);
		[DllImport ("sqlite3")]
		private static extern IntPtr sqlite3_column_name (IntPtr stmHandle, int iCol);
		[DllImport ("sqlite3")]
		private static extern int sqlite3_column_type (IntPtr stmHandle, int iCol);
		[DllImport ("sqlite3")]
		private static extern int sqlite3_column_int (IntPtr stmHandle, int iCol);
		[DllImport ("sqlite3")]
		private static extern IntPtr sqlite3_column_text (IntPtr stmHandle, int iCol);
		[DllImport ("sqlite3")]
		private static extern double sqlite3_column_double (IntPtr stmHandle, int iCol);
		[DllImport ("sqlite3")]
		private static extern IntPtr sqlite3_column_blob (IntPtr stmHandle, int iCol);
		[DllImport ("sqlite3")]
		private static extern int sqlite3_column_bytes (IntPtr stmHandle, int iCol);

		#endregion

		//http://www.sqlite.org/datatype3.html 3.1 

		private const int SQLITE_OK = 0;
		private const int SQLITE_ROW = 100;
		private const int SQLITE_DONE = 101;
		private const int SQLITE_INTEGER = 1;
		private const int SQLITE_FLOAT = 2;
		private const int SQLITE_TEXT = 3;
		private const int SQLITE_BLOB = 4;
		private const int SQLITE_NULL = 5;
		#endregion
		#region public
		public bool ExecuteNonQuery (string query)
		{
				if (isDebug) {
						UnityEngine.Debug.Log ("sql:" + query);	
				}

				this.Open ();
				if (!this.isOpen) {
						return false;
				}
				IntPtr ptr = this.Prepare (query);
				if (sqlite3_step (ptr) != SQLITE_DONE) {
						Debug.LogError ("Could not execute SQL statement._" + Marshal.PtrToStringAnsi (sqlite3_errmsg (this.connection)) + ":" + query);	

						this.Finalize (ptr);
						this.Close ();
						return false;
				}		
				this.Finalize (ptr);
				this.Close ();
				return true;
		}

		public List<T> Select<T> (string sql)where T:
		        new()
		{
				return ExecuteQuery<T> (sql);
		}

		public void DropTable (string table)
		{
				string query = "DROP TABLE " + table;
				this.ExecuteNonQuery (query);
		}

		public void DropTable<T> ()where T:new()
		{
				string query = "DROP TABLE " + typeof(T);
				this.ExecuteNonQuery (query);
		}

		public void Insert<T> (T model)
		{			

				FieldInfo[] fields = model.GetType ().GetFields (BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);

				StringBuilder builder = new StringBuilder ();
				StringBuilder valueSb = new StringBuilder ();
				for (int i = 0; i < fields.Length; i++) {
						PrimaryKey pk = Attribute.GetCustomAttribute (model.GetType ().GetProperty (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1)), typeof(PrimaryKey)) as PrimaryKey;
						if (pk != null) {
								continue;
						}
			
						builder.Append (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1));
						builder.Append (",");

						switch (Type.GetTypeCode (fields [i].FieldType)) {
						case TypeCode.String:
								valueSb.Append ("'");
								string stringValue = (string)fields [i].GetValue (model);
								if (stringValue != null) {
										valueSb.Append (stringValue.Replace ("'", "''"));
								} else {
										valueSb.Append (stringValue);
								}
								valueSb.Append ("',");
								break;
						case TypeCode.Boolean:
								if ((bool)fields [i].GetValue (model)) {
										valueSb.Append ("1");
								} else {
										valueSb.Append ("0");
								}
								valueSb.Append (",");
								break;
						default:
								valueSb.Append (fields [i].GetValue (model));
								valueSb.Append (",");
								break;
						}			
				}
				builder = builder.Remove (builder.Length - 1, 1);
				valueSb = valueSb.Remove (valueSb.Length - 1, 1);
				string query = "INSERT INTO " + model.GetType ().Name + "(" + builder.ToString () + ") values (" + valueSb.ToString () + ");";

				this.ExecuteNonQuery (query);
		}

		public void UpdateRecord<T> (T model)
		{
				FieldInfo[] fields = model.GetType ().GetFields (BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);

				string wherestr = string.Empty;
				StringBuilder builder = new StringBuilder ();
				for (int i = 0; i < fields.Length; i++) {
						TypeCode t = Type.GetTypeCode (fields [i].FieldType);

						Attribute primaryAttribute = Attribute.GetCustomAttribute (model.GetType ().GetProperty (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1)), typeof(PrimaryKey));	

						switch (t) {
						case TypeCode.String:
								string val = Convert.ToString (fields [i].GetValue (model)).Replace ("'", "''");
								builder.Append (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = '" + (val) + "',");
								if (primaryAttribute != null) {
					
										wherestr = " where " + fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = '" + val + "'";
								}
								break;
						case TypeCode.Boolean:
								if ((bool)fields [i].GetValue (model)) {
										builder.Append (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = 1,");
								} else {
										builder.Append (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = 0,");					
								}
								break;
						default:
								builder.Append (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = " + fields [i].GetValue (model) + ",");
								if (primaryAttribute != null) {
										wherestr = " where " + fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = " + fields [i].GetValue (model);		
								}						
								break;
						}			
				}

				builder = builder.Remove (builder.Length - 1, 1);
				string query = "update " + model.GetType ().Name + " set " + builder.ToString () + wherestr + ";";	
				this.ExecuteNonQuery (query);
		}

		public void Delete<T> (T model)
		{
				FieldInfo[] fields = model.GetType ().GetFields (BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);		
				
				string wherestr = string.Empty;
				
				for (int i = 0; i < fields.Length; i++) {
						PrimaryKey pk = Attribute.GetCustomAttribute (model.GetType ().GetProperty (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1)), typeof(PrimaryKey)) as PrimaryKey;
				
						if (pk != null) {
								wherestr = " where " + fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = " + fields [i].GetValue (model);			
						}
				}

				
				string query = "DELETE FROM " + model.GetType ().Name + wherestr;
				this.ExecuteNonQuery (query);
		}

		//指定したtableNameが存在しているか
		//全てのテーブルが存在するかのフラグが取れる
		public bool ExistTables ()
		{
			
				bool exist = true;

				for (int i = 0; i < TableNames.Length; i++) {
						if (!ExistTable (TableNames [i])) {
								exist = false;
								break;
						}
				}
				return exist;
		}

		public bool ExistTable (string tableName)
		{
				string query = "Select count(*) AS mycount From sqlite_master WHERE type='table' AND name='" + tableName + "'";
				List<MyCount> values = this.Select<MyCount> (query);
				return values [0].mycount == 1;
		}

		//	指定したTこのテーブルが存在しているか？
		public bool ExistTable<T> ()where T:
		new()
		{
				string query = "Select count(*) AS mycount From sqlite_master WHERE type='table' AND name='" + typeof(T).Name + "'";
				List<MyCount> values = this.Select<MyCount> (query);
				return values [0].mycount == 1;
		}

		public int ExecuteSelectIntSingleCopy (string query)
		{
		
				OpenCopy ();
				IntPtr ptr = Prepare (query);
				int ret = -1;
				while (sqlite3_step(ptr) == SQLITE_ROW) {

						ret = sqlite3_column_int (ptr, 0);
				}
		
				Finalize (ptr);
				Close ();
				return ret;
		}

		/// <summary>
		/// queryを元にデータベースを検索して単一の値を返す
		/// queryはcount(*)などの、‘*の位置にtableのfield名’が入る、集約関数が入る前提
		/// </summary>
		public int ExecuteSelectIntSingle (string query)
		{
				if (isDebug) {
						UnityEngine.Debug.Log ("sql:" + query);	
				}

				this.Open ();
				if (!this.isOpen) {
						return -1;
				}
				
				IntPtr ptr = this.Prepare (query);
				int ret = -1;
				while (sqlite3_step(ptr) == SQLITE_ROW) {

						ret = sqlite3_column_int (ptr, 0);
				}
		
				this.Finalize (ptr);
				this.Close ();
				return ret;
		}

		public List<int> ExecuteSelectInt (string query)
		{			
				if (isDebug) {
						Debug.LogError ("sql:" + query);	
				}

				this.Open ();
				if (!this.isOpen) {
						return null;
				}
				IntPtr ptr = this.Prepare (query);			
				List<int> list = new List<int> ();

				while (sqlite3_step(ptr) == SQLITE_ROW) {
			
						list.Add (sqlite3_column_int (ptr, 0));
				}
				this.Finalize (ptr);	
				this.Close ();
				return list;
		}

		public List<string> ExecuteSelectString (string query)
		{			
				if (isDebug) {
						Debug.LogError ("sql:" + query);	
				}

				this.Open ();
				if (!this.isOpen) {
						return null;
				}
				IntPtr ptr = this.Prepare (query);			
				List<string> list = new List<string> ();

				while (sqlite3_step(ptr) == SQLITE_ROW) {
			
						list.Add (Marshal.PtrToStringAnsi (sqlite3_column_text (ptr, 0)));
				}
				this.Finalize (ptr);	
				this.Close ();
				return list;
		}
		#endregion

		#region カラム数とか取るだけ
		public bool HasColumns<T> (T model)where T:new()
		{
				FieldInfo[] fields = model.GetType ().GetFields (BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				
				if (fields.Length != ColumnCount<T> ()) {
						Debug.LogError ("sqliteのfield数とcsのfield数が合致しません");
						return false;
				}
				

				
				bool hasFlag = true;
				for (int i = 0; i < fields.Length; i++) {
						
						string columnName = fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1);
						
						if (!HasColumn<T> (columnName)) {
								hasFlag = false;
						}
						
				}
				return hasFlag;
		}
	
		private int ColumnCount<T> ()where T:
				new()
		{
				string query = "PRAGMA table_info(" + typeof(T).Name + ")";
				
				int count = 0;
				foreach (var column in this.Select<Info>(query)) {
						count++;
				}

				return count;
		}

		private int CopyColumnCount (string query)
		{
				OpenCopy ();
				IntPtr ptr = Prepare (query);
				int count = sqlite3_column_count (ptr);
				Finalize (ptr);
				Close ();

				return count;
		}
		
		public bool HasColumn<T> (string columnName)where T:
				new()
		{
				string query = "PRAGMA table_info(" + typeof(T).Name + ")";
				foreach (var column in this.Select<Info>(query)) {
						
						Debug.Log (column.name);
						if (column.name == columnName) {
								return true;
						}
				}
				
				return false;
		}

		public int Count<T> (string whereStr = "")
		{
				string query = "Select count(*) AS mycount From " + typeof(T).Name + " " + whereStr;
				List<MyCount> values = this.Select<MyCount> (query);
				if (values.Count == 0) {
						return 0;
				}
				return values [0].mycount;
		}
		#endregion

		#region InsertDelete等
		private class MyCount
		{
				public int mycount {
						get;
						set;
				}
		}

		public void InsertAll<T> (List<T> list)
		{
				if (list.Count == 0) {
						return;
				}
				FieldInfo[] fields;
				T model = list [0];

				fields = model.GetType ().GetFields (BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);

				StringBuilder fieldSb = new StringBuilder ();
				foreach (FieldInfo field in fields) {
						fieldSb.Append (field.Name.Substring (1, field.Name.IndexOf (">") - 1));
						fieldSb.Append (",");
				}
				fieldSb = fieldSb.Remove (fieldSb.Length - 1, 1);
				this.ExecuteWithoutClose ("BEGIN;");
				{
						StringBuilder valueSb = new StringBuilder ();
						foreach (T row in list) {
								StringBuilder rowSb = new StringBuilder ();
								foreach (FieldInfo field in fields) {
										switch (Type.GetTypeCode (field.FieldType)) {
										case TypeCode.String:
												rowSb.Append ("'");
												string stringValue = (string)field.GetValue (row);
												if (stringValue != null) {
														rowSb.Append (stringValue.Replace ("'", "''"));
												} else {
														rowSb.Append (stringValue);
												}
												rowSb.Append ("',");
												break;
										case TypeCode.Boolean:
												if ((bool)field.GetValue (row)) {
														rowSb.Append ("1");
												} else {
														rowSb.Append ("0");
												}
												rowSb.Append (",");
												break;
										default:
												rowSb.Append (field.GetValue (row));
												rowSb.Append (",");
												break;
										}	
								}
				
								rowSb = rowSb.Remove (rowSb.Length - 1, 1);		
				
				
								valueSb.Append ("(");
								valueSb.Append (rowSb.ToString ());
								valueSb.Append ("),");						
				
								valueSb = valueSb.Remove (valueSb.Length - 1, 1);
								this.ExecuteWithoutClose ("INSERT INTO " + list [0].GetType ().Name + "(" + fieldSb.ToString () + ") values " + valueSb.ToString () + ";");
								valueSb = new StringBuilder ();
						}
						this.ExecuteNonQuery ("COMMIT;");
				}
		}

		public void DeleteAll<T> ()
		{
				string query = "DELETE FROM " + typeof(T).Name;
				this.ExecuteNonQuery (query);				
		}

		public int SumField<T> (string fieldName, string whereStr = "")where T:
				class
		{
				string query = "Select sum(" + fieldName + ") AS mycount From " + typeof(T).Name + " " + whereStr;
				List<MyCount> values = this.Select<MyCount> (query);
				if (values.Count == 0) {
						return 0;
				}
				return values [0].mycount;
		}

		public void Put (object model)
		{
				if (HasRecord (model)) {
						this.UpdateRecord (model);
						//UpdateRecordに多分事足りるけどね
				} else {
						this.Insert (model);
				}
		}

		public void ShowColumn<T> ()where T:new ()
		{
				string query = "PRAGMA table_info(" + typeof(T).Name + ")";
				foreach (var column in this.Select<Info>(query)) {
						Debug.Log ("info.name" + column.name + "type:" + column.type + ",notnull" + column.notnull + ",dflt_value" + column.dflt_value + ",pk" + column.pk);
				}
		}
		

		private bool HasRecord (object model)
		{
				this.Open ();
				FieldInfo[] fields = model.GetType ().GetFields (BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				
				
				string query = "Select * From " + model.GetType ().Name;
				for (int i = 0; i < fields.Length; i++) {
						PrimaryKey pk = Attribute.GetCustomAttribute (model.GetType ().GetProperty (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1)), typeof(PrimaryKey)) as PrimaryKey;
						
						if (pk != null) {
								TypeCode t = Type.GetTypeCode (fields [i].FieldType);
								switch (t) {
								case TypeCode.String:
										query += " where " + fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = '" + Convert.ToString (fields [i].GetValue (model)).Replace ("'", "''") + "';";								
										break;
								default:
										query += " where " + fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1) + " = " + fields [i].GetValue (model) + ";";
										break;
								}
						}
				}
				IntPtr ptr = this.Prepare (query);
				bool hasRecord = sqlite3_step (ptr) == SQLITE_ROW;
				this.Finalize (ptr);
				this.Close ();
				return hasRecord;
				
		}

		public bool ExecuteWithoutClose (string query)
		{
				if (isDebug) {
						Debug.LogError ("sql:" + query);	
				}

				this.Open ();
				if (!this.isOpen) {
						return false;
				}
				IntPtr ptr = this.Prepare (query);
				if (sqlite3_step (ptr) != SQLITE_DONE) {
						Debug.Log ("queryerror:" + query);		
						Debug.LogError ("Could not execute SQL statement._" + Marshal.PtrToStringAnsi (sqlite3_errmsg (this.connection)));	

						this.Finalize (ptr);
						this.Close ();
						return false;
				}		
				this.Finalize (ptr);
				return true;
		}
		#endregion

		#region private method
		private List<T> ExecuteQuery<T> (string query)where T:
				new()
		{
				this.Open ();
				if (!this.isOpen) {
						return null;
				}

				IntPtr select = this.Prepare (query);
				int cols = sqlite3_column_count (select);
				List<T> list = new List<T> ();
				FieldInfo[] fields = typeof(T).GetFields (BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				Dictionary<string, FieldInfo> keyOfFieldInfo = new Dictionary<string, FieldInfo> ();
				for (int i = 0; i < fields.Length; i++) {
						keyOfFieldInfo.Add (fields [i].Name.Substring (1, fields [i].Name.IndexOf (">") - 1), fields [i]);	
				}
		
				string[] names = new string[cols];
				for (int i = 0; i < cols; i++) {
						names [i] = Marshal.PtrToStringAnsi (sqlite3_column_name (select, i));
				}

				while (sqlite3_step (select) == SQLITE_ROW) {
						T row = new T ();
						for (int i = 0; i < cols; i++) {
								if (!keyOfFieldInfo.ContainsKey (names [i])) {
										continue;
								}

								FieldInfo selectInfo = keyOfFieldInfo [names [i]];

								switch (Type.GetTypeCode (selectInfo.FieldType)) {
								case TypeCode.Int16:
								case TypeCode.Int32:
										keyOfFieldInfo [names [i]].SetValue (row, sqlite3_column_int (select, i));
										break;
								case TypeCode.Single://float
										keyOfFieldInfo [names [i]].SetValue (row, (float)sqlite3_column_double (select, i));
										break;
								case TypeCode.Double://double
										keyOfFieldInfo [names [i]].SetValue (row, sqlite3_column_double (select, i));
										break;	
								case TypeCode.String:
										keyOfFieldInfo [names [i]].SetValue (row, Marshal.PtrToStringAnsi (sqlite3_column_text (select, i)));
										break;						
								case TypeCode.Int64:
										string text = Marshal.PtrToStringAnsi (sqlite3_column_text (select, i));
										keyOfFieldInfo [names [i]].SetValue (row, text != null ? long.Parse (text) : 0);
										break;					
								case TypeCode.Boolean:
										if (sqlite3_column_int (select, i) == 1) {
												keyOfFieldInfo [names [i]].SetValue (row, true);				
										} else {
												keyOfFieldInfo [names [i]].SetValue (row, false);				
										}
										break;	
								default:
										Debug.LogError ("this type code not supported:" + Type.GetTypeCode (selectInfo.FieldType));									
										break;
								}
						}
						list.Add (row);
				}
				this.Finalize (select);
	
				this.Close ();
		
				return list;
		}
	
		#region SQL操作
		private IntPtr Prepare (string query)
		{
				IntPtr ptr;
				if (sqlite3_prepare_v2 (connection, query, -1, out ptr, IntPtr.Zero) != 0) {
						IntPtr errmsg = sqlite3_errmsg (this.connection);
						Debug.LogError (Marshal.PtrToStringAnsi (errmsg) + ":" + query);
				}
				return ptr;
		}

		private void Finalize (IntPtr stmHandle)
		{
				if (sqlite3_finalize (stmHandle) != 0) {
						Debug.LogError ("Could not finalize SQL statement.");
				}
		}
		#endregion

		#endregion

		#region ファイルパス取得
		public string GetDataBasePath (string path)
		{
				switch (androidPathSetting) {
				case EnumAndroidPathSetting.PersistentExternalIfpossible:
						if (CanUseSdcard ()) {
								return Path.Combine (GetPersistentExternal (), path);
						} else {
								return Path.Combine (GetPersistentInternal (), path);
						}
				case EnumAndroidPathSetting.PersistentInternal:
						return Path.Combine (GetPersistentInternal (), path);
				case EnumAndroidPathSetting.TemporaryCacheExternalIfpossible:
						if (CanUseSdcard ()) {
								return Path.Combine (GetCacheExternal (), path);
						} else {
								return Path.Combine (GetCacheInternal (), path);
						}
								case EnumAndroidPathSetting.TemporaryCacheInternal:
										return Path.Combine (GetCacheInternal (), path);
				default:
						Debug.LogError ("pathError");
						return null;
				}
		}
		public string GetDataBasePath ()
		{
				return GetDataBasePath (this.dataBaseFileName);
		}
		public string GetDorveRioDatabasePath (string fileName, string dir = null, bool isExternal = false)
		{
				if (isExternal) {
						string to = Path.Combine (AndroidPluginConnector.GetExternalDirectory (), dir);
						return Path.Combine (to, fileName);
				} else {
						switch (editorPathSetting) {
						case EnumiOSPathSetting.StreamingAssets:
								return Path.Combine (Application.streamingAssetsPath, fileName);			
						case EnumiOSPathSetting.PersistentDataPath:
								return Path.Combine (Application.persistentDataPath, fileName);			
						case EnumiOSPathSetting.TemporaryCachePath:
								return Path.Combine (Application.temporaryCachePath, fileName);
						default:
								Debug.LogError ("pathError");
								return null;
						}
				}
		}
		#endregion

		private void Init ()
		{
				if (!HasDatabaseFile ()) {
						
						CopyDatabase ();
						return;		
				}
	
				switch (refreshSetting) {
				case EnumRefreshSetting.Always://常に更新
						CopyDatabase ();
						break;
				case EnumRefreshSetting.OnlyNotExist:
						break;
				case EnumRefreshSetting.OnlyTimeStampIsDifferent:
						string timeStamp = string.Empty;
						TextAsset t = Resources.Load ("EnglishRPGStaticTimpStamp", typeof(TextAsset)) as TextAsset;
						timeStamp = t.text;
						
						string key = "EasySQLiteManager_" + this.dataBaseFileName + "TimeStamp";
						string value = PlayerPrefs.GetString (key, string.Empty);
						if (string.IsNullOrEmpty (value) || value != timeStamp) {
								CopyDatabase ();
								if (!string.IsNullOrEmpty (timeStamp)) {
										PlayerPrefs.SetString (key, timeStamp);
								}
						}
						break;
				default:
						Debug.LogError ("error refreshSetting");
						break;
				}
		}

		private void OpenCopy ()
		{
				if (sqlite3_open (newDataBasePath, out this.connection) != 0) {
						Debug.LogError ("Could not open database file:" + newDataBasePath);
						return;
				}		
				this.isOpen = true;
		}

		private void Open ()
		{
		
				if (isOpen) {
						return;
				}

				#if UNITY_ANDROID && !UNITY_EDITOR
			if (!HasDatabaseFile ()) {
				Init ();
			}
				#endif

	
				if (sqlite3_open (dataBasePath, out this.connection) != 0) {
						Debug.LogError ("Could not open database file:" + dataBasePath);
						return;
				}		
				this.isOpen = true;
		}

		private IntPtr connection;

		private bool isOpen;

		private void Close ()
		{
				if (this.isOpen) {
						sqlite3_close (this.connection);
				}
				this.isOpen = false;
		}

		string dataBasePath, newDataBasePath, StreamingDataBasePath;
		private bool CopyDatabase (string srcPath, string destPath)
		{
				WWW loadDB = new WWW (srcPath);
				while (!loadDB.isDone) {
				}
				if (string.IsNullOrEmpty (loadDB.error)) {
						File.WriteAllBytes (destPath, loadDB.bytes);
						return true;
				} else {
						return false;
				}
		}

		private bool CopyDatabase ()
		{
				//Application.streamingAssetsPath :読み取り専用のため
				if (StreamingDataBasePath == dataBasePath) {
						return true;
				}
				WWW loadDB = new WWW (StreamingDataBasePath);
				while (!loadDB.isDone) {
				}
				if (string.IsNullOrEmpty (loadDB.error)) {
						File.WriteAllBytes (dataBasePath, loadDB.bytes);
						return true;
				} else {
						return false;
				}
		}

		public bool HasDatabaseFile ()
		{
				return File.Exists (dataBasePath);
		}

		public static bool CanUseSdcard ()
		{
				return Application.persistentDataPath == GetPersistentExternal ();
		}

		public static string GetPersistentExternal ()
		{
				using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
						
						using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity")) {
								
								using (AndroidJavaObject filePath = currentActivity.Call<AndroidJavaObject>("getExternalFilesDir", new object [] { null }))
										
								{
										return filePath.Call<string> ("getCanonicalPath");
								}
						}
				}		
		}

		public static string GetPersistentInternal ()
		{
				using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
						
						using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity")) {
								
								using (AndroidJavaObject filePath = currentActivity.Call<AndroidJavaObject>("getFilesDir"))
										
								{
										return filePath.Call<string> ("getCanonicalPath");
								}
						}
				}		
		}

		public static string GetCacheInternal ()
		{
				using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
						
						using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity")) {
								
								using (AndroidJavaObject filePath = currentActivity.Call<AndroidJavaObject>("getCacheDir"))
										
								{
										return filePath.Call<string> ("getCanonicalPath");
								}
						}
				}		
		}

		public static string GetCacheExternal ()
		{
				using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
						
						using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity")) {
								
								using (AndroidJavaObject filePath = currentActivity.Call<AndroidJavaObject>("getExternalCacheDir"))
										
								{
										return filePath.Call<string> ("getCanonicalPath");
								}
						}
				}		
		}

		private bool isConnectionOpen { get; set; }
		//データベースパターン
		public enum EnumiOSPathSetting
		{
				StreamingAssets,
				PersistentDataPath,
				TemporaryCachePath,
		}
		public enum EnumAndroidPathSetting
		{
				PersistentExternalIfpossible,
				PersistentInternal,
				TemporaryCacheExternalIfpossible,
				TemporaryCacheInternal,
		}
		public enum EnumRefreshSetting
		{
				OnlyNotExist,
				Always,//常に更新
				OnlyTimeStampIsDifferent,
		}



		private class Info
		{
				public string name { get; set; }

				public string type { get; set; }

				public string cid { get; set; }

				public string notnull { get; set; }

				public string dflt_value { get; set; }

				public string pk { get; set; }
		}
}
