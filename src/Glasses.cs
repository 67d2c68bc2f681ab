/*
 * View-mode toggle button in the lower area that drives the menu progress circle. SetUp(bool)
 * registers it as a Button trigger and caches its components. It starts the button fully
 * transparent with its collider off, sets a Japanese or English label by system language, and
 * hides the object for sync clients. ShowUIText and HideUIText tween one alpha value over 0.5
 * seconds into the outline, text and sprite, and enable the collider only while the button is
 * shown. SetUp must run before those calls, since they use the components it caches.
 */
using UnityEngine;

public class Glasses : ObjectHandler
{
    private ProgressCircleforMenu progressCircle;

    [SerializeField]
    private GameObject TextGO;
    private OutlineTextMesh outlineTextMesh;
    private TextMesh textMesh;
    private SpriteRenderer spriteRenderer;
    private bool isVisible ;

    bool IsEnables = false;
    public void SetUp( bool active ) 
    {
        IsEnables = active;
        SetUp(null, Constants.TriggerCategory.Button, Constants.CollisionType.Lower);
        if (spriteRenderer == null) {		
			spriteRenderer = this.GetComponent<SpriteRenderer> ();
		}
		spriteRenderer.enabled = false;

        // Looked up by object name on every SetUp, so the ring must sit on an object named
        // MenuController.
        progressCircle = GameObject.Find("MenuController").GetComponent<ProgressCircleforMenu>();

        outlineTextMesh = TextGO.GetComponent<OutlineTextMesh>();
        textMesh = TextGO.GetComponent<TextMesh>();
		
        outlineTextMesh.outlineColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        textMesh.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		
		SpriteColorAlpha (0.0f);
        transform.GetComponent<BoxCollider>().enabled = false; 
		GetComponent<SpriteRenderer>().enabled = true;
        isVisible = false;

		if (!MenuContext.Instance.IsBackgroundAssetBundle)
			spriteRenderer.sortingOrder = 0;
		else
			spriteRenderer.sortingOrder = -1;
		
		spriteRenderer.enabled = true;

        if (Application.systemLanguage == SystemLanguage.Japanese) {
            textMesh.text = "表示モード切替";
        } else {
            textMesh.text = "Change View Mode";
        }

        CancelCallback   = CancelGlasses;

        // Hidden for a valid sync client even when active is true; IsEnables still keeps the
        // requested value.
        bool isActive = active && !IsSyncClient() ;
        this.gameObject.SetActive( isActive );
    }

    private bool  IsSyncClient () {

        if ( MenuContext.Instance.IsSyncClientValid ) {
            return true;
        }
        return false;
    }
 
    /// <summary>
    /// Ignored for a valid sync client. Otherwise the next progress completion is tagged as the
    /// glasses button and the ring starts on this object.
    /// </summary>
    public void HitGlasses( ) 
    {

        if ( MenuContext.Instance.IsSyncClientValid ) {
            return ;
        }

        progressCircle.SetNextHitType(Constants.HitButtonType.GlassesButton);
        progressCircle.StartProgress(gameObject);
    }

    public void CancelGlasses()
    {
        progressCircle.StopProgress();
    }

    public void ShowUIText ()  
    {
        if (IsEnables == false) {
            return;
        }

        if ( MenuContext.Instance.IsSyncClientValid ) {
            return ;
        }

        // Fades in only from the hidden state, so repeated calls do not restart the tween.
        if ( isVisible == false) {
            iTween.ValueTo(gameObject, iTween.Hash("from", outlineTextMesh.outlineColor.a, "to", 1, "time", 0.5f, "onUpdate", "changeAlpha"));
			transform.GetComponent<BoxCollider>().enabled = true;
            isVisible = true;
        }
    }

    public void HideUIText ()  
    {
        if (IsEnables == false) {
            return;
        }
        // Starts from the outline alpha, which changeAlpha keeps equal to the text and sprite
        // alpha, so a fade reversed midway continues from the current value.
        iTween.ValueTo(gameObject, iTween.Hash("from", outlineTextMesh.outlineColor.a, "to", 0, "time", 0.5f, "onUpdate", "changeAlpha"));
		transform.GetComponent<BoxCollider>().enabled = false;
        isVisible = false;
    }

    /// <summary>
    /// iTween calls this by name through the onUpdate entry, so the method name must match those
    /// strings.
    /// </summary>
    private void changeAlpha(float alpha)
    {
        outlineTextMesh.outlineColor = new Color(0.0f, 0.0f, 0.0f, alpha);
        textMesh.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		SpriteColorAlpha (alpha);
    }

	private void SpriteColorAlpha(float alpha){
		Color color = spriteRenderer.color;
		color.a = alpha;
		spriteRenderer.color = color;
	}
}
