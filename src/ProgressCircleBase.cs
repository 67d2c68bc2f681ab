/*
 * Base for a gaze progress ring: a subclass raises currentAmount toward maxAmount and calls
 * SetProgress, which writes the fill as an angle into the ring sprite's material. Awake sets
 * maxAmount to 0.99 and calls the subclass's HideDot before any Setup, so HideDot can rely only on
 * serialized objects.
 */
using System;
using UnityEngine;

public abstract partial class ProgressCircleBase : MonoBehaviour {

    protected Action SelectedCallback;

    [SerializeField]
    protected float currentAmount;

    /// <summary>
    /// currentAmount has to pass this for a selection to fire; Awake sets 0.99 and SetMaxAmount can
    /// replace it.
    /// </summary>
    protected float maxAmount;

    protected SpriteRenderer circleSprite;

    protected GameObject currentButton;

    protected float ProgressSpeed;

    [SerializeField]
    protected GameObject CursorGO;

    [SerializeField]
    protected GameObject ProgressCircleGO;

    [SerializeField]
    protected GameObject CircleGO;

    [SerializeField]
    protected GameObject DotCircleGO;

    protected const float DefaultScaleTime = 0.5f;

    //ドットとプログレスサークルの大きさ
    [SerializeField]
    protected Vector3 DotCircleScale;

    [SerializeField]
    protected Vector3 ProgressCircleScale;

    //オブジェクト名ごとの大きさ（0:通常時 1:プログレス中）
    protected System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Vector3>> ProgressScales;

    /// <summary>
    /// Unity applies inspector values to the serialized fields after construction, so these are
    /// only defaults.
    /// </summary>
    protected ProgressCircleBase()
    {
        DotCircleScale = Vector3.one;
        ProgressCircleScale = new Vector3(0.005f, 0.005f, 0.01f);
    }

    public float SetMaxAmount
    {
        set 
        {
            maxAmount = value;
        }
    }

    public bool IsActive
    {
        get;
        protected set;
    }

    public bool isRunning
    {
        get;protected set;
    }

    public bool isSelected
    {
        get;
        protected set;
    }

    public bool isHidden
    {
        get;
        protected set;
    }

    public abstract Transform GetProgressTransform();

    public abstract void HideDot();
	public abstract void ShowDot();
    public abstract void Setup();

	public abstract void StartProgress(GameObject button , Action selectedCallback);
    public abstract void StopProgress();

    protected void Awake()
	{
		maxAmount = 0.99f;

        HideDot();
    }


    public virtual void Initialize()
    {

    }
	
	public virtual void HideDotCircleSprite()
	{
        DotCircleGO.GetComponent<SpriteRenderer>().enabled = false;
	}

	public virtual void ShowDotCircleSprite()
	{
        DotCircleGO.GetComponent<SpriteRenderer>().enabled = true;
	}

    public void DotEnable(bool enabled)
    {
        ProgressCircleGO.SetActive(enabled);
    }

    /// <summary>
    /// True calls FadeIn and false calls FadeOut; both do nothing unless a subclass overrides them.
    /// </summary>
    public void FadeEnable(bool isfade)
    {
        if (isfade)
        {
            FadeIn();
        }
        else
        {
            FadeOut();
        }
    }
    #region 進捗の設定や追加
    //インスペクターで数値が変更されていたら読み込む
    protected void SetUpCircleScale()
    {
        // Applies the inspector scales as resting sizes; the menu subclass also stores them as
        // index 0 of ProgressScales.
        ProgressCircleGO.transform.localScale = ProgressCircleScale;
        DotCircleGO.transform.localScale = DotCircleScale;
    }

    public virtual void SetNextHitType(Constants.HitButtonType type) { }

    //progress値セットする
    public void SetProgress(float amount)
    {
        // The range -PI..PI maps amount 0 to an empty ring and amount 1 to a full turn, for
        // example 0.5 gives angle 0.
        if (CircleGO != null)
        {
            // Mathf.Lerp clamps amount to 0..1, so an amount that overshoots 1 still draws a full
            // ring; reading material gives this renderer its own material instance.
            var mat = CircleGO.GetComponent<SpriteRenderer>().material;

            mat.SetFloat("_Angle", Mathf.Lerp(-Mathf.PI, Mathf.PI, amount));
        }

    }
    #endregion

	#region アニメーション
	public virtual void FadeIn(){}
	public virtual void FadeOut(){}
	#endregion
}
