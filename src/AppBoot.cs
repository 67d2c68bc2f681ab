/*
 * Performs one-time app startup. Init applies global settings: logging off, 60 fps, low background
 * loading priority, no multitouch, no screen sleep. It creates the persistent singleton objects
 * and resets two PlayerPrefs entries. Restart clears the boot flag and reloads the Splash scene so
 * that Init can run again. Because m_singletonGOList is already set by then, the singleton objects
 * are not created a second time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Diagnostics;

public class AppBoot
{
    static bool m_isBoot;
    static List<GameObject> m_singletonGOList;

    public static void Init()
    {
        // Guards against repeat calls within one boot; only Restart clears the flag.
        if (m_isBoot)
        {
            return;
        }


        UnityEngine.Debug.unityLogger.logEnabled = false;
        /* ゲームの基本設定 */
        Application.targetFrameRate = 60;						// 60fps設定
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        Input.multiTouchEnabled = false;						// マルチタッチ利用の有無他

        MakeSingletonScripts();
        // The flag is set only after the singletons exist.
        m_isBoot = true;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// The preview entry is emptied and the channel selection removed on every boot, so neither
		// carries over between launches.
		PlayerPrefs.SetString( "PREVIEWUPDATE" , string.Empty );
		PlayerPrefs.DeleteKey( "Select_Sync_Channel" );

    }

    static void MakeSingletonScripts()
    {
        // The list doubles as a created-once marker, which is why a Restart does not duplicate
        // these objects.
        if (m_singletonGOList == null)
        {
            m_singletonGOList = new List<GameObject>();
            m_singletonGOList.Add(MakeSingletonGO<TransitionViewer>());
            m_singletonGOList.Add(MakeSingletonGO<SceneChanger>());
            m_singletonGOList.Add(MakeSingletonGO<TimeKeeper>());
            m_singletonGOList.Add(MakeSingletonGO<LoadingView>());
            m_singletonGOList.Add(MakeSingletonGO<HttpConnector>());
            m_singletonGOList.Add(MakeSingletonGO<ResourceLoader>());
        
            m_singletonGOList.Add(MakeSingletonGO<GlobalCardboard>());
            m_singletonGOList.Add(MakeSingletonGO<JSONManager>());
            m_singletonGOList.Add(MakeSingletonGO<VELDAZA.Dialog.DialogController>());
            AddDebugModeSingleton();
		}
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_MODE is defined.
    /// </summary>
    [Conditional("DEBUG_MODE")]
    static void AddDebugModeSingleton()
    {
        m_singletonGOList.Add(MakeSingletonGO<DebugSystem>());
    }

    static GameObject MakeSingletonGO<T>() where T : SingletonMonoBehaviour<T>
    {
        // Needs a prefab at Resources/Prefabs/<type name> that carries a T component. Init is
        // called on that component right after it is instantiated.
        var go = MakeDontDestroyGO(typeof(T).Name);
        var mono = go.GetComponent<T>();
        mono.Init();
        return go;
    }

    static GameObject MakeDontDestroyGO(string name)
    {
        var prefabRoot = "Prefabs/";
        var path = prefabRoot + name;
        var original = Resources.Load<GameObject>(path);
        var go = Object.Instantiate(original);
        go.name = name;
        // Marked to survive scene loads, including the Splash reload done by Restart.
        Object.DontDestroyOnLoad(go);
        return go;
    }

    public static void Restart()
    {
        m_isBoot = false;
        SceneManager.LoadScene("Splash");
    }
}
