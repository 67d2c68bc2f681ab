/*
 * Holds a request path constant and empty request and response types; GetColumn returns a new
 * empty dictionary on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public class TrackingPositionAPI
{
	public class Request
	{
		public const string Path = "postions";

	}

	public class Response
	{

	}


	public TrackingPositionAPI()
	{
	}


	public Dictionary<string , string> GetColumn(){
		return new Dictionary<string, string>();
	}
}
