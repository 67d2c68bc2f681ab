/*
 * Drives the gaze progress circle. StartProgress begins filling for a button, and FixedUpdate adds
 * ProgressSpeed each physics step. Once the amount passes maxAmount, it fires the button's gaze
 * click, the selected callback or OnSelected, then StopProgress shrinks the rings back. Initialize
 * pulls the cursor and circle objects from MenuContext; Setup needs those objects, since it resets
 * state and scales them. Fades apply only with two lenses.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class ProgressCircle : ProgressCircleBase {

    private SpriteRenderer circle;
    private float currentScale;
	private bool isDisabled;
	/// <summary>
	/// Video seek position taken when the current progress started.
	/// </summary>
	public float playTime;

	private const float FadeTime = 0.3f;

	public override void Initialize()
	{
		var progress = MenuContext.Instance.m_ProgressObjects;
		CursorGO = progress.CursorGO;
		ProgressCircleGO = progress.ProgressCircleGO.transform.gameObject;
		CircleGO = progress.CircleGO;
		DotCircleGO = progress.DotCircleGO;
	}

    public override void Setup() {
        currentAmount = 0; //<- 追加
        currentButton = null; //<- 追加
        isSelected = false; //<- 追加
        isRunning = false; //<- 追加
        ProgressSpeed = Constants.AppConstants.PROGRESS_CIRCLE_SPEED;
		playTime = 0f;

        ProgressCircleGO.transform.localScale = ProgressCircleScale;
        DotCircleGO.transform.localScale = DotCircleScale;
    }

    public override Transform GetProgressTransform() {
        return ProgressCircleGO.transform;
    }

	public override void StartProgress(GameObject button, Action selectedCallback = null)
	{
		SelectedCallback = selectedCallback;
		isRunning = true;
		isSelected = false;

		// マウスオーバーしているオブジェクトと違うオブジェクトなら最初から再生.

		if (currentButton != button)
		{
			// Gazing again at the same button keeps the partial amount, so progress resumes; a new
			// button restarts from zero and takes its own speed.
			currentAmount = 0;
			currentButton = button;
			if (button.GetComponent<VRButton>() != null)
			{
				// Per-step speed scaled by 0.002: a progressSpeed of 1 adds 0.002 each
				// FixedUpdate, so reaching 1 takes 500 steps.
				ProgressSpeed = button.GetComponent<VRButton>().progressSpeed * 0.002f;
			}
			else
			{
				ProgressSpeed = Constants.AppConstants.PROGRESS_CIRCLE_SPEED;
			}
		}

		ProgressCircleReticle reticle = ProgressCircleGO.GetComponent<ProgressCircleReticle>();

		ProgressCircleGO.transform.DOScale(new Vector3(0.05f, 0.05f, 0.1f), DefaultScaleTime);
		DotCircleGO.transform.DOScale(new Vector3(0.05f, 0.05f, 0.1f), DefaultScaleTime);

		playTime = VideoManager.Instance.GetSeekPosition();
	}

    public override void StopProgress() {
        //スケール戻して止める
        isRunning = false;
        currentAmount = 0;

        ProgressCircleGO.transform.DOScale(ProgressCircleScale, DefaultScaleTime);
        DotCircleGO.transform.DOScale(DotCircleScale, DefaultScaleTime);
    }

	void FixedUpdate()
	{
		if (enabled == false) {
			return;
		}
		if (isRunning)
		{
			// Adding stops once the amount reaches 1.
			if (currentAmount < 1)
			{
				currentAmount += ProgressSpeed;//2秒程度を想定します
			}

			if (currentAmount > maxAmount && !isSelected)
			{
				// 選択状態へ
				isSelected = true;
				// The reset and the isSelected flag keep the selection from firing again on the
				// next step; StopProgress below also clears isRunning.
				currentAmount = 0;

				// ボタンを押した時の挙動
				var buttonObj = currentButton.GetComponent<ObjectHandler>();
				if (buttonObj != null)
				{
					if (buttonObj.OnGazeClickCallback != null)
					{
						buttonObj.OnGazeClick();
					}
					else
					{
						// With a valid sync server, the selection runs locally and is then sent to
						// clients by RPC.
						if (MenuContext.Instance.IsSyncServerValid)
						{
							ExecuteOnSelected();
							MenuContext.Instance.m_ObjectSync.CallRpcClientOnSelectedButtonForContents();
						}
						else
						{
							ExecuteOnSelected();
						}
					}
				}

				StopProgress();
			}
		}
		// SetProgress runs every step, even when idle, so the drawn circle follows currentAmount
		// after a reset.
		SetProgress(currentAmount);
	}

    /// <summary>
    /// Selects the current button at once, with no progress fill and no RPC; currentButton must
    /// already have been set by StartProgress.
    /// </summary>
    public void SelectedButtonForGearVR() {

        ObjectHandler buttonObj = currentButton.GetComponent<ObjectHandler>();

        if (buttonObj != null) {
            if (buttonObj.OnGazeClickCallback != null) {
                buttonObj.OnGazeClick();
            }
            else {
                ExecuteOnSelected();
            }
        }
    }

	public void ExecuteOnSelected()
	{
		var buttonObj = currentButton.GetComponent<ObjectHandler> ();

		// The callback from StartProgress is used once and then cleared, and it takes priority
		// over the button's OnSelected.
		if (SelectedCallback != null) {
			SelectedCallback ();
			SelectedCallback = null;
		} else if (buttonObj != null) {
			buttonObj.OnSelected ();
		}
	}

	public override void HideDot() {
		if (ProgressCircleGO != null)
		{
			ProgressCircleGO.SetActive(false);

		}
	}

	public override void ShowDot() {
		ProgressCircleGO.SetActive(true);
	}

	public override void FadeIn()
	{
		isHidden = false;
		if (MenuContext.Instance.GetLensType == Constants.LensType.Two) {
			CursorGO.GetComponent<SpriteRenderer> ().material.DOFade (1f, FadeTime).SetEase (Ease.Linear);
			DotCircleGO.GetComponent<SpriteRenderer> ().material.DOFade (1f, FadeTime).SetEase (Ease.Linear);
			CircleGO.GetComponent<SpriteRenderer> ().material.DOFade (1f, FadeTime).SetEase (Ease.Linear);
		}
	}

	public override void FadeOut()
	{
		// isHidden keeps repeated FadeOut calls from restarting the tweens; FadeIn clears it
		// whatever the lens type.
		if (!isHidden && MenuContext.Instance.GetLensType == Constants.LensType.Two) {
			isHidden = true;
			CursorGO.GetComponent<SpriteRenderer> ().material.DOFade (0f, FadeTime).SetEase (Ease.Linear);
			DotCircleGO.GetComponent<SpriteRenderer> ().material.DOFade (0f, FadeTime).SetEase (Ease.Linear);
			CircleGO.GetComponent<SpriteRenderer> ().material.DOFade (0f, FadeTime).SetEase (Ease.Linear);
		}
	}

	public System.Collections.IEnumerator FadeOutAsync()
	{
		// Waits one frame before fading.
		yield return null;
		FadeOut();
	}

	public System.Collections.IEnumerator FadeInAsync()
	{
		yield return null;
		FadeIn();
	}
}
