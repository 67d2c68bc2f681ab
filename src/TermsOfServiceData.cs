/*
 * Holds the terms-of-service title, description, timestamp and url from a parsed dictionary, plus
 * the status code passed in. It also decides whether the user must see the terms again by
 * comparing the server timestamp with the one saved under "TermsDialogTimestamp".
 * TermsOfServicePanel writes that saved value when the user agrees.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TermsOfServiceData
{
    public TermsOfServiceData(Dictionary<string, object> dictionary, int statuscode)
    {
        if (dictionary.ContainsKey("title"))
        {
            title = Convert.ToString(dictionary["title"]);
        }

        if (dictionary.ContainsKey("description"))
        {
            description = Convert.ToString(dictionary["description"]);
        }

        if (dictionary.ContainsKey("timestamp"))
        {
            timestamp = Convert.ToInt32(dictionary["timestamp"]);
        }

        if (dictionary.ContainsKey("url"))
        {
            url = Convert.ToString(dictionary["url"]);
        }

        // PlayerPrefs
        int acceptedTimestamp = 0;
        // Stored 100 and received 100 gives false; stored 100 and received 120 gives true. A
        // missing "timestamp" key leaves timestamp 0, so a stored 0 would also give false.
        if (PlayerPrefs.HasKey("TermsDialogTimestamp"))
        {
            acceptedTimestamp = PlayerPrefs.GetInt("TermsDialogTimestamp");
            if (timestamp == acceptedTimestamp)
            {
                this.HasTimeStampUpdate = false;
            }
            else
            {
                this.HasTimeStampUpdate = true;
            }
        }
        else
        {
            // Nothing stored yet means the user has never agreed, so the terms count as updated.
            this.HasTimeStampUpdate = true;
        }

        // StatusCode
        this.statusCode = statuscode;
    }

    public string title { get; private set; }

    public string description { get; private set; }

    public int timestamp { get; private set; }

    public string url { get; private set; }

    public int statusCode { get; private set; }

    public bool HasTimeStampUpdate { get; private set; }

    public override string ToString()
    {
        return string.Format("[TermsOfServiceDialogResponse: title={0}, description={1}, timestamp={2}, HasTimeStampUpdate={3}]", title, description, timestamp, HasTimeStampUpdate);
    }
}
