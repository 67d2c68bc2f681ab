/*
 * Instance stays null until some object calls Init, which stores the first loaded T and keeps the
 * caller's GameObject across scene loads.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// インスタンス.
	/// </summary>
	private static T m_instance;
	
	/// <summary>
	/// アクセス用プロパティ.
	/// </summary>
	public static T Instance
	{
		get
		{
			return m_instance;
		}
	}

    public void Init()
    {
        m_instance = (T)FindObjectOfType(typeof(T));
        DontDestroyOnLoad(gameObject);
    }

	/// <summary>
	/// 破棄時処理.
	/// </summary>
	void OnDestroy()
	{
		// Any destroyed instance clears the shared reference, even one that Init did not store.
		m_instance = null;
	}
}
