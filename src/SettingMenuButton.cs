/*
 * Switches which pointer callbacks a menu button uses, based on the view mode. Single-lens mode
 * reacts to a direct click. Two-lens mode reacts to gaze: entering highlights the button and
 * starts a progress circle that calls OnMenuButtonClick when it completes, and exiting stops it.
 */
using UnityEngine;

/// <summary>
/// 再生中、停止中などのメニューを管理
/// </summary>
public class SettingMenuButton : ObjectHandler
{

	public enum MenuType
	{
		TextOnly,
		Button
	}

    /// <summary>
    /// Adds the click handler only when none is set, and removes enter and exit only when they are
    /// set.
    /// </summary>
    public override void SingleLensHandler()
    {
        if (this.OnPointerClickCallback == null)
        {
            this.OnPointerClickCallback += this.OnMenuButtonClick;
        }
        if (this.OnPointerEnterCallback != null)
        {
            this.OnPointerEnterCallback -= this.OnMenuButtonEnter;
        }
        if (this.OnPointerExitCallback != null)
        {
            this.OnPointerExitCallback -= this.OnMenuButtonExit;
        }
    }

    /// <summary>
    /// Mirror of SingleLensHandler, so calling either repeatedly does not stack duplicate handlers.
    /// </summary>
    public override void TwoLensHandler()
    {
        if (this.OnPointerClickCallback != null)
        {
            this.OnPointerClickCallback -= this.OnMenuButtonClick;
        }
        if (this.OnPointerEnterCallback == null)
        {
            this.OnPointerEnterCallback += this.OnMenuButtonEnter;
        }
        if (this.OnPointerExitCallback == null)
        {
            this.OnPointerExitCallback += this.OnMenuButtonExit;
        }
    }
	public void OnMenuButtonClick()
	{
	}

	public void OnMenuButtonEnter()
	{
        //押せることをプレイヤーに通知
        ButtonGrayedOut<MeshRenderer>(true);
        ProgressCircleforMenu circle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        circle.SetNextHitType(Constants.HitButtonType.ForwardButton);
        circle.StartProgress(gameObject, OnMenuButtonClick);
    }

	public void OnMenuButtonExit()
	{
        //押せることをプレイヤーに通知
        ButtonGrayedOut<MeshRenderer>(false);
        ProgressCircleforMenu circle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        circle.StopProgress();
    }

	/// <summary>
	/// Dropping all three callbacks stops pointer events from reaching a destroyed button.
	/// </summary>
	public void OnDestroy()
	{
		OnPointerClickCallback	= null;
		OnPointerEnterCallback	= null;
		OnPointerExitCallback	= null;
	}

}
