// Stand-in for UnityEngine (legacy animation): Animation.
namespace UnityEngine
{
    /// <summary>
    /// The clips are engine data: any named clip plays, and every clip lasts one second of game
    /// time, so code that waits for an animation's end goes on.
    /// </summary>
    public class Animation : Behaviour
    {
        private const float ClipLength = 1f;

        private string _playing;
        private float _endTime;

        public bool isPlaying => _playing != null && Time.time < _endTime;

        public bool Play(string animation)
        {
            if (string.IsNullOrEmpty(animation)) return false;
            _playing = animation;
            _endTime = Time.time + ClipLength;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && _playing == name;
        }
    }
}
