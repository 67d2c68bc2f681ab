/*
 * Plays the title-screen splash and then fades to the Insert_Cardboard scene. Initialize must run
 * first: it fills the table that maps an app key to a logo prefab and its animation coroutine,
 * computes the screen ratio and writes the version label. AnimationStart looks up
 * AppDocument.AppNameByTower(). A known key loads that logo prefab under the canvas and then runs
 * its coroutine; any other key plays the older logo, human and cardboard animation. Sequences that
 * check skipAnimation either jump to their end state or stop without changing scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class TopAnimation : MonoBehaviour {

	//TOPのロゴアニメーション
    [SerializeField]
    private GameObject Cardboard_Pre;
    [SerializeField]
    private GameObject Human_Pre;
    [SerializeField]
    private GameObject GuruVR_Menu_Logo;

    //アニメーション用(旧UI用)
    [SerializeField]
    private GameObject AboutButton;
    [SerializeField]
	private GameObject VersionGO;

    //アニメーション用(新UI用)
	[SerializeField]
	private Canvas m_Canvas;

	/// <summary>
	/// {0} is replaced by LogoName, so "EVDEVIK_Logo" loads from "Prefabs/Logo/EVDEVIK_Logo".
	/// </summary>
	public const string BasePrefabPath = "Prefabs/Logo/{0}";

	public bool skipAnimation = false;
	bool loadingVisible = false;

    /// <summary>
    /// Current screen aspect divided by the 1920x1080 reference aspect; it scales horizontal
    /// offsets for the old-UI logo.
    /// </summary>
    float ratio;
    float width = 1920f;
    float height = 1080f;

	/// <summary>
	/// Keyed by the value AppDocument.AppNameByTower() returns; it stays null until Initialize
	/// runs.
	/// </summary>
	Dictionary<string,SplashAnimationController> AnimationDictionary;

	private SplashAnimationController m_SplashController;

	/// <summary>
	/// Pairs a logo prefab name and sibling index with the coroutine that animates that logo once
	/// it is instantiated.
	/// </summary>
	public class SplashAnimationController {
		public System.Func<IEnumerator> courtine;
        public MonoBehaviour behavior;

        // VR_Logo_Only"など
        public string LogoName;
        // 重ね順( 素材の追加UIに合わせる ) 
        public int SiblingIndex;

        public SplashAnimationController(System.Func<IEnumerator> animation, MonoBehaviour _behavior, string path, int siblingIndex = 0) {
			this.courtine = animation;
            this.behavior = _behavior;
            this.LogoName = path;
            this.SiblingIndex = siblingIndex;
		}

		/// <summary>
		/// Polls IsDone each frame and instantiates the loaded prefab under parent. It then runs
		/// the animation as a nested coroutine, so the animation starts only after the logo exists.
		/// </summary>
		public IEnumerator CreatePrefab(Transform parent) {

            var path = string.Format(TopAnimation.BasePrefabPath, this.LogoName);

            var ope = ResourceLoader.Instance.LoadAsync<GameObject>(path);

            while (!ope.IsDone) {
                yield return null;
            }

            if (ope.Asset != null) {
                
                var obj = Instantiate(ope.Asset, parent);
                // Renaming drops Unity's "(Clone)" suffix, so GameObject.Find(LogoName) in the
                // animation coroutines finds this instance.
                obj.name = this.LogoName;
                // Index 0 puts the logo first among the canvas children, so later siblings draw
                // over it.
                obj.transform.SetSiblingIndex(this.SiblingIndex);

            } else {
                // A failed load is only logged; the animation coroutine below still runs.
                Debug.LogError("SplashAnimationController Logo Prefabを生成できません : " + path);
            }

            yield return this.courtine();
        }
	}


    public void Initialize()
    {

		AnimationDictionary = new Dictionary<string , SplashAnimationController>();
		// Dictionary.Add throws on a repeated key, so each key may appear once. Several keys share
		// the full-screen logo animation and differ only in prefab name.
		AnimationDictionary.Add("evdevik" , new SplashAnimationController(AnimationsHBCVR, this , "EVDEVIK_Logo" , 0));
		AnimationDictionary.Add("lorranixvr" , new SplashAnimationController(DOAnimationsFullscreenLogoOnly, this , "MARINE_Logo" , 0));
		AnimationDictionary.Add("dratevikvr" , new SplashAnimationController(DOAnimationsFullscreenLogoOnly, this , "Dratevikvr_Logo" , 0));
		AnimationDictionary.Add("landevio" , new SplashAnimationController(DOAnimationsFullscreenLogoOnly, this , "LandeVio_Logo" , 0));
		AnimationDictionary.Add("ralmetix" , new SplashAnimationController(AnimationsRALMETIX, this , "RALMETIX_Logo" , 0));
		AnimationDictionary.Add("tellator360" , new SplashAnimationController(DOAnimationsFullscreenLogoOnly, this , "TELLATOR_Logo" , 0));
		AnimationDictionary.Add("torletia" , new SplashAnimationController(DOAnimationsFullscreenLogoOnly, this , "TORLETIA_Logo" , 0));
		AnimationDictionary.Add("draritro" , new SplashAnimationController(AnimationsDRARITRO, this , "DRARITRO_Logo" , 0));
		AnimationDictionary.Add("weldaza" , new SplashAnimationController(DOAnimationsFullscreenLogoOnly, this , "WELDAZA_Logo" , 0));
		AnimationDictionary.Add("elvivex" , new SplashAnimationController(DOAnimationsFullscreenLogoOnly, this , "ELVIVEX_Logo" , 0));
		AnimationDictionary.Add("lanvariavr" , new SplashAnimationController(DOAnimationsFullscreenLogoOnly, this , "LanvaRiaVR_Logo" , 0));

        float aspect = width / height;
        // Portrait screens are flipped to long side over short side. So 1080x1920 gives aspectNow
        // 1.78 and ratio 1, the same as 1920x1080, while 2560x1080 gives 2.37 / 1.78 ≈ 1.33.
        float aspectNow = (float)Screen.width*1f / (float)Screen.height;
        if (Screen.width<Screen.height) {
            aspectNow = (float)Screen.height*1f / (float)Screen.width;
        }
        ratio = aspectNow/aspect;

        // ----- バージョン表記追加 -----
        var version = string.Format("v{0}", AppDocument.GetAppVersion());
        VersionGO.GetComponent<Text>().text = version;
        if (AppDocument.EndWithsAppName("test")) {
            VersionGO.GetComponent<Text>().text = version + "T";
        }

    }

    public void DoAnimation()
    {
        AnimationStart();
    }

    public void AnimationStart()
    {
        // 固有アニメーションがあるかチェック
		var towerName = AppDocument.AppNameByTower();
		if (AnimationDictionary.ContainsKey(towerName)) {
			// Stored before the coroutine starts, because DOAnimationsFullscreenLogoOnly reads
			// m_SplashController.LogoName.
			m_SplashController = AnimationDictionary[towerName];
            StartCoroutine(m_SplashController.CreatePrefab(m_Canvas.transform));
		} else {
            // Apps without an entry fall back to the old-UI animation.
            StartCoroutine(Animations());
		}
    }
    IEnumerator Animations()
    {

        // Each part is started as its own coroutine and not awaited, so the parts overlap. The
        // logo starts at 0.8 s, the human at 2.0 s, the cardboard at 3.0 s, and the scene changes
        // at 5.0 s.
        if (!this.skipAnimation) {
            yield return new WaitForSeconds(0.8f);
            StartCoroutine("LogoAnimation");
            yield return new WaitForSeconds(1.2f);
            StartCoroutine("HumanAnimation");
            yield return new WaitForSeconds(1f);
            StartCoroutine("CardboardAnimation");
            yield return new WaitForSeconds(2f);
            SceneChange();
        } else{
            // Skipping sets the final layout at once and does not change scene. The human and
            // cardboard values match those HumanAndCardboardAnimation tweens to.
            GuruVR_Menu_Logo.transform.localPosition = new Vector3(-1.67f*ratio,-0.94f,0f);
            GuruVR_Menu_Logo.transform.localScale = new Vector3(0.6f,0.3f,1f);
            GuruVR_Menu_Logo.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 1f);
            Human_Pre.transform.localPosition = new Vector3(0f,-1.35f,0f);
            Human_Pre.transform.localScale = new Vector3(0.75f,1.5f,1f);
            Cardboard_Pre.transform.localPosition = new Vector3(0,-0.8f,0.01f);
            Cardboard_Pre.transform.localScale = new Vector3(0.45f,0.45f,1f);
        }
    }

    /// <summary>
    /// Used for "evdevik". It has no skipAnimation check, so it always plays in full (about 9 s)
    /// and then changes scene.
    /// </summary>
    IEnumerator AnimationsHBCVR()
    {
        yield return new WaitForSeconds(0.8f);
        //ロゴの取得
        GameObject logo_only = GameObject.Find("EVDEVIK_VR_Logo_Only");
        GameObject owl_full = GameObject.Find("EVDEVIK_VR_Owl_Full");
        GameObject eyes_open = GameObject.Find("EVDEVIK_VR_Goggle_with_Eyes_Open");
        GameObject eyes_close = GameObject.Find("EVDEVIK_VR_Goggle_with_Eyes_Close");

        //透明なUIコンポーネントをEnabled
        eyes_open.GetComponent<Image>().enabled = true;
        eyes_close.GetComponent<Image>().enabled = true;
        owl_full.GetComponent<Image>().enabled = true;
        logo_only.GetComponent<Image>().enabled = true;

        eyes_open.GetComponent<FadeMaterials>().FadeInUI(0.2f);
        yield return new WaitForSeconds(1.5f);
        owl_full.GetComponent<FadeMaterials>().FadeInUI(0.2f);
        yield return new WaitForSeconds(1.5f);

        //瞬き
        eyes_close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.1f);
        eyes_close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        yield return new WaitForSeconds(0.5f);
        eyes_close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.1f);
        eyes_close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        yield return new WaitForSeconds(0.5f);


        // Owl and goggles move and shrink to 0.59 over the same 1 s with the same easing, so they
        // stay aligned while sliding.
        Hashtable _hash = iTween.Hash();

        //フクロウの動き
        _hash.Add("x", -237.6f);
        _hash.Add("y", -218.4f);
        _hash.Add("z", 0);
        _hash.Add("time", 1f);
        _hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        _hash.Add("islocal", true);
        iTween.MoveTo(owl_full, _hash);

        _hash = iTween.Hash();
        _hash.Add("x", 0.59);
        _hash.Add("y", 0.59);
        _hash.Add("z", 1);
        _hash.Add("time", 1f);
        _hash.Add("islocal", true);
        _hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        iTween.ScaleTo(owl_full, _hash);

        _hash = iTween.Hash();
        _hash.Add("x", -193.92f);
        _hash.Add("y", -2.4f);
        _hash.Add("z", 0);
        _hash.Add("time", 1f);
        _hash.Add("islocal", true);
        _hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        iTween.MoveTo(eyes_open, _hash);
        // One hash drives both goggle images, so the open and closed eyes stay stacked.
        iTween.MoveTo(eyes_close, _hash);

        _hash = iTween.Hash();
        _hash.Add("x", 0.59);
        _hash.Add("y", 0.59);
        _hash.Add("z", 1);
        _hash.Add("time", 1f);
        _hash.Add("islocal", true);
        _hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        iTween.ScaleTo(eyes_open, _hash);
        iTween.ScaleTo(eyes_close, _hash);

        yield return new WaitForSeconds(1f);

        // The text logo fades in just as the move ends; the 1 s wait above matches the tween time.
        logo_only.GetComponent<FadeMaterials>().FadeInUI(0.2f);

        //瞬き
        eyes_close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.1f);
        eyes_close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        yield return new WaitForSeconds(0.5f);
        eyes_close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(0.1f);
        eyes_close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

        yield return new WaitForSeconds(1.5f);

        SceneChange();
    }

    /// <summary>
    /// The back logo fades in first; then the front logo scales to 1.2 over 0.7 s while fading in,
    /// and the scene changes 4.3 s after the start. With skipAnimation set, both images are enabled
    /// but not faded in, and no scene change follows.
    /// </summary>
    IEnumerator AnimationsRALMETIX()
    {
        //ロゴの取得
        Hashtable _hash = iTween.Hash();

        GameObject logo_back = GameObject.Find("RALMETIX_Logo_Back");
        GameObject logo_front = GameObject.Find("RALMETIX_Logo_Front");

        //透明なUIコンポーネントをEnabled
        logo_back.GetComponent<Image>().enabled = true;
        logo_front.GetComponent<Image>().enabled = true;

        if (!this.skipAnimation) {
            yield return new WaitForSeconds(0.8f);
            logo_back.GetComponent<FadeMaterials>().FadeInUI(0.2f);
            yield return new WaitForSeconds(1f);

            _hash.Add("x", 1.2f);
            _hash.Add("y", 1.2f);
            _hash.Add("time", 0.7f);
            _hash.Add("easetype", iTween.EaseType.easeOutQuint);
            _hash.Add("islocal", true);
            iTween.ScaleTo(logo_front, _hash);

            logo_front.GetComponent<FadeMaterials>().FadeInUI(0.2f);
            yield return new WaitForSeconds(2.5f);

            SceneChange();
        }
    }

    /// <summary>
    /// Loads and places the notice prefab first, then plays a back-then-front sequence like
    /// AnimationsRALMETIX. DOTween fades the back image and the DRARITRO_ZALSAZO_Logo image.
    /// </summary>
    IEnumerator AnimationsDRARITRO()
    {
        var noticeName = "DRARITRO_Notice";
        var noticePath = PathUtility.Combine(new string[] { $"Prefabs/", noticeName });
        GameObject notice = null;
        // Polled each frame like CreatePrefab. If the load fails it is logged and the logo
        // sequence still runs, without the notice.
        var ope = ResourceLoader.Instance.LoadAsync<GameObject>(noticePath);

        while (!ope.IsDone) {
            yield return null;
        }

        if (ope.Asset != null) {

            notice = Instantiate(ope.Asset, m_Canvas.transform);
            notice.name = noticeName;
            // childCount is past the last index, which moves the notice to the end of the canvas
            // so it draws above the other children.
            notice.transform.SetSiblingIndex(m_Canvas.transform.childCount);
        } else {
            Debug.LogError("AnimationsDRARITRO notice Prefabを生成できません : " + noticePath);
        }

        GameObject black = GameObject.Find("BlackImage").gameObject;

        GameObject zalsazo_logo = GameObject.Find("DRARITRO_ZALSAZO_Logo");
        GameObject logo_back = GameObject.Find("DRARITRO_Logo_Back");
        GameObject logo_front = GameObject.Find("DRARITRO_Logo_Front");

        //透明なUIコンポーネントをEnabled
        logo_back.GetComponent<Image>().enabled = true;
        logo_front.GetComponent<Image>().enabled = true;

        if (!this.skipAnimation) {
            yield return new WaitForSeconds(0.8f);

            // DOFade tweens only the Image alpha, to 1 over 0.2 s.
            logo_back.GetComponent<Image>().DOFade(1f, 0.2f);
            zalsazo_logo.GetComponent<Image>().DOFade(1f, 0.2f);
            yield return new WaitForSeconds(1f);
            Hashtable _hash = iTween.Hash();

            _hash.Add("x", 0.9f);
            _hash.Add("y", 0.9f);
            _hash.Add("time", 0.7f);
            _hash.Add("easetype", iTween.EaseType.easeOutQuint);
            _hash.Add("islocal", true);
            iTween.ScaleTo(logo_front, _hash);

            logo_front.GetComponent<FadeMaterials>().FadeInUI(0.2f);
            yield return new WaitForSeconds(2.5f);

            SceneChange();
        }
    }

    void SceneChange() {
        // Uses a black FadeTransition to load the Insert_Cardboard scene; the splash sequences
        // call this when they finish.
        FadeTransiton.Args arg = new FadeTransiton.Args(Color.black, 0.8f, 0f);
        SingletonMonoBehaviour<SceneChanger>.Instance.Change("Insert_Cardboard", null, "FadeTransition", arg);
    }

    /// <summary>
    /// Deactivates the three old-UI objects; the single yield lets it run as a coroutine.
    /// </summary>
    IEnumerator HideObject() {
        Cardboard_Pre.SetActive(false);
        Human_Pre.SetActive(false);
        GuruVR_Menu_Logo.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Takes no parameters so it fits the Func&lt;IEnumerator&gt; in SplashAnimationController; it
    /// takes the logo name from m_SplashController instead.
    /// </summary>
    IEnumerator DOAnimationsFullscreenLogoOnly()
    {
        yield return StartCoroutine(AnimationsFullscreenLogoOnly(m_SplashController.LogoName));
    }

    IEnumerator AnimationsFullscreenLogoOnly(string logoName)
    {
		//ロゴの取得
        var logo = GameObject.Find(logoName);

		if (!logo)
        {
            Debug.LogError("AnimationsFullscreenLogoOnly not found logo :" + logoName);
			// A missing logo ends the coroutine without a scene change.
			yield break;
        }

        //透明なUIコンポーネントをEnabled
        logo.GetComponent<Image>().enabled = true;


        // The logo fades in at 0.8 s and the scene changes 4 s later, 4.8 s after the start.
        if (!this.skipAnimation) {
            yield return new WaitForSeconds(0.8f);
            logo.GetComponent<FadeMaterials>().FadeInUI(0.2f);
            yield return new WaitForSeconds(4f);
            SceneChange();
        }
    }

    /// <summary>
    /// For a 3D logo named logoName plus "_Menu_Logo". It uses the Renderer and FadeIn rather than
    /// the UI Image and FadeInUI, and it exits silently when the object is missing.
    /// </summary>
    IEnumerator AnimationsLogoOnly(string logoName)
    {
        //ロゴの取得
        var logo = GameObject.Find(logoName + "_Menu_Logo");

		if (!logo)
        {
			yield break;
        }

        logo.GetComponent<Renderer>().enabled = true;


        if (!this.skipAnimation) {
            yield return new WaitForSeconds(0.8f);
            logo.GetComponent<FadeMaterials>().FadeIn(0.2f);
            yield return new WaitForSeconds(4f);
            SceneChange();
        }
    }

    IEnumerator LogoAnimation()
    {

        // After the fade and a 1.5 s pause, the logo moves down and left and squashes to 0.6 x 0.3
        // over 1 s.
        GuruVR_Menu_Logo.GetComponent<FadeMaterials>().FadeIn(0.2f);
        yield return new WaitForSeconds(1.5f);

        Hashtable _hash = iTween.Hash();

        // Scaled by ratio, so wider screens push the logo further left: ratio 1.33 gives about
        // -2.35 instead of -1.76.
        _hash.Add("x", -1.76f*ratio);
        _hash.Add("y", -0.96f);
        _hash.Add("z", 0);
        _hash.Add("time", 1f);
        _hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        _hash.Add("islocal", true);
        iTween.MoveTo(GuruVR_Menu_Logo, _hash);

        _hash = iTween.Hash();
        _hash.Add("x", 0.6);
        _hash.Add("y", 0.3);
        _hash.Add("z", 1);
        _hash.Add("time", 1f);
        _hash.Add("islocal", true);
        _hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        iTween.ScaleTo(GuruVR_Menu_Logo, _hash);
        yield return null;
    }

    IEnumerator HumanAnimation()
    {

        Hashtable _hash = iTween.Hash();

        // Only y is given, so the tween sets a vertical target of -1.66, reached over 0.8 s.
        _hash.Add("y", -1.66f);
        _hash.Add("time", 0.8f);
        _hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        _hash.Add("islocal", true);
        iTween.MoveTo(Human_Pre, _hash);
        yield return null;

    }

    IEnumerator CardboardAnimation()
    {
        Hashtable _hash = iTween.Hash();

        // Bounce-scales to full size over 0.5 s, then drops to y -0.25 once 0.8 s have passed.
        _hash.Add("y", 1f);
        _hash.Add("x", 1f);
        _hash.Add("time", 0.5f);
        _hash.Add("easetype", iTween.EaseType.easeInOutBounce);
        _hash.Add("islocal", true);
        iTween.ScaleTo(Cardboard_Pre, _hash);

        yield return new WaitForSeconds(0.8f);


        _hash = iTween.Hash();

        _hash.Add("y", -0.25f);
        _hash.Add("time", 0.7f);
        _hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        _hash.Add("islocal", true);
        iTween.MoveTo(Cardboard_Pre, _hash);
        yield return null;
    }

    /// <summary>
    /// Tweens the human and cardboard linearly over 0.7 s to the poses the skip branch of
    /// Animations sets. After one frame it sets skipAnimation, so sequences that check the flag
    /// take their skip paths.
    /// </summary>
    IEnumerator HumanAndCardboardAnimation() {
        Hashtable _hash = iTween.Hash();

        _hash.Add("y", 1.5f);
        _hash.Add("x", 0.75f);
        _hash.Add("time", 0.7f);
        _hash.Add("easetype", iTween.EaseType.linear);
        _hash.Add("islocal", true);
        iTween.ScaleTo(Human_Pre, _hash);

        _hash = iTween.Hash();

        _hash.Add("y", -1.35f);
        _hash.Add("time", 0.7f);
        _hash.Add("easetype", iTween.EaseType.linear);
        _hash.Add("islocal", true);
        iTween.MoveTo(Human_Pre, _hash);

        _hash = iTween.Hash();

        _hash.Add("y", 0.45f);
        _hash.Add("x", 0.45f);
        _hash.Add("time", 0.7f);
        _hash.Add("easetype", iTween.EaseType.linear);
        _hash.Add("islocal", true);
        iTween.ScaleTo(Cardboard_Pre, _hash);

        _hash = iTween.Hash();

        _hash.Add("y", -0.8f);
        _hash.Add("time", 0.7f);
        _hash.Add("easetype", iTween.EaseType.linear);
        _hash.Add("islocal", true);
        iTween.MoveTo(Cardboard_Pre, _hash);

        yield return null;

        Debug.LogError("skipAnimation");
        skipAnimation = true;
    }
}
