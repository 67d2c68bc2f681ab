/*
 * Reads an optional message and numeric code from a parsed response dictionary; a missing key
 * leaves message null or code 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NormalResponse
{
    public NormalResponse(Dictionary<string, object> dictionary)
    {
        if (dictionary.ContainsKey("message"))
        {
            message = Convert.ToString(dictionary["message"]);
        }

        if (dictionary.ContainsKey("code"))
        {
            // Convert.ToInt32 accepts boxed numbers or numeric strings and throws on text that is
            // not a number.
            code = Convert.ToInt32(dictionary["code"]);
        }
    }

    public string message { get; private set; }

    public int code { get; private set; }

    public override string ToString()
    {
        return string.Format("TermsOfServiceResponse: message={0}, code={1}]", message, code);
    }
}
