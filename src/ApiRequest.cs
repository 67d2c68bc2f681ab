/*
 * Base for JSON API calls. Request hands the URL to the shared HttpConnector as a text request,
 * and httpCallback turns the reply into a T, which it passes with the status to the callback set
 * through Callback. Retry forwards the connector's retry signal to m_RetryCallback.
 */
using System;
using VELDAZA.HTTP;
using UnityEngine;

/// <summary>
/// Apiリクエスト。
/// </summary>
public abstract class ApiRequest<T>
    where T : ApiResponse
{
    #pragma warning disable 0169
    System.Action<Constants.HttpStatus, T> m_callback;
    #pragma warning restore 0169
    public System.Action m_RetryCallback;

	public abstract Constants.HttpMethod Method { get; }

        #pragma warning disable 0169
	protected ApiRequest(){
	}
        #pragma warning restore 0169

	public Action<Constants.HttpStatus, T> Callback
	{
		set { m_callback = value; }
	}

	public string URL  { get; set; }

	/// <summary>
	/// 引数url先へリクエスト。
	/// </summary>
	/// <param name="url">URL.</param>
	public void Request(string url)
	{
        URL = url;
        SingletonMonoBehaviour<HttpConnector>.Instance.Request(URL, Method, Constants.HttpResponseType.text, null, null, null, httpCallback,Retry);
    }
   
	void httpCallback(HttpResponse response)
	{
		if(m_callback != null)
		{
			T res = null;
			// Only a successful reply is parsed; on any other status the callback still runs but
			// receives null.
			if(response.Status == Constants.HttpStatus.SUCCEEDED)
			{
				res = JsonUtility.FromJson<T>(response.Text);
			}
			m_callback(response.Status, res);
		}
	}

    public void Retry()
    {
        if(m_RetryCallback != null)
        {
            m_RetryCallback();
        }
    }
}
