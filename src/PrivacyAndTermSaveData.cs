/*
 * Holds the stored terms and privacy timestamps as strings in a serializable singleton based on
 * SavebleSingletonBase.
 */
using VELDAZA;
using UnityEngine;

[System.Serializable]
public class PrivacyAndTermSaveData : SavebleSingletonBase<PrivacyAndTermSaveData>
{
    [SerializeField]
    public string TermsTimeStamp;

    [SerializeField]
    public string PrivacyTimeStamp;
}
