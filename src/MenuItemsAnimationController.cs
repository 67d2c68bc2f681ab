/// <summary>
/// Gathers callbacks to run before and after a menu-item animation and hands the animation itself
/// to a replaceable scenario object. Each callback list runs in the order it was filled and then
/// drops itself, so callbacks must be added before the matching Exec call. SetStrategy must come
/// before ExecAnimation or GetIsAnimationComplete.
/// </summary>
public class MenuItemsAnimationController
{
	private System.Collections.Generic.List<System.Action> MenuItemsAnimationBeforeCallbacks;
	private System.Collections.Generic.List<System.Action> MenuItemsAnimationFinishCallbacks;
	private AnimationScenarioController AnimationStrategy;

	public MenuItemsAnimationController()
	{
		this.MenuItemsAnimationBeforeCallbacks = new System.Collections.Generic.List<System.Action>();
		this.MenuItemsAnimationFinishCallbacks = new System.Collections.Generic.List<System.Action>();
	}

	public void AddBeforeCallback(System.Action act)
	{
		this.MenuItemsAnimationBeforeCallbacks.Add(act);
	}

	public void AddFinishCallback(System.Action act)
	{
		this.MenuItemsAnimationFinishCallbacks.Add(act);
	}

	public void ExecBeforeAction()
	{
		if (this.MenuItemsAnimationBeforeCallbacks != null)
		{
			foreach (System.Action beforeCallback in this.MenuItemsAnimationBeforeCallbacks)
			{
				beforeCallback();
			}

			// Setting the list to null makes later calls do nothing, so before-callbacks run at
			// most once.
			this.MenuItemsAnimationBeforeCallbacks = null;
		}
	}

	public void ExecFinishAction()
	{
		if (this.MenuItemsAnimationFinishCallbacks != null)
		{
			foreach (System.Action finishCallback in this.MenuItemsAnimationFinishCallbacks)
			{
				finishCallback();
			}

			// As with the before-list, nulling makes finish-callbacks fire at most once.
			this.MenuItemsAnimationFinishCallbacks = null;
		}
	}

	/// <summary>
	/// Replaces the animation that ExecAnimation runs; the last one set is used.
	/// </summary>
	public void SetStrategy(AnimationScenarioController strategy)
	{
		this.AnimationStrategy = strategy;
	}

	public void ExecAnimation()
	{
		// Needs SetStrategy to have been called first.
		this.AnimationStrategy.ExecAnimation();
	}

	public bool GetIsAnimationComplete()
	{
		return this.AnimationStrategy.IsComplete;
	}
}
