/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using Facebook.Unity;

public class OvrEditorEmulation:MonoBehaviour {
}
