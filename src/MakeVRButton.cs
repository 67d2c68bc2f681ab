/*
 * Builds VR buttons around the viewer from a list of ButtonData and switches their handlers as a
 * group. LoadButtons clears VRButtonList and starts a coroutine that waits 0.1 seconds, then calls
 * MakeButton for each entry. MakeButton instantiates the prefab held by MenuContext, places and
 * orients it, and takes its title from the contents of the VideoManager found in Start. It then
 * starts LoadImage, which runs LoadData to read a thumbnail from the temporary cache, the data
 * folder, the network, or the application package. ButtonSiteInfo carries the link details of
 * buttons that open a site.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ButtonSiteInfo
{
    public Constants.VRButtonKind ButtonKind;
    public string Site_URL;
    public string Site_Name;
    public string Icon_URL;

    public ButtonSiteInfo(Constants.VRButtonKind kind, string url, string name, string icon_url)
	{
        this.ButtonKind = kind;
        this.Site_URL = url;
        this.Site_Name = name;
        this.Icon_URL = icon_url;
	}
}

public class MakeVRButton : MonoBehaviour
{
    [SerializeField]
    private Transform ButtonPrefab;
    private List<ContentsData> contents;

    public List<VRButton> VRButtonList;

	public Sprite SiteIconSprite;

	/// <summary>
	/// LoadButtonsRoutine reads videoManager.contents, so buttons need this lookup to have run
	/// unless the field is already assigned.
	/// </summary>
	void Start () {
		videoManager = GameObject.Find("VideoManager").GetComponent<VideoManager> ();
	}

	public VideoManager videoManager;

	private float cameraAngle;
	private float corretHeight;

    public void setCameraAngle(float angle, float corrent)
    {
        this.cameraAngle = angle;
        this.corretHeight = corrent;
    }

    public void LoadButtons(List<ButtonData> buttonlist, Action onComplete)
    {
        // Clearing the list makes the group handler methods do nothing until the coroutine
        // rebuilds it. With a null input list, it stays null.
        VRButtonList = null;

        StartCoroutine(this.LoadButtonsRoutine(buttonlist, onComplete));
    }

    public void ClickReleaseAll()
	{
        if (VRButtonList != null)
        {
            VRButtonList.ForEach(item => item.ClickReleaseTrigger());
        }
	}

    public void ReSetupButtonAnimation(float remainingTime)
    {
        if (VRButtonList != null)
        {
            VRButtonList.ForEach(item => item.SetFadeCallback(remainingTime));
        }
    }

	public void ALLMovingButtonStop()
	{
		// Moving buttons are stopped only with the two-lens type.
		if (MenuContext.Instance.GetLensType == Constants.LensType.Two)
		{
            if (VRButtonList != null)
			{
				VRButtonList.ForEach(item => item.StopMovingButton());
			}
		}
	}

	public void DisabledHandler()
	{
        if (VRButtonList != null)
        {
	    	// The first pass skips unselectable or fading buttons, while the second disables click
	    	// handling and collision on every button.
	    	VRButtonList.ForEach(item => 
			{
				if (!item.isSelectable)
				{
					return;
				}

				if (item.IsFadeUpdate)
				{
					return;
				}

	    		item.DisableHitHandler();
			});

	    	VRButtonList.ForEach(item => 
			{ 
				item.DisableClickHandler(); 
				item.DisabledCollision();
			});
        }
	}

	public void EnabledHandler()
	{
        if (VRButtonList != null)
        {
			// Unlike DisabledHandler, both passes here skip unselectable and fading buttons.
			VRButtonList.ForEach(item =>
			{
				if (!item.isSelectable)
				{
					return;
				}

				if (item.IsFadeUpdate)
				{
					return;
				}

				item.EnabledHitHandler();
			});
	    	VRButtonList.ForEach(item => 
			{ 
				if (!item.isSelectable)
				{
					return;
				}

				if (item.IsFadeUpdate)
				{
					return;
				}

				item.EnabledClickHandler();
				item.EnabledCollision();
			});
        }
	}

    private IEnumerator LoadButtonsRoutine(List<ButtonData> Buttons, Action callback)
    {
        yield return new WaitForSeconds(0.1f);

		// 正しくDBから取得された。
        if (Buttons != null)
        {
            VRButtonList = new List<VRButton>();

            foreach (var info in Buttons)
            {
                int progressSpeed = 0;
                string buttontitle = null;

				// 改修：デフォルト指定
				progressSpeed = info.button_progress_speed;
				// A non-positive speed falls back to 6, so 0 or -3 both become 6.
				if (progressSpeed <= 0)
				{
					progressSpeed = 6;
				}

                this.contents = this.videoManager.contents;

                ButtonSiteInfo siteInfo = null;

                // Only action 1 creates site info for opening a URL. Any other action gets none
                // and later uses the content thumbnail.
                switch (info.button_action)
                {
                    case 1:
                        siteInfo = new ButtonSiteInfo(Constants.VRButtonKind.UrlOpen, info.button_site_url, info.button_site_name, info.button_icon_file);
                        break;
                }

                // 選択ボタン、閲覧履歴はNETWORK失敗時は描画しない
                if (siteInfo != null && SingletonMonoBehaviour<JSONManager>.Instance.FirstnetworkIsNotReachable)
                {
                    // Site buttons are skipped when the first network check found no connection;
                    // content buttons are still made.
                    continue;
                }

				// buttontitle is always null here, so the title comes from the matched content.
				this.MakeButton(info.button_id, info.button_angle, info.button_height, info.button_start_time, info.button_finish_time, info.next_content_index, false, progressSpeed, info.button_show_content_indexes, buttontitle, siteInfo);
            }
        }

		// The callback runs also with null input, where no button is made.
		if(callback != null)
		{
			callback();
			callback = null;
		}
    }

    private void MakeButton(int button_id, float angle, float height, float start_time, float finish_time, int nextContentId, bool isHidden, int progressSpeed, List<int> showMenuIds, string description, ButtonSiteInfo info)
    {
        // The prefab comes from MenuContext, and parenting without keeping world position places
        // it relative to this object.
        Transform button = Instantiate(MenuContext.Instance.VRButtonPrefab);
		button.SetParent(this.transform,false);

		// ボタンビルドを毎回つくるたびに角度を調整する
		Vector3 nextVector = button.transform.position;
		// The Y rotation works out to angle + 180, so an angle of 0 swings the start position half
		// a turn about the vertical axis.
		nextVector = Quaternion.Euler(0, angle -90f + 270f,0) * nextVector;
		// Height lowers the button and pulls it back: height 10 gives y = -0.95 and moves z by
		// -0.05.
		button.transform.position = new Vector3(nextVector.x,(height) * -0.045f - 0.5f, nextVector.z - (height) * 0.005f );

        // After facing the camera, the button is turned 180 degrees, so its forward axis points
        // away from the camera.
        button.transform.LookAt(Camera.main.transform);
        button.transform.Rotate(0, 180f, 0);

        
        // Title and thumbnail stay empty unless some content's item_index equals nextContentId.
        string ButtonTitle = string.Empty;
        string thumbnailURL = string.Empty;

		// 対象のインデックス番号と一致するコンテンツを取得
		ContentsData currentContent = contents.Find (
			                              (findcontent) => findcontent.item_index == nextContentId	
		                              );

		// 一致が確認できたら値を渡す
		if(currentContent != null)
		{
			ButtonTitle = currentContent.content_title;
			thumbnailURL = currentContent.content_thumbnail_url;
		}

        // ボタンに挿入するタイトルの文字列は優先度が高い
        if (description != null)
        {
            ButtonTitle = description;
        }

        // ビデオサムネイルの取得が目的、唯一通信している、、
        if (info != null)
        {
            // A site button loads its icon URL, or uses SiteIconSprite when it has none. Other
            // buttons load the content thumbnail.
            if (!String.IsNullOrEmpty(info.Icon_URL))
            {
                StartCoroutine(LoadImage(button, info.Icon_URL));
            } else
            {
                SpriteRenderer renderer = button.Find("Thumbnail").GetComponent<SpriteRenderer>();
                renderer.sprite = this.SiteIconSprite;
            }
        } else
        {
            StartCoroutine(LoadImage(button, thumbnailURL));
        }

		VRButton VRButtonInfo = button.GetComponent<VRButton>();
        VRButtonInfo.FadeTimeInfo.Start_Time = start_time;
        VRButtonInfo.FadeTimeInfo.End_Time = finish_time;
        VRButtonInfo.nextContentId = nextContentId;
        VRButtonInfo.isHidden = isHidden;
        VRButtonInfo.progressSpeed = progressSpeed;
		VRButtonInfo.Yoffset = height;
		VRButtonInfo.rotation = angle;
        VRButtonInfo.SiteInfo = info;

        if (showMenuIds.Count > 0)
        {
            try
            {
                button.GetComponent<VRButton>().showMenuIds = showMenuIds;
            }
            catch (System.InvalidCastException)
            {
                Debug.LogError("showMenuIdsのキャストに失敗しました");
            }
        }

        // SetupButton runs after all fields are set, and only then is the button added to
        // VRButtonList.
        VRButtonInfo.SetupButton(button_id, ButtonTitle);
		VRButtonList.Add(VRButtonInfo);
    }

    public void RemoveButtons()
    {
        //ボタン削除
        GameObject[] buttones = GameObject.FindGameObjectsWithTag("VRButton");
        // Buttons are found by tag rather than through VRButtonList, so every object tagged
        // VRButton is removed.
        foreach (GameObject button in buttones)
        {
            Destroy(button);
        }
		//メモリ掃除
		Resources.UnloadUnusedAssets ();
    }

	/// <summary>
	/// ゲームオブジェクト削除時にButtonを削除処理
	/// </summary>
	public void OnDestroy()
	{
		GameObject[] buttones = GameObject.FindGameObjectsWithTag("VRButton");
		foreach (GameObject button in buttones) {
			DestroyImmediate (button);
		}
	}
		
	private IEnumerator LoadImage(Transform item, string buttonThumbnailURL)
    {
		IEnumerator coroutine = LoadData(buttonThumbnailURL);
		yield return StartCoroutine (coroutine);

        // LoadData's last yielded value is the texture, which Current exposes once the nested
        // coroutine ends. A null result leaves the sprite and colour unchanged.
        Texture2D result = (Texture2D)coroutine.Current;

        //ボタンにサムネイルを反映させる処理
        SpriteRenderer renderer = item.Find("Thumbnail").GetComponent<SpriteRenderer>();
        if (result != null)
        {
            renderer.sprite = Sprite.Create(
              result
            , new Rect(0, 0, result.width, result.height)
            , new Vector2(0.5f, 0.5f));
            renderer.color = Color.white;
        }
    }

    private IEnumerator LoadData(string url)
    {
         LocalFilePaths paths = new LocalFilePaths();

		// For http URLs, the temporary cache is checked first, then the data folder, and only then
		// is the file downloaded. The download is written to the temporary cache under the same
		// name, so later calls hit the first branch.
		if(url != null && url.StartsWith("http"))
		{
			//ButtonThumbnailURLでDownloadFolderに問いかけてフォルダの中に存在しているかを確認する。
			//フォルダの中に存在しているのであればDownloadFolderから読み込む。フォルダの中に存在していないのであれば
			//ButtonThumbnailURLからダウンロードしてそのデータをテクスチャにして適応する と参照する。

		    string WWWPath = paths.TemporaryCacheWWWPath;
			string Path = paths.TemporaryCachePath;

            string dataWWWPath = paths.DataWWWPath;
            string dataPath = paths.DataPath;
			
			//この関数を実施するとファイルの名前が戻り値として返される
			String filename = PathUtility.GetImageFileName(url);
			if (File.Exists(Path + filename))
			{
				Debug.LogFormat("find local file : {0}", Path+filename);
				WWW www = new WWW(WWWPath + filename);
					
				//wwwが終わるまで待つ
				while (!www.isDone)
				{
					yield return null;
				}

				Texture2D texture = www.texture;
				texture.filterMode = FilterMode.Trilinear;
				yield return texture;
			}
            else if (File.Exists(dataPath + filename))
            {
                Debug.LogFormat("find local dataPath : {0}", dataPath + filename);
                WWW www = new WWW(dataWWWPath + filename);

                //wwwが終わるまで待つ
                while (!www.isDone)
                {
                    yield return null;
                }

                Texture2D texture = www.texture;
                texture.filterMode = FilterMode.Trilinear;
                yield return texture;
            }
			else if (!File.Exists(Path + filename))
			{
				Debug.Log("Can't find local file, Downloading...");
				WWW www = new WWW(url);

				//wwwが終わるまで待つ
				while (!www.isDone)
				{
					yield return null;
				}
							
				// On a download error nothing is saved and no texture is yielded.
				if (!string.IsNullOrEmpty(www.error))
				{
					print(www.error);
					yield break;
				}

				File.WriteAllBytes(Application.temporaryCachePath + "/" +  filename, www.bytes);

				Texture2D texture = www.texture;
				texture.filterMode = FilterMode.Trilinear;
				yield return texture;
			}
		}
        else if (!string.IsNullOrEmpty(url))
        {
            // Other non-empty names are read from the assets folder inside the application package
            // through a jar URL. A null or empty name yields nothing.
            string path = "jar:file://" + Application.dataPath + "!/assets/";
            WWW www = new WWW(path + url);
            
            //wwwが終わるまで待つ
            while (!www.isDone)
            {
                yield return null;
            }
            Debug.Log("find StreamingAssets file");
            Texture2D texture = www.texture;
            texture.filterMode = FilterMode.Trilinear;
            yield return texture;
        }
    }
}
