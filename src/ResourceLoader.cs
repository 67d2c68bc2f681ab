/*
 * Wraps Resources.LoadAsync in a coroutine run on this singleton: LoadAsync hands back its
 * operation at once, and the coroutine forwards progress each frame, then passes the asset on.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads from Resources asynchronously; the operation reports progress and the asset.
/// </summary>
public class ResourceLoader : SingletonMonoBehaviour<ResourceLoader>
{
    public LoadAsyncOperation<T> LoadAsync<T>(string path) where T : Object
    {
        var ope = new LoadAsyncOperation<T>();
        StartCoroutine(LoadCoroutine(path, ope));
        return ope;
    }

    IEnumerator LoadCoroutine<T>(string path, LoadAsyncOperation<T> ope) where T : Object
    {
        var request = Resources.LoadAsync<T>(path);
        // A request that is already done at the first check sends no progress, only Done.
        while (!request.isDone)
        {
            ope.UpdateProgress(request.progress);
            yield return null;
        }
        // as T gives null when nothing of type T is found at the path.
        ope.Done(request.asset as T);
    }
}
