/*
 * An empty class that holds no data and has only a parameterless constructor.
 */
using UnityEngine;
using UnityEngine.Networking;


public class ApiResponse
{
    public ApiResponse()
    {
    }
}
