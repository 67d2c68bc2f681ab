/*
 * Builds one scenario record from a parsed dictionary, where every key is optional and an absent
 * key leaves the property at its default. Two values are derived rather than copied. The delivery
 * mode comes from download_only when that key exists, otherwise from scenario_delivery_method. The
 * order status comes from scenario_order_status when it is a defined enum value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScenarioData {
    /// <summary>
    /// The category id comes from the caller, not from the dictionary.
    /// </summary>
    public ScenarioData(int categoryid, Dictionary<string, object> dictionary) {
        category_id = categoryid;

        if (dictionary.ContainsKey("scenario_id")) {
            scenario_id = Convert.ToString(dictionary["scenario_id"]);
        }

        if (dictionary.ContainsKey("scenario_title")) {
            scenario_title = Convert.ToString(dictionary["scenario_title"]);
        }

        if (dictionary.ContainsKey("scenario_description")) {
            scenario_description = Convert.ToString(dictionary["scenario_description"]);
        }

        if (dictionary.ContainsKey("scenario_position")) {
            scenario_position = Convert.ToInt32(dictionary["scenario_position"]);
        }

        if (dictionary.ContainsKey("scenario_thumbnail_url")) {
            scenario_thumbnail_url = Convert.ToString(dictionary["scenario_thumbnail_url"]);
        }
        
        if (dictionary.ContainsKey("scenario_share_url")) {
            scenario_share_url = Convert.ToString(dictionary["scenario_share_url"]);
        }
		
		if (dictionary.ContainsKey("scenario_large_thumbnail_url")) {
			scenario_large_thumbnail_url = Convert.ToString(dictionary["scenario_large_thumbnail_url"]);
		}

		// Tracks whether the key exists, because an absent download_only must be told apart from a
		// present false.
		bool isDownloadOnlyContains = false;
		if (dictionary.ContainsKey("download_only")) {
			isDownloadOnlyContains = true;
			download_only = Convert.ToBoolean(dictionary["download_only"]);
		}

		if (dictionary.ContainsKey("scenario_delivery_method")) {
			scenario_delivery_method = Convert.ToInt32 (dictionary ["scenario_delivery_method"]);
		}

		if (dictionary.ContainsKey("scenario_file_size")) {
			scenario_file_size = Convert.ToInt64(dictionary["scenario_file_size"]);
		}

		// download_only true gives Download and false gives DownloadAndStreaming. Without the key,
		// the numeric method is used instead.
		if (isDownloadOnlyContains) {
			if (download_only) {
				scenarioDelivery = Constants.ScenarioDelivery.Download;
			} else {
				scenarioDelivery = Constants.ScenarioDelivery.DownloadAndStreaming;
			}
		} else {
			// When scenario_delivery_method is also absent it is 0, so the result depends on
			// whether 0 is a defined ScenarioDelivery value. An undefined value logs an error and
			// leaves scenarioDelivery at its default.
			if (Enum.IsDefined (typeof(Constants.ScenarioDelivery), scenario_delivery_method)) {
				scenarioDelivery = (Constants.ScenarioDelivery)scenario_delivery_method;
			} else {
				Debug.LogError ("scenarioDelivery cast error");
			}
		}

        // itemList stays null when "items" is absent. When present, it must be a List<object>
        // whose entries are dictionaries, each turned into a ContentsData in order.
        if (dictionary.ContainsKey("items")) {
            itemList = new List<ContentsData>();
            List<object> itemArray = dictionary["items"] as List<object>;
            foreach (var entry in itemArray) {
                var item = entry as Dictionary<string, object>;
                itemList.Add(new ContentsData(item));
            }
        }

        if (dictionary.ContainsKey("published_at")) {
            published_at = Convert.ToDateTime(dictionary["published_at"]);
        }

        if (dictionary.ContainsKey("scenario_duration")) {
            scenario_duration = Convert.ToInt32(dictionary["scenario_duration"]);
        }

		if (dictionary.ContainsKey("scenario_order_status")) {
			scenario_order_status = Convert.ToInt32 (dictionary ["scenario_order_status"]);
		}

		// Runs even without the key, checking the default 0. An undefined value logs and leaves
		// scenarioOrderStatus at its default.
		if (Enum.IsDefined (typeof(Constants.ScenarioOrderStatus), scenario_order_status)) {
			scenarioOrderStatus = (Constants.ScenarioOrderStatus)scenario_order_status;
		} else {
			Debug.LogError ("ScenarioOrderStatus parse error");
		}
    }
		
    public int category_id { get; private set; }
    public string scenario_id { get; private set; }
    public string scenario_title { get; private set; }
    public string scenario_description { get; private set; }
    public string scenario_thumbnail_url { get; private set; }
	public string scenario_large_thumbnail_url { get; private set; }
    public int scenario_position { get; private set; }
    public string scenario_share_url { get; private set; }
    public DateTime published_at { get; private set; }
    public int scenario_duration { get; private set; }
	public long scenario_file_size { get; private set; }

	public Constants.ScenarioDelivery scenarioDelivery { get; private set; }
	public Constants.ScenarioOrderStatus scenarioOrderStatus { get; private set; }

	/// <summary>
	/// Raw values kept private; callers read the derived scenarioDelivery and scenarioOrderStatus
	/// instead.
	/// </summary>
	private bool download_only;
	private int scenario_delivery_method;
	private int scenario_order_status;

    public List<ContentsData> itemList;
    public int order;
    public long size;
}
