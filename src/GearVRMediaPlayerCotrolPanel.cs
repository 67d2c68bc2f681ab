/*
 * Turns the assigned camera toward the panel's local position once, when the component starts.
 */
using UnityEngine;
using UnityEngine.VR;
using UnityEngine.UI;

public class GearVRMediaPlayerCotrolPanel : MonoBehaviour {
    public Camera MainCamera;

 
    void Start () {
        MainCamera.transform
            .LookAt(transform.localPosition);
    }
}
