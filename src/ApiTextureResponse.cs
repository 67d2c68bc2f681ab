using UnityEngine;

/// <summary>
/// API `response`.
/// </summary>
public class ApiTextureResponse : ApiResponse
{
}
