/*
 * Makes and persists a dated identifier: the creation date formatted as four-digit year, two-digit
 * month and two-digit day plus a hyphen (9 chars), followed by a 36-char GUID string, for 45 chars
 * in all. The value is kept in PlayerPrefs under the key, and the creation time under
 * "create_time_" plus the key. The one-argument constructor deletes both entries and then makes
 * and saves a fresh value. The two-argument constructor adopts a given non-empty value without
 * saving it, and makes a new one only when the given value is empty.
 */
using System;
using UnityEngine;

public class GuidCreater
{
    private const string CREATE_TIME_KEY_FORMAT = "{0}_{1}";
    private const string DATE_FORMAT = "{0:0000}{1:00}{2:00}-";
    /// <summary>
    /// 9 date characters + 36 GUID characters = 45.
    /// </summary>
    public const int STR_LIMIT = 45;

    private string m_key;
    private string m_uuid = string.Empty;

    public GuidCreater(string key)
    {
        m_key = key;
        DeleteUUID();
        DeleteCreateTime();
        ADDUUID();
    }

    public GuidCreater(string key,string compareUUID)
    {
        m_key = key;
        if (string.IsNullOrEmpty(compareUUID))
        {
            ADDUUID();
        }
        else
        {
            m_uuid = compareUUID;
        }
    }

    public string PrimaryKey {
        get
        {
            return m_key;
        }
    }

    /// <summary>
    /// Field initializers run before the constructor body, so an ID made in a constructor takes its
    /// date from construction time.
    /// </summary>
    public DateTime CreateTime = DateTime.Now;

    public string GetUUID()
    {
        return m_uuid;
    }

    int UUIDLength()
    {
        return m_uuid.Length;
    }

    public string DateFormatToString()
    {
        var d = CreateTime;
        int year = d.Year;
        int month = d.Month;
        int day = d.Day;
        return string.Format(DATE_FORMAT, year, month, day);
    }

    public void SetDateTime(string saveTime)
    {
        // Parses with the current culture, which matches the CreateTime.ToString() text that
        // SaveCreateTime writes.
        CreateTime = DateTime.Parse(saveTime);
    }

    void ADDUUID()
    {
        var uuid = System.Guid.NewGuid();
        m_uuid = DateFormatToString() + uuid.ToString();
        SaveUUID();
        SaveCreateTime();
    }

    public void UpdateUUID()
    {
        var oldUUID = m_uuid;
        var oldTime = CreateTime.ToString();
        var uuid = System.Guid.NewGuid();
        // The time is refreshed before formatting, so the date prefix matches the new creation
        // time.
        CreateTime = DateTime.Now;
        m_uuid = DateFormatToString() + uuid.ToString();
        SaveUUID();
        SaveCreateTime();
        Debug.LogFormat("{0}のUUIDを更新しました! 更新前 : {1}  時間 : {2}更新後 : {3}  時間 : {4}"
            , m_key
            , oldUUID
            , oldTime
            , m_uuid , CreateTime.ToString()
            );
    }

    public bool UUIDHasIsEmpty()
    {
        return string.IsNullOrEmpty(m_uuid);
    }

    public bool UUIDHasValue(string compare)
    {
        return m_uuid == compare;
    }

    void SaveUUID()
    {
        // A value of any other length is logged as an error and not written.
        if(m_uuid.Length == STR_LIMIT )
        {
            Debug.LogFormat("uuidを保存しました key : {0} . uuid : {1} " , m_key , m_uuid );
            PlayerPrefs.SetString(m_key, m_uuid);
            PlayerPrefs.Save();
        }
        else
        {
            Debug.LogError(string.Format("文字数が不正なuuidです uuid Length :  {0} uuid : {1}" , m_uuid.Length , m_uuid)); 
        }
    }

    void SaveCreateTime()
    {
        Debug.Log("uuidの生成時間を保存しました :" + m_key);
        var set_key = string.Format(CREATE_TIME_KEY_FORMAT , "create_time", m_key);
        PlayerPrefs.SetString(set_key, CreateTime.ToString());
        PlayerPrefs.Save();
    }

    public void DeleteUUID()
    {
        PlayerPrefs.DeleteKey(m_key);
        PlayerPrefs.Save();
    }

    public void DeleteCreateTime()
    {
        var save_key = string.Format(CREATE_TIME_KEY_FORMAT, "create_time", m_key);
        // No PlayerPrefs.Save here, so the removal is only written at the next save.
        PlayerPrefs.DeleteKey(save_key);
    }

    public bool Equals(string x)
    {
        // An empty stored value never counts as equal, not even to an empty argument, unlike
        // UUIDHasValue.
        if (string.IsNullOrEmpty(m_uuid) )
        {
            return false;
        }
        return x == m_uuid;        
    }
}
