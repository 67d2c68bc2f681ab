/*
 * Focus plane for the lower area, registered as a Plane trigger with the Lower collision type,
 * with separate menu and contents callback sets. In contents mode both chains are always attached.
 * A hit fades the progress circle in when the video button list is empty and the lens type is not
 * One, then shows the texts. A cancel fades the circle out under the same test unless the resume
 * button is shown, then runs the caller's callback.
 */
using UnityEngine;
using VELDAZA.Dialog;

public class FocusPlane : ObjectHandler
{

    [SerializeField]
    private LowerUI lowerUI;

    public void PrepareMenu(System.Action cancelcallback)
    {
        HitCallback = null;
        HitCallback = HitMenuFocus;
        CancelCallback = cancelcallback;

        SetUp(null, Constants.TriggerCategory.Plane, Constants.CollisionType.Lower);
        
    }

    public void PrepareContents(System.Action cancelcallback)
    {
        HitCallback = null;
        // Clearing both first keeps a second PrepareContents from adding its delegates on top of
        // those from the first call.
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
			if(VideoManager.Instance.ButtonListIsNullEmpty () == true)
			{
            if(MenuContext.Instance.GetLensType == Constants.LensType.One) {
                return;
            } else {
                
					if(VideoManager.Instance.GetLowerUI.IsResumeButton)
					{
						return;
					}
                //デバイスによって、処理を分ける。
                MenuContext.Instance.GetProgressCircle<ProgressCircle>().FadeOut();
                
            } } } ;

        HitCallback += hitAction;
        HitCallback += HitContentsFocus;
        CancelCallback += cancelAction;
        CancelCallback += cancelcallback;


        SetUp(null, Constants.TriggerCategory.Plane, Constants.CollisionType.Lower);

    }

    private void HitMenuFocus()
    {
        if (!CollisionManager.Instance.MenuCollision.IsFocusPlaneFirst())
        {
            lowerUI.ShowUITexts();
		}
    }

    private void HitContentsFocus()
    {

	    //閉じる瞬間でUI反応しないようにぽぽ上げ調整
		if (DialogController.Instance.CurrentDialog != null) {
			// Returning early leaves the texts hidden for as long as any dialog is current.
			return;
		}

        lowerUI.ShowUITexts();
    }
}
