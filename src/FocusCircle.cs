/*
 * Focus target for the lower area, registered as a Plane trigger with the Lower collision type,
 * whose callbacks depend on the mode. In menu mode a hit shows the lower UI texts unless the menu
 * controller's first-hit run began on a plane. In contents mode a hit fades the progress circle in
 * when the video button list is empty and the lens type is not One, then shows the texts. In
 * contents mode the cancel chain is attached only for a network client.
 */
using UnityEngine;

public class FocusCircle : ObjectHandler
{

    [SerializeField]
    private LowerUI lowerUI;

    public void PrepareMenu(System.Action cancelcallback)
    {
        HitCallback = null;
        HitCallback = new System.Action(HitMenuFocus);
        CancelCallback = cancelcallback;

        SetUp(null, Constants.TriggerCategory.Plane, Constants.CollisionType.Lower);
        
    }

    public void PrepareContents(System.Action cancelcallback )
    {
        // Both callbacks are cleared before the += chains below, so a repeated prepare does not
        // stack delegates.
        HitCallback = null;
        CancelCallback = null;
        System.Action hitAction = delegate ()
		{
			if(VideoManager.Instance.ButtonListIsNullEmpty () == true)
			{
            if(MenuContext.Instance.GetLensType == Constants.LensType.One) {
                return;
            } else {
                //デバイスによって、処理を分ける。
                MenuContext.Instance.GetProgressCircle<ProgressCircle>().FadeIn();
            }
        } } ;

        System.Action cancelAction = delegate ()
		{
          if (MenuContext.Instance.NetworkClient && VideoManager.Instance.ButtonListIsNullEmpty()) { 

                if (MenuContext.Instance.GetLensType == Constants.LensType.One) {
                    return;
                } else {
                    // While the lower UI shows its resume button, the circle is left as it is.
                    if(VideoManager.Instance.GetLowerUI.IsResumeButton)
                    {
                        return;
                    }


                    //デバイスによって、処理を分ける。
                    MenuContext.Instance.GetProgressCircle<ProgressCircle>().FadeOut();

                }

            }
        };

        HitCallback += hitAction;
        HitCallback += HitContentsFocus;
        // For a non-network client CancelCallback stays null, so neither cancelAction nor
        // cancelcallback is attached.
        if (MenuContext.Instance.NetworkClient) { CancelCallback += cancelAction; CancelCallback += cancelcallback; }

        SetUp(null, Constants.TriggerCategory.Plane, Constants.CollisionType.Lower);

    }

    private void HitMenuFocus()
    {
        if (!CollisionManager.Instance.MenuCollision.IsFocusPlaneFirst ()) {
            lowerUI.ShowUITexts();
		}
    }

    private void HitContentsFocus()
    {
        lowerUI.ShowUITexts();
    }
}
