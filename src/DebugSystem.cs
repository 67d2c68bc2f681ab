/// <summary>
/// Debug singleton, made only when DEBUG_MODE is defined (AppBoot.AddDebugModeSingleton).
/// </summary>
public class DebugSystem : SingletonMonoBehaviour<DebugSystem>
{
}
