/*
 * Creates and shows the scenario detail panel on demand. On first use, ShowPanel builds the panel
 * from the prefab: under this object at PanelPosition for one lens, or under DetailTwoLensParent
 * at the origin for two. It then hides the menu buttons, keeps the arguments and opens the panel
 * with PanelDispose as its close callback. PanelDispose drops the panel and arguments so the next
 * ShowPanel builds a new one, and clears the sender's detail-open flag. The MovePanel methods
 * re-parent an existing panel between the two placements.
 */
using UnityEngine;
using UnityEngine.Assertions;

public partial class ScenarioDetailController : MonoBehaviour
{

	[SerializeField] GameObject DetailPanelPrefab = null;
    ScenarioDetailPanel m_Panel;
    Vector3 PanelPosition;

	DetailPanelArgs Args;

    public ScenarioDetailController()
    {
        
        // Local position of the panel in single-lens mode, used both at creation and by
        // MovePanelBySingleLens.
        this.PanelPosition = new Vector3(858f, 23f, 0f);
    }

    [SerializeField] Transform DetailTwoLensParent;
    /// <summary>
    /// Set true when a panel is built and back to false by PanelDispose.
    /// </summary>
    public bool IsCreate = false;
    public bool IsFadeOut
    {
        get
        {
            return (m_Panel != null && m_Panel.IsFadeOut);
        }
    }

    public bool IsPanelOpen()
    {
        if (m_Panel == null) return false;

        if (m_Panel.IsShowPanel)
        {
            return true;
        }
        return false;
    }

    public void Awake()
    {
        IsCreate = false;
		Args = null;

    }

    void CreateDetailPanel()
    {
        var type = MenuContext.Instance.GetLensType;
        if (type == Constants.LensType.One)
        {
            CreateDetailPanelForSingleLens();
        }
        else
        {
            CreateDetailPanelForTwoLens();
        }
    }

    public void MovePanelBySingleLens()
    {
        if (m_Panel != null)
        {
            m_Panel.transform.SetParent(this.transform);
            m_Panel.transform.localPosition = this.PanelPosition;
            m_Panel.transform.localRotation = Quaternion.identity;
            // The single-lens move calls ResetTwoCanvas before ToggleLens; the two-lens move does
            // not.
            m_Panel.ResetTwoCanvas();
            m_Panel.ToggleLens();
        }
    }

    public void MovePanelByTwoLens()
    {
        if (m_Panel != null)
        {
            m_Panel.transform.SetParent(this.DetailTwoLensParent);
            m_Panel.transform.localPosition = Vector3.zero;
            m_Panel.transform.localRotation = Quaternion.identity;
            m_Panel.ToggleLens();
        }
    }

    void CreateDetailPanelForSingleLens()
    {
        var go = GameObject.Instantiate(this.DetailPanelPrefab, this.transform);

        m_Panel = go.GetComponent<ScenarioDetailPanel>();

        var rect = go.GetComponent<RectTransform>();

        rect.localPosition = this.PanelPosition;
        IsCreate = true;
    }

    void CreateDetailPanelForTwoLens()
    {
        var go = GameObject.Instantiate(this.DetailPanelPrefab, this.DetailTwoLensParent);
        
        m_Panel = go.GetComponent<ScenarioDetailPanel>();

        var rect = go.GetComponent<RectTransform>();

        rect.localPosition = Vector3.zero;
        IsCreate = true;
    }
    
    #region public methodos

    public void ShowPanel(GameObject sender, ScenarioData data, ScenarioDetailInfo detailinfo)
    {
        // A panel is built only when none exists; later calls reuse it.
        if (IsCreate == false && m_Panel == null)
        {
            CreateDetailPanel();
        }
        //Panel 表示中はreturn;
        if ((m_Panel.m_State & ScenarioDetailPanel.StateFlags.ShowPanel) != 0) return;

		MenuContext.Instance.UIButtonCanvasEnabled (false);
		MenuContext.Instance.SettingMenuGroup.ToggleButton (false);

		if (MenuContext.Instance.GetLensType == Constants.LensType.Two) {
			GlobalCardboard.Instance.HideButton ();
		}


        // Kept so ForceShowPanel can reopen the panel with the same sender and data until
        // PanelDispose clears them.
        this.Args = new DetailPanelArgs
        {
            Sender = sender,
            Data = data,
            Info = detailinfo
        };

        m_Panel.ShowPanel(sender, data, detailinfo, PanelDispose);
    }

    public void ForceShowPanel()
    {
        // Does nothing before the first ShowPanel or after the panel has been disposed.
        if(Args != null && m_Panel != null)
        {
            m_Panel.ShowPanel(Args.Sender, Args.Data, Args.Info, PanelDispose);

        }
    }


    void PanelDispose()
    {
		this.m_Panel = null;
        this.IsCreate = false;
		// The sender may have been destroyed while the panel was open; its name is then not read.
		if(this.Args != null && Args.Sender != null && GameObject.Find(Args.Sender.name))
		{
			// The sender is looked up again by name and must carry a MenuObject.
			GameObject.Find(Args.Sender.name).GetComponent<MenuObject>().IsDetailOpen = false;
		}
        this.Args = null;
    }
    #endregion


    public class DetailPanelArgs
    {
        public GameObject Sender;
        public ScenarioData Data;
        public ScenarioDetailInfo Info;
    }
}
