/*
 * Chooses where CMS JSON is decoded from and passes it to MainPlayer.Instance.UpdateParameter. It
 * first waits on APIConnecter's v2 check of the persistent JSON path, then branches on
 * JSONManager's FirstnetworkIsNotReachable flag. Offline, it decodes the persistent file when that
 * file is v2, and otherwise the path from GetCMSAppsJsonPath. Online, a v2 file is decoded in
 * place with IsTransferFile raised; anything else is downloaded from DecodeURL first and then
 * decoded.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UniRx;

/// <summary>
/// GuruVR利用者が独自のタイミングで更新するjsonを取得し、内容を更新する
/// ※GuruVR CMSを介して作られたjson
/// </summary>
public class CmsJsonDecoder : BaseJsonDecoder {

    public CmsJsonDecoder(bool iscode, MonoBehaviour _behavior) : base(iscode, _behavior) {
    }
    
    public override IEnumerator ExecDecode()
    {
        bool networkIsNotReachable = JSONManager.Instance.FirstnetworkIsNotReachable;
        string PersistentJsonPath = JSONManager.Instance.GetCMSPersistentJsonPath();
        bool Isv2Json = false;

        // StartAsCoroutine lets this coroutine wait for the check to finish. Isv2Json stays false
        // unless the result sets it, and false sends control to the non-v2 branches.
        yield return Observable.FromCoroutine<APIConnecter.JsonCheckParam>(
                        (observer) => APIConnecter.Instance.CheckJsonv2Availability(observer, PersistentJsonPath))
                        .
                        StartAsCoroutine(result => 
                        {
                            Isv2Json = result.Isv2Json;
                        });

        if (networkIsNotReachable) // ネットワークに繋がっていないとき
        {
            if (Isv2Json)
            {
                //v2jsonはonline保存のため、アセットバンドルは同期されているので、更新処理をする
                yield return APIConnecter.Instance.DecodeJson(PersistentJsonPath, MainPlayer.Instance.UpdateParameter);
            }
            else
            {
                string jsonPath = JSONManager.Instance.GetCMSAppsJsonPath();
                yield return APIConnecter.Instance.DecodeJson(jsonPath, MainPlayer.Instance.UpdateParameter);
            }                       
        }
        else
        {
            if (Isv2Json)
            {
                // Mainプレイヤーにおいてアセットバンドルの同期が完了するまでファイルの転送処理が行われないようにする為のフラグ
                IsTransferFile = true;
                yield return behavior.StartCoroutine(APIConnecter.Instance.DecodeJson(PersistentJsonPath, MainPlayer.Instance.UpdateParameter));
            }
            else
            {
                // The download has to finish before the decode starts, because the decode reads
                // the same DecodeURL.
                yield return behavior.StartCoroutine(APIConnecter.Instance.DownloadJson(this.Iscode, DecodeURL, null));
                yield return behavior.StartCoroutine(APIConnecter.Instance.DecodeJson(DecodeURL, MainPlayer.Instance.UpdateParameter));

            }
        }
    }
}
