/// <summary>
/// Base for scene-bound action states: subclasses supply Init and Update, and Set attaches the
/// owning menu scene.
/// </summary>
public abstract class BaseActionState
{
    public ThreeDMenuScene Scene;

    public abstract void Init();

    public abstract void Update();

    public void Set(ThreeDMenuScene scene)
    {
        Scene = scene;
    }
}
