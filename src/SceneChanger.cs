using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene change inside a transition: Terminate of the current scene, load, then the new scene's
/// Init(args) and Prepare (run by SceneBase.Start).
/// </summary>
public class SceneChanger : SingletonMonoBehaviour<SceneChanger>
{
    public void Change(string sceneName, object args, string transitionName, object transitionArgs = null)
    {
        TransitionViewer.Instance.Show(transitionName, transitionArgs, () => ChangeAsync(sceneName, args));
    }

    IEnumerator ChangeAsync(string sceneName, object args)
    {
        var current = FindObjectOfType<SceneBase>();
        if (current != null)
        {
            current.Terminate();
        }

        SceneBase.SetNextArgs(args);
        yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
    }

    /// <summary>
    /// 追加シーン（背景など）の読み込み
    /// </summary>
    public AsyncOperation Append(string sceneName)
    {
        return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
    }

    public AsyncOperation UnloadSceneAsync(string sceneName)
    {
        return SceneManager.UnloadSceneAsync(sceneName);
    }
}
