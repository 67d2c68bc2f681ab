/*
 * Holds what a detail panel needs for one scenario: serial and content thumbnails, the scenario
 * data and its menu object. The image type starts as Sprite. The constructor does not set the
 * serialized download indicator. Unity serialization does not cover the Dictionary or the
 * scenarioData property.
 */
using UnityEngine;

[System.Serializable]
public class ScenarioDetailInfo
{
    public enum ImageType
    {
        Sprite,
        Texture2D,
    }
    public System.Collections.Generic.Dictionary<string,ScenarioImageLoader.TextureInfo> SerialThumbnails;
    public System.Collections.Generic.List<ScenarioImageLoader.TextureInfo> ContentThumbnails;
    public ScenarioData scenarioData { get; private set; }
    public UnityEngine.GameObject MenuObjectGO;
    public ScenarioDetailInfo.ImageType m_ImageType;
    [SerializeField]
    MenuObjectDownloadProgressIndicator m_DownloadIndicator;
    
    public ScenarioDetailInfo(System.Collections.Generic.Dictionary<string , ScenarioImageLoader.TextureInfo> serialThumbnails , System.Collections.Generic.List<ScenarioImageLoader.TextureInfo> contentThumbnails , ScenarioData data , GameObject menuObjectGO)
    {
        SerialThumbnails = serialThumbnails;
        ContentThumbnails = contentThumbnails;
        scenarioData = data;
        MenuObjectGO = menuObjectGO;
        m_ImageType = ImageType.Sprite;
    }
}
