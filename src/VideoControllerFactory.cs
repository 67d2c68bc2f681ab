/// <summary>
/// Always builds an AVProVideo ProVideoController bound to the given MonoBehaviour.
/// </summary>
public static class VideoControllerFactory {
    public static BaseVideoController CreateController(UnityEngine.MonoBehaviour behavior) {
        return new RenderHeads.Media.AVProVideo.ProVideoController(behavior);
    }
}
