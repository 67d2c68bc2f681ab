/// <summary>
/// Holds a content's title and its elapsed playback time in whole seconds, and formats that time
/// against the content's duration as "MM:SS | MM:SS". OnUpdate truncates the time it is given, and
/// ResetTime sets it back to zero.
/// </summary>
public class VideoPlayTimer
{
    public ContentsData m_ContentsData
    {
        get;
        private set;
    }

    // 경과 시간, 단위는 초 단위.
    public int ElapsedTime
    {
        get;
        private set;
    }

    // 컨텐츠 재생 시간, 다화면 재생을 위해 생성하였음.
    // 단위는 초 단위.
    public int ContentsDurationTime
    {
        get;
        private set;
    }

    public string Title
    {
        get;
        private set;
    }

    public VideoPlayTimer(ContentsData data)
    {
        this.ContentsDurationTime = 0;
        this.ElapsedTime = 0;
        this.m_ContentsData = data;
        this.Title = data.content_title;
    }

    public void ResetTime()
    {
        ElapsedTime = 0;
    }

    public void OnUpdate(float time)
    {
        SetDurationTime(time);
    }

    private void SetDurationTime(float time)
    {
        // The cast truncates toward zero, so 12.9 becomes 12.
        this.ElapsedTime = (int)time;
    }

    public string GetFormatPlayTime()
    {
        // 비디오 플레이 타이머...
        int Playsec = ElapsedTime;

        int Playminute = Playsec / 60; // 분
        int Seconds = Playsec % 60; // 초
        
        if(m_ContentsData != null)
        {
            // The total shown is one second short of content_duration: a duration of 125 gives
            // 124, so an elapsed time of 75 prints "01:15 | 02:04"; minutes above 99 print with
            // three digits.
            int TotalSeconds = m_ContentsData.content_duration - 1;
            int TotalMinutes = TotalSeconds / 60;
            int TotalRealSecond = TotalSeconds % 60;

            return string.Format("{0:D2}:{1:D2} | {2:D2}:{3:D2}", Playminute, Seconds, TotalMinutes, TotalRealSecond);
        }

        // Without content data both times print as zeros.
        return string.Format("{0:D2}:{1:D2} | {2:D2}:{3:D2}", 0, 0, 0, 0);
    }
}
