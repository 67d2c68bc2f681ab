/*
 * Builds category thumbnail sprites from image files in the local temporary cache and keeps them
 * in m_CategorySprites, each named by its file name. LoadCategoryThumbnailAsync runs as a
 * coroutine with an observer. It returns early for an empty URL or an already cached name;
 * otherwise it subscribes to ExecuterLocalTextureLoad, whose loader callback hands the texture to
 * CompleteContentsCallback. The observer always receives true and completion, without waiting for
 * any load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UniRx;

public class CategoryImageLoader : MonoBehaviour {

    /// <summary>
    /// Sprite cache in which each sprite's name is its image file name, which is how the check
    /// before a load finds it.
    /// </summary>
    public List<Sprite> m_CategorySprites;

    public bool IsRetry { get; set; }

    public void SetUp()
    {
    }

    /// <summary>
    /// カテゴリ用Thumbnail取得
    /// </summary>
    /// <returns>画像イメージをSpriteに変えて、List<Sprite>に詰める</returns>
    public IEnumerator LoadCategoryThumbnailAsync(IObserver<bool> observer, string thumbnailUrl)
    {
        var filename = PathUtility.GetImageFileName(thumbnailUrl);

        //thumbnailUrlが空の時
        if (string.IsNullOrEmpty(thumbnailUrl))
        {
            observer.OnNext(true);
            observer.OnCompleted();
            yield break;
        }
        // A sprite already named after this file means the thumbnail was built before, so nothing
        // is loaded again.
        if (m_CategorySprites.Any(sp => sp.name == filename))
        {
            observer.OnNext(true);
            observer.OnCompleted();
            yield break;
        }
        var paths = new LocalFilePaths();

        var networkCheck = SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable;
        IObservable<bool> LoadKickObserver=null;

        // Only a file in the temporary cache starts a load; a file found only under DataPath, or
        // in neither place, loads nothing. The observer is told either way.
        if (File.Exists(paths.TemporaryCachePath + filename))
        {
            LoadKickObserver = Observable.FromCoroutine<bool>(o => ExecuterLocalTextureLoad(o, filename, paths.TemporaryCacheWWWPath, string.Empty, CompleteContentsCallback));
        }
        else if (File.Exists(paths.DataPath + filename))
        {
        }

        if(LoadKickObserver != null)
        {
            LoadKickObserver.Subscribe();
        }
        observer.OnNext(true);
        observer.OnCompleted();
    }

    /// <summary>
    /// ローカルからのテクスチャ取得
    /// </summary>
    /// <returns>ローカルから取得した画像をSpriteに変えて、List<Sprite>に詰める</returns>
    IEnumerator ExecuterLocalTextureLoad(IObserver<bool> observer ,string filename, string wwwPath, string uuid, System.Action<Texture2D, string> CompleteCallback)
    {
        LocalTextureLoader loader = new LocalTextureLoader();
        // The callback clears CompleteCallback after its first use, so one loader delivers a
        // texture at most once; a status other than NONE or a null texture is ignored.
        loader.TexCallback = (status, tex) =>
            {
                if (status == Constants.HttpStatus.NONE && tex != null)
                {
                    if (CompleteCallback != null)
                    {
                        CompleteCallback(tex, filename);
                        CompleteCallback = null;
                    }
                }
            };
        yield return null;
    }

    /// <summary>
    /// ローカルからのテクスチャ取得が完了したら呼ばれる
    /// </summary>
    /// <param name="texture">ローカルから取得したテクスター</param>
    /// <param name="filename">ファイル名</param>
    public void CompleteContentsCallback(Texture2D texture, string filename)
    {
        // Wraps the whole texture with its pivot at the centre; for example, a 128×64 texture
        // gives Rect(0, 0, 128, 64) and pivot (0.5, 0.5).
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        if (!m_CategorySprites.Contains(sprite))
        {
            // Naming the sprite after the file is what lets LoadCategoryThumbnailAsync skip this
            // file on a later call.
            sprite.name = filename;
            m_CategorySprites.Add(sprite);
        }
    }
}
