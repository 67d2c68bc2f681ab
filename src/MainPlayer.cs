/*
 * Holds the game data downloaded from the server in one lazily created shared instance.
 * UpdateParameter takes a parsed JSON dictionary and replaces whichever of the app data, category
 * and scenario lists, and OEM list it finds, then rebuilds New_ScenarioList. The properties and
 * Get methods read ScenarioList, so they rely on UpdateParameter having received a "categories"
 * key first. The privacy policy and terms data are set separately through
 * UpdatePrivacyPolicyAndTerm.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// サーバーからダウンロードしたメインのプレイを管理するゲームデータ
/// </summary>
public class MainPlayer
{
	private static MainPlayer instance; 
	public List<CategoryData> CategoryList;                 // カテゴリリスト
    /// <summary>
    /// Rebuilt at the end of every UpdateParameter call: it holds either all scenarios ordered by
    /// scenario_position, or at most the 16 newest by published_at.
    /// </summary>
    public List<ScenarioData> New_ScenarioList;             
    public List<ScenarioData> ScenarioList;                 // シナリオ詳細リスト
    public List<ScenarioData> DownloadedScenarioList = null;    //ダウンロード済みシナリオリスト
    public List<OemData> OemList;
    public AppData appData;
    public UserData userData;
	public PrivacyPolicyData privacyPolicyData;
    public TermsOfServiceData termsOfServiceData;

    public MenuInitSceneParameter MenuInitSceneParameter;

    public static MainPlayer Instance {
		get {
			// The instance is created on first access, and the constructor gives it an empty
			// UserData.
			if (instance == null) {
				instance = new MainPlayer ();
			}
			return instance;
		}
	}

	public MainPlayer(){
		userData = new UserData ();
	}

    /// <summary>
    /// scenarioOrderStatusがPaidのシナリオが存在するかを返す。
    /// 未ログインの場合はfalseを返す。
    /// </summary>
    public bool ExistPaidScenario
    {
        get
        {
            // Only this check depends on login; ExistRecommendScenario has no such check.
            if (SingletonMonoBehaviour<JSONManager> .Instance.IsLogin==false){
                return false;
            }

            // Find returns the first match or null, so a single Paid scenario is enough to make
            // the result true.
            ScenarioData tmp = ScenarioList.Find(delegate (ScenarioData item) { return (Constants.ScenarioOrderStatus)item.scenarioOrderStatus == Constants.ScenarioOrderStatus.Paid; });
            if (tmp != null)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// scenarioOrderStatusがNotPurchasedのシナリオが存在するかを返す。
    /// </summary>
    public bool ExistRecommendScenario
    {
        get
        {
            // Looks only for NotPurchased, whereas GetRecommendScenarioList takes every status
            // except Free.
            ScenarioData tmp = ScenarioList.Find(delegate (ScenarioData item) { return (Constants.ScenarioOrderStatus)item.scenarioOrderStatus == Constants.ScenarioOrderStatus.NotPurchased; });
            if (tmp != null)
            {
                return true;
            }
            return false;
        }
    }

    public void UpdateUserIdForLogin()
    {
        // An empty or null user_id leaves any previously saved id in PlayerPrefs.
        if (!string.IsNullOrEmpty(appData.user_id))
        {
            PlayerPrefs.SetString("logged_in_user_uuid", appData.user_id);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Each top-level key is optional, and a missing key leaves that field's earlier value in
    /// place. A "categories" key replaces CategoryList and ScenarioList together, so scenarios from
    /// an earlier call are dropped.
    /// </summary>
    public void UpdateParameter(object obj)
	{
		Dictionary<string, object> dic = obj as Dictionary<string, object>;

		if (dic.ContainsKey ("app")) {
			appData = new AppData (dic ["app"] as Dictionary<string, object>);
            UpdateUserIdForLogin();
		}

		if (dic.ContainsKey ("categories")) {
			CategoryList = new List<CategoryData> ();
            ScenarioList = new List<ScenarioData>();

            List<object> categories = dic ["categories"] as List<object>;
			foreach (object item in categories) {
				int categoryid = 0;
				Dictionary<string,object> dicItem = item as Dictionary<string, object>;
				// Convert.ToInt32 accepts whichever boxed numeric type the JSON parser produced.
				// The id is stamped onto each scenario in this category.
				categoryid = Convert.ToInt32(dicItem ["category_id"]);
				CategoryList.Add (new CategoryData (dicItem));

				if (dicItem.ContainsKey ("scenarios")) {
					List<object> scenarios = dicItem ["scenarios"] as List<object>;
					foreach (object scenarioItem in scenarios) {
						Dictionary<string,object> dicScenario = scenarioItem as Dictionary<string, object>;
						ScenarioList.Add (new ScenarioData (categoryid,dicScenario));
					}
				}
			}
		}

		if (dic.ContainsKey ("oems")) {
			OemList = new List<OemData> ();
			List<object> oems = dic ["oems"] as List<object>;
			foreach (object item in oems) {
				Dictionary<string,object> dicItem = item as Dictionary<string, object>;
				OemList.Add (new OemData (dicItem));
			}
		}

        // The branch is chosen by category count. With no categories, or only one,
        // New_ScenarioList is the whole list by position. For example, with three categories and
        // 40 scenarios, it becomes the 16 most recently published.
        if (CategoryList == null || CategoryList.Count <=1)
        {
            this.AscendingOrderByScenarioPosition();
        }
        else
        {
            this.DescendingOrderByScenario();

        }
    }

    /// <summary>
    /// A null argument keeps the current value, so either document can be updated alone.
    /// </summary>
    public void UpdatePrivacyPolicyAndTerm(PrivacyPolicyData privacydata, TermsOfServiceData termData)
    {
        if (privacydata != null)
        {
            privacyPolicyData = privacydata;
        }
        if (termData != null)
        {
            termsOfServiceData = termData;
        }
    }

    private void AscendingOrderByScenarioPosition()
    {
        if(this.ScenarioList != null)
        {
            //Scenarioデータに新たに追加したscenario_positionを基準に昇順に並び変えます。
            List<ScenarioData> ret = ScenarioList.OrderBy(x => x.scenario_position).ToList();

            var query = new StringBuilder(100000);
            foreach (ScenarioData s in ret)
            {
                query.AppendFormat("ソート後 scenario_position : {0}{1}{2}", s.scenario_position.ToString(), s.scenario_title , "\n");
            }
            Debug.Log(query.ToString());

            this.New_ScenarioList = ret;
        }
    }

    private void DescendingOrderByScenario()
    {        
        List<ScenarioData> ret = null;

        if (this.ScenarioList != null)
        {
            // Take(16) returns fewer items when fewer scenarios exist.
            ret = ScenarioList.OrderByDescending(x => x.published_at)    // 降順に指定
                                .Take(16)
                                .ToList();

            var query = new StringBuilder();
            foreach (ScenarioData s in ret)
            {
                query.AppendFormat("ソート後 公開日時 : {0}{1}", s.published_at.ToString(), "\n");
            }
            Debug.Log(query.ToString());

            this.New_ScenarioList = ret;
        }
    }

    /// <summary>
    /// Returns the scenarios whose category_id matches, ordered by scenario_position. The result is
    /// null when ScenarioList has not been loaded, and an empty list when the category has no
    /// scenarios.
    /// </summary>
    public List<ScenarioData> GetCategoryForScenarioList(int cateogyrid)
    {
        if(ScenarioList != null)
        {
          
            List<ScenarioData> ret = ScenarioList.Where(scenario => scenario.category_id == cateogyrid)
                             .OrderBy(x => x.scenario_position).ToList();

            foreach (ScenarioData s in ret)
            {
                Debug.Log("ソート後 公開日時 :" + s.published_at.ToString());
            }
            return ret;
        }
        return null;
    }

    /// <summary>
    /// 購入有料シナリオリストを抽出
    /// </summary>
    /// <returns></returns>
    public List<ScenarioData> GetPaidScenarioList()
    {
        if (ScenarioList != null)
        {
            // Builds a new list on each call, so changes to the result do not affect ScenarioList.
            List<ScenarioData> ret = ScenarioList.Where(item => item.scenarioOrderStatus == Constants.ScenarioOrderStatus.Paid)
                                .ToList();

            return ret;
        }
        return null;
    }

    /// <summary>
    /// レコメンドシナリオリスト（無料以外）を抽出
    /// </summary>
    /// <returns></returns>
    public List<ScenarioData> GetRecommendScenarioList()
    {
        if (ScenarioList != null)
        {
            // Includes Paid and NotPurchased scenarios alike, since any status other than Free
            // passes the filter.
            List<ScenarioData> ret = ScenarioList.Where(item => item.scenarioOrderStatus != Constants.ScenarioOrderStatus.Free)
                                .ToList();

            return ret;
        }
        return null;
    }
}
