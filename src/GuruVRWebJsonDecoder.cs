/*
 * Decodes the operator-updated JSON into MainPlayer.Instance.UpdateParameter, guarded by IsUpdate
 * so that overlapping runs return at once. Offline, it decodes the path from GetCMSAppsJsonPath.
 * Online, it decodes the persistent JSON when GetCMSPersistentJsonPath returns a non-empty path,
 * and otherwise downloads from DecodeURL and then decodes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GuruVR運営が時間ごとに一括更新するjsonを取得し、内容を更新する
/// ※GuruVR Web Uploaderを介して作られたjson
/// </summary>
public class GuruVRWebJsonDecoder : BaseJsonDecoder {

    public GuruVRWebJsonDecoder(bool iscode, MonoBehaviour _behavior) : base(iscode, _behavior){
    }

    public override IEnumerator ExecDecode()
    {
        // A second call made while a run is in progress ends immediately and is not queued.
        // IsUpdate is cleared only when this coroutine reaches its last line.
        if (IsUpdate) yield break;
        
        IsUpdate = true;
        bool networkIsNotReachable = JSONManager.Instance.FirstnetworkIsNotReachable;

        if (networkIsNotReachable) // ネットワークに繋がっていないとき
        {
            string jsonPath = JSONManager.Instance.GetCMSAppsJsonPath();
            yield return behavior.StartCoroutine(APIConnecter.Instance.DecodeJson(jsonPath, MainPlayer.Instance.UpdateParameter));
        }
        else
        {
            // jsonダウンロードが何度も起こらないように、jsonを格納するディレクトリがPresistentにあるかどうかを判定する
            string persisjsonPath = JSONManager.Instance.GetCMSPersistentJsonPath();

            // Persistentディレクトリ上にjsonがあった時
            if (!string.IsNullOrEmpty(persisjsonPath))
            {
                yield return behavior.StartCoroutine(APIConnecter.Instance.DecodeJson(persisjsonPath, MainPlayer.Instance.UpdateParameter));
            }
            else
            {
                yield return behavior.StartCoroutine(APIConnecter.Instance.DownloadJson(this.Iscode, DecodeURL, null));
                yield return behavior.StartCoroutine(APIConnecter.Instance.DecodeJson(DecodeURL, MainPlayer.Instance.UpdateParameter));

            }
        }

        IsUpdate = false;
    }
}
