using System.Collections.Generic;
using UnityEngine;
using VELDAZA;

/// <summary>
/// Debug singleton, made only when DEBUG_MODE is defined (AppBoot.AddDebugModeSingleton). It keeps
/// the log from boot on (DebugLogListener, shown by the console), and holds the console, the fps
/// text and the debug menu, whose items each scene gives on start (SceneBase.GetDebugMenuItems).
/// </summary>
public class DebugSystem : SingletonMonoBehaviour<DebugSystem>
{
    public DebugConsole Console;
    public DebugFps Fps;
    public Transform MenuItemParent;

    private List<GameObject> m_MenuItems = new List<GameObject>();

    void Awake()
    {
        // AppBoot turns the logger off; a debug build turns it back on so the console has logs.
        Debug.unityLogger.logEnabled = true;
        // Made now, so the log is kept from boot.
        _ = DebugLogListener.Instance;
    }

    /// <summary>
    /// Replaces the menu with one item per entry: the label as caption, and the action sends the
    /// entry's value (a method name) to the scene.
    /// </summary>
    public void SetMenuItems(SceneBase scene, Dictionary<string, object> items)
    {
        m_MenuItems.ForEach(Destroy);
        m_MenuItems.Clear();
        foreach (var item in items)
        {
            var go = Instantiate(Resources.Load<GameObject>("Prefabs/DebugMenuItem"), MenuItemParent);
            go.name = item.Key;
            var menuItem = go.GetComponent<DebugMenuItem>();
            menuItem.CaptionLabel.text = item.Key;
            string method = (string)item.Value;
            menuItem.OnMenuAction = () => scene.SendMessage(method);
            m_MenuItems.Add(go);
        }
    }
}
