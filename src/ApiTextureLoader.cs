/*
 * Two texture loaders built on ApiRequest that skip its JSON path and report a Texture2D through
 * TexCallback instead. LocalTextureLoader joins a directory and a file name and asks
 * HttpConnector.RequestLocal for a texture. ApiTextureLoader requests a remote URL and, on
 * success, also writes the downloaded bytes into the temporary cache under a file name taken from
 * the URL. Both hand the connector the inherited Retry method, so retries reach m_RetryCallback.
 */
using VELDAZA.HTTP;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// ローカルにあるリソースからTextureを読み込むクラス。
/// </summary>
public class LocalTextureLoader : ApiRequest<ApiTextureResponse>
{
    #pragma warning disable 0169
    Action<Constants.HttpStatus, Texture2D> m_TexCallback;
    #pragma warning restore 0169
    public override Constants.HttpMethod Method
    {
        get { return Constants.HttpMethod.GET; }
    }

    public Action<Constants.HttpStatus, Texture2D> TexCallback
    {
        set { m_TexCallback = value; }
    }

    /// <summary>
    /// ローカルにあるリソースからTextureを取得
    /// </summary>
    public void RequestLocalTexture(string wwwPath, string fileName)
    {
        URL = PathUtility.Combine(wwwPath, fileName);

        SingletonMonoBehaviour<HttpConnector>.Instance.RequestLocal(URL, Method, Constants.HttpResponseType.Texture, null, null, null, LocalTexCallback, Retry);
    }
    
    void LocalTexCallback(HttpResponse response)
    {
		if (m_TexCallback != null) {
			// The texture is forwarded on failure too, after the status is logged, so the receiver
			// has to check the status before using it.
			if (response.Status == Constants.HttpStatus.SUCCEEDED) {
				m_TexCallback(response.Status, response.Texture);
			} else {
				Debug.LogError(response.Status.ToString());
				m_TexCallback(response.Status, response.Texture);
			}
		} else {
			Debug.LogError("nocallback");
		}
    }
}

/// <summary>
/// URL先からTextureを取得し、一時キャッシュへ保存するクラス。
/// </summary>
public class ApiTextureLoader : ApiRequest<ApiTextureResponse>
{
    #pragma warning disable 0169
    Action<Constants.HttpStatus, Texture2D> m_TexCallback;
    #pragma warning restore 0169
    public override Constants.HttpMethod Method
    {
        get { return Constants.HttpMethod.GET; }
    }

    public Action<Constants.HttpStatus, Texture2D> TexCallback
    {
        set { m_TexCallback = value; }
    }

    /// <summary>
    /// 引数url先のテクスチャをリクエスト。
    /// </summary>
    /// <param name="url">リクエスト先</param>
    public void RequestTexture(string url)
    {
        URL = url;

        SingletonMonoBehaviour<HttpConnector>.Instance.Request(URL, Method, Constants.HttpResponseType.Texture, null, null, null, httpTexCallback, Retry);
    }
   
	void httpTexCallback(HttpResponse response)
	{
		// Without a TexCallback nothing happens here, not even the cache write.
		if(m_TexCallback != null)
		{
            if(response.Status == Constants.HttpStatus.SUCCEEDED)
            {
                LocalFilePaths localPath = new LocalFilePaths();

                if(response.ResponseType == Constants.HttpResponseType.Texture)
                {
                    // The cache file name depends only on the URL, and File.WriteAllBytes replaces
                    // an existing file of that name, so repeating a request overwrites the earlier
                    // copy.
                    string fileName = PathUtility.GetImageFileName(URL);
                    File.WriteAllBytes(PathUtility.Combine(localPath.TemporaryCachePath, fileName), response.Bytes);
                }
                else if(response.ResponseType == Constants.HttpResponseType.TextureNonReadable)
                {
                    //nonreadable版
                    string fileName = PathUtility.GetImageFileName(URL);
                    File.WriteAllBytes(PathUtility.Combine(localPath.TemporaryCachePath, fileName), response.Bytes);
                }
                else
                {
                    // A success with any other response type writes nothing and is only logged;
                    // the callback below still receives the success status.
                    Debug.LogErrorFormat("ApiTextureLoader Error status : {0} www.error : {1} ", response.Status.ToString(), response.Error);
                }
            }
			m_TexCallback(response.Status, response.Texture);
		}   
       
	}
}
