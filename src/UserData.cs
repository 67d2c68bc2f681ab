/*
 * Loads or creates three GuidCreater ids (user, session, device), each tied to a PlayerPrefs key,
 * when constructed. A stored id is reused only when it is exactly 45 characters long, and its
 * creation time is restored from "create_time_<key>" if saved. Otherwise a new GuidCreater is made
 * from the key alone. The session id is then renewed if 30 minutes have passed since it was
 * created.
 */
using System;
using UnityEngine;

public class UserData
{
    public GuidCreater m_UserGuid;
    public GuidCreater m_SessionGuid;
    public GuidCreater m_DeviceGuid;

    public UserData()
    {
        SetupUUID();
    }

	/// <summary>
	/// The session id must be initialized before UpdateSessionID runs, since that method does
	/// nothing while m_SessionGuid is null.
	/// </summary>
	public void SetupUUID() {
        
        // user
        InitializeUUID(ref m_UserGuid, "user_uuid");

        // session
        InitializeUUID(ref m_SessionGuid, "session_uuid");

        // device
        InitializeUUID(ref m_DeviceGuid, "device_uuid");

        // update uuid's
        UpdateSessionID(false);

	}

    /// <summary>
    /// Passed by ref so the chosen field itself is assigned; every branch assigns it.
    /// </summary>
    private void InitializeUUID(ref GuidCreater create, string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            //UUIDがKeyに紐づいて存在してる場合は
            //UUIDを作るだけ

            //データ読み込み
            String uuid = PlayerPrefs.GetString(key);
            // For example, a stored "12345" has length 5, so a new id is issued instead of reusing
            // it.
            if (uuid.Length != 45)
            {

                //uuidがint型だった時にエラーになるから新たに生成する判定追加
                Debug.LogFormat("uuidが{0}文字に満たないため新たに発行します uuid : {1}", 45, uuid);
                create = new GuidCreater(key);
            }
            else
            {

                //同じKeyを作るためにコンストラクタを書く
                create = new GuidCreater(key, uuid);

                //UUIDを作成した時間を設定する
                string createTimeKey = String.Format("{0}_{1}", "create_time", key);
                // For key "user_uuid" this looks up "create_time_user_uuid"; if absent, no
                // creation time is set here.
                if (PlayerPrefs.HasKey(createTimeKey))
                {
                    create.SetDateTime(PlayerPrefs.GetString(createTimeKey));
                }
            }
        }
        else
        {
            //UUIDがKeyに紐づいて存在してないから
            //UUIDも作るし、Keyも作る
            Debug.LogFormat("{0}のuuidが保存されていないためuuidを発行します", key);
            create = new GuidCreater(key);
        }
    }

	/// <summary>
	/// true forces a new session id; false renews it only once it has expired.
	/// </summary>
	public void UpdateSessionID(bool isPreviewInput) {
        if (m_SessionGuid != null)
        {
            if (isPreviewInput)
            {
                Debug.Log("プレビューコードが変わったのでsession_uuidを更新します");
                m_SessionGuid.UpdateUUID();
            }
            else
            {
                //３０分後の時間を出す
                DateTime inCom = m_SessionGuid.CreateTime.AddMinutes(30);
                // Created at 10:00 gives a limit of 10:30; at 10:30 or later the id is renewed, at
                // 10:29 it is kept. Uses local time from DateTime.Now.
                if (DateTime.Now.CompareTo(inCom) >= 0)
                {
                    Debug.Log("現在の時刻はuuidを発行した３０分後より時間経過している");
                    m_SessionGuid.UpdateUUID();
                }

            }


        }
	}

	/// <summary>
	/// m_DeviceGuid is always assigned by SetupUUID in the constructor, so it is set before this
	/// can be called.
	/// </summary>
	public void UpdateDeviceID(){
		//device_uuid更新
		m_DeviceGuid.UpdateUUID();
	}
}
