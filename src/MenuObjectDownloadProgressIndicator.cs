/*
 * Drives a circular download indicator made of a percentage text, a ring whose shader `_Angle`
 * sweeps from -π to π, a frame, and a cancel button. Awake hides it all. PrepareProgress shows the
 * ring at its start angle, and ProgressUpdate advances it. CompleteProgress or CancelProgress
 * resets and hides everything, then cancels all menu collisions.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuObjectDownloadProgressIndicator : MonoBehaviour
{
	[SerializeField]
	private Text Progress;

	[SerializeField]
	private SpriteRenderer CircleIndicator;

	[SerializeField]
	private SpriteRenderer Circleframe;

	public SpriteRenderer CancelButton;

	public BoxCollider CancelButtonCollider;

	[SerializeField]
	private Material[] circleMaterials;

	void Awake()
	{
		// Replaces any collider set in the inspector with the one on the cancel button's
		// GameObject.
		CancelButtonCollider = this.CancelButton.gameObject.GetComponent<BoxCollider>();
		// circleMaterials needs at least two entries: index 0 for the ring and index 1 for the
		// frame.
		this.CircleIndicator.material = circleMaterials[0];
		this.Circleframe.material = circleMaterials[1];
		Progress.text = string.Empty;
		HideCircleIndicator();
		HideCancelButton();
	}

	public void CompleteProgress()
	{
		this.CancelProgress();
	}

	public void PrepareProgress()
	{
		this.CircleIndicator.gameObject.SetActive( true ); 
		this.Circleframe.gameObject.SetActive( true ); 
		this.Progress.enabled = true;
		Material material = this.CircleIndicator.material;  // renderer.sharedMaterial ではない
		material.SetFloat( "_Angle", -3.15f );
		Progress.text = "0%";
	}

	public void ShowCancelButton()
	{
		this.CancelButton.gameObject.SetActive( true ); 
		this.CancelButtonCollider.enabled = true;
	}

	public void HideCancelButton()
	{
		this.CancelButton.gameObject.SetActive( false ); 
		this.CancelButtonCollider.enabled = false;
	}

	public void HideCircleIndicator()
	{
		this.CircleIndicator.gameObject.SetActive( false ); 
		this.Circleframe.gameObject.SetActive( false );
	}

	public void CancelProgress()
	{
		Progress.text = string.Empty;
		this.Progress.enabled = false;
		Material material = this.CircleIndicator.material;
		material.SetFloat( "_Angle", Mathf.Lerp(-Mathf.PI, Mathf.PI, 0));
		HideCircleIndicator();
		HideCancelButton();
		CollisionManager.Instance.MenuCollision.CancelAll();
	}

	public void ProgressUpdate( float amount )
	{
		Progress.text = string.Format("{0}%", amount);
		// The amount is a percentage. For example, 50 gives 0.5, and Lerp yields angle 0, halfway
		// round. Mathf.Lerp clamps its input, so amounts above 100 stay at π.
		float progress = amount / 100;
		Material material = this.CircleIndicator.material;
		material.SetFloat( "_Angle", Mathf.Lerp(-Mathf.PI, Mathf.PI, progress));
	}


}
