using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Video player scene start 시 컨텐츠 플레이 정보를 전달하기 위한 구조체
/// </summary>
public class PlayStartParameter
{
    public Constants.ContentsPlayMode playmode;

    /// <summary>
    /// Carries only the play mode chosen before the video player scene loads.
    /// </summary>
    public PlayStartParameter(Constants.ContentsPlayMode mode)
    {
        playmode = mode;
    }
}

/// <summary>
/// 리니어 영상 재생 지원을 위해 필요한 정보 추가.
/// </summary>
public class ContentPlayTrackingParameter
{    
    public Constants.TransitionTrackingType m_TransitionTrackingType { get; private set; }
    public long next_content_id { get; private set; }
    public string content_uuid { get; private set; }
    public float m_playTime { get; private set; }

    /// <summary>
    /// 선택된 버튼의 ID, 0번부터 시작
    /// </summary>
    public int m_ButtonId { get; private set; }

    /// <summary>
    /// MotionTrackingType 이 Timer 일때
    /// 타이머가 끝나고 다음에 실행될 버튼 
    /// </summary>
    public List<ButtonData> buttonList { get; private set; }

    public ContentPlayTrackingParameter()
    {
        // buttonList is left null here, so readers must handle a missing list.
        this.m_TransitionTrackingType = Constants.TransitionTrackingType.None;
        // 99999 is the next content id used when no tracking target is given.
        this.next_content_id = 99999;
        this.content_uuid = string.Empty;
        this.m_playTime = 0.0f;
        this.m_ButtonId = 0; 
    }

    public ContentPlayTrackingParameter(Constants.TransitionTrackingType type, long nextcontentid, string contentuuid = "", float playtime = 0)
    {
        this.m_TransitionTrackingType = type;
        this.next_content_id = nextcontentid;
        this.content_uuid = contentuuid;
        this.m_playTime = playtime;
        this.m_ButtonId = 0;
        this.buttonList = null;
    }

    /// <summary>
    /// Calls that pass only the first four arguments resolve to the shorter overload, which also
    /// leaves the button id at 0 and the list null.
    /// </summary>
    public ContentPlayTrackingParameter(Constants.TransitionTrackingType type, long nextcontentid, string contentuuid = "", float playtime = 0, int buttonid = 0, List<ButtonData> buttons  = null)
    {
        this.m_TransitionTrackingType = type;
        this.next_content_id = nextcontentid;
        this.content_uuid = contentuuid;
        this.m_playTime = playtime;
        this.m_ButtonId = buttonid;
        this.buttonList = buttons;
    }
}
