using UnityEngine;

namespace VELDAZA
{
	/// <summary>
	/// PlayerPrefsにJsonで保存するシングルトン。キーは型名。
	/// Instance reads the saved value on first use (a new T when nothing is saved); Save writes it.
	/// </summary>
	public abstract class SavebleSingletonBase<T> where T : SavebleSingletonBase<T>, new()
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = Load();
				}
				return instance;
			}
		}

		public void Save()
		{
			PlayerPrefs.SetString(typeof(T).Name, JsonUtility.ToJson(this));
			PlayerPrefs.Save();
		}

		private static T Load()
		{
			string json = PlayerPrefs.GetString(typeof(T).Name, string.Empty);
			if (string.IsNullOrEmpty(json))
			{
				return new T();
			}
			return JsonUtility.FromJson<T>(json);
		}
	}
}
