/*
 * A menu button that leaves for the "SelectChannel" scene, with input wiring chosen by lens mode.
 * With a single lens, a pointer click runs OnClick. With two lenses, entering starts a menu
 * progress circle that is handed OnClick as its callback, and exiting stops it. Each frame, Update
 * sets the icon and ButtonEnabled from the network and object-sync state in MenuContext, using
 * sprites from the atlas given through SetAtlas. While ButtonEnabled is false, both handlers call
 * DestroyCallback instead of wiring input.
 */
using VELDAZA.Dialog;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SmartSyncButton : ObjectHandler, IAtlas
{
    public enum SyncState
    {
        None,
        Sm
    }

    public Image Icon;
    public bool ButtonEnabled;

    private SpriteAtlas m_Atlas;

    private void Awake()
    {
        ButtonEnabled = true;
    }

    public void Initialize()
    {
        SetUp(null, Constants.TriggerCategory.Button, Constants.CollisionType.Other, 0f, true);
    }

    public override void SingleLensHandler()
    {
        // When disabled, no click callback is wired and DestroyCallback runs instead.
        if (!ButtonEnabled)
        {
            DestroyCallback();
            return;
        }

        OnPointerClickCallback = OnClick;
        OnPointerEnterCallback = null;
        OnPointerExitCallback = null;
    }

    public override void TwoLensHandler()
    {
        if (!ButtonEnabled)
        {
            DestroyCallback();
            return;
        }

        OnPointerClickCallback = null;
        OnPointerEnterCallback = OnEnter;
        OnPointerExitCallback = OnExit;
    }

    public void OnEnter()
    {
        var progress = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progress.SetNextHitType(Constants.HitButtonType.SettingMenuButton);
        progress.StartProgress(gameObject, OnClick);
    }

    public void OnExit()
    {
        var progress = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu>();
        progress.StopProgress();
    }

    public void OnClick()
    {
        // Any open setting menu panel is hidden before the scene changes or the warning dialog
        // appears.
        if (MenuContext.Instance.SettingMenuGroup.m_SettingMenuPanel.IsOpen)
        {
            MenuContext.Instance.SettingMenuGroup.m_SettingMenuPanel.Hide();
        }

        if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
        {
            // In two-lens mode the scene changes only through the dialog's SceneChange callback,
            // while Cancel does nothing.
            DialogManager.Instance.ShowNonVRWarningDialog(SceneChange, Cancel);
        }
        else
        {
            SceneChange();
        }
    }

    private void Update()
    {
        // Update does nothing until both the menu context and the atlas exist, so SetAtlas must
        // run first.
        if (MenuContext.Instance == null || m_Atlas == null)
        {
            return;
        }

        // Having no network forces the inactive state, whatever m_ObjectSync holds.
        if (MenuContext.Instance.NetworkNone)
        {
            SyncDiactive();

            return;
        }

        // An existing object sync disables the button and shows "smartsync_002", and no sync
        // enables it and shows "smartsync_001".
        if (MenuContext.Instance.m_ObjectSync != null)
        {
            SyncActive();
        }
        else
        {
            SyncDiactive();
        }
    }

    public void SyncActive()
    {
        SetIcon(m_Atlas.GetSprite("smartsync_002"));

        ButtonEnabled = false;

        ToggleButtonHandler();
    }

    public void SyncDiactive()
    {
        SetIcon(m_Atlas.GetSprite("smartsync_001"));

        ButtonEnabled = true;

        ToggleButtonHandler();
    }

    public void Cancel()
    {

    }

    private void SceneChange()
    {
        // Camera collision and the category handlers are turned off before the faded scene change
        // starts.
        MenuContext.Instance.ValidCameraCollision(false);

        CategoryManager.Instance.DisabledHandlers();

        FadeTransiton.Args args = new FadeTransiton.Args(Color.black, 0.8f, 0f);

        SceneChanger.Instance.Change("SelectChannel", null, "FadeTransition", args);
    }

    public void SetIcon(Sprite sp)
    {
        Icon.sprite = sp;
    }

    public void SetSprites(Sprite[] sprites)
    {

    }

    public void SetAtlas(SpriteAtlas atlas)
    {
        m_Atlas = atlas;
    }
}
