/*
 * Scene-wide singleton that holds one menu and one contents collision controller. Each Initialize
 * call replaces its controller with a fresh one, and OnDestroy drops both along with the static
 * instance, so Instance is null before Awake and after destroy.
 */
using UnityEngine;

public class CollisionManager : MonoBehaviour {

	private static CollisionManager instance;
	public static CollisionManager Instance { get { return instance; } }

	public MainMenuCollisionController MenuCollision;
	public ContentsCollisionController ContentsCollision;

	void Awake()
	{
		instance = this;
	}

	public void ContentsInitialize()
	{
		ContentsCollision = new ContentsCollisionController ();
	}
	public void MenuInitialize()
	{
		MenuCollision = new MainMenuCollisionController ();
	}

    public void OnDestroy()
    {
        instance = null;
        MenuCollision = null;
        ContentsCollision = null;
    }
}
