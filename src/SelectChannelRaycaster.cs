/*
 * Each frame casts a gaze ray from the world origin along the main camera's forward direction. If
 * the left mouse button is pressed while the ray hits a collider, the hit object is clicked.
 */
using UnityEngine;

public class SelectChannelRaycaster : MonoBehaviour
{
    #region mono methods

    private void Update()
    {
        // The ray starts at the origin, not at the camera's position.
        Ray gaze = new Ray(Vector3.zero, Camera.main.transform.forward);
        CollisionDetction(gaze);
    }

    #endregion

    #region private methods

    private void CollisionDetction(Ray gaze)
    {
        RaycastHit hit;
        bool isHit = Physics.Raycast(gaze, out hit);
        if (isHit)
        {
            GameObject gazeObject = hit.collider.gameObject;

            if (Input.GetMouseButtonDown(0))
            {
                OnSelected(gazeObject);
            }
        }
    }

    private void OnSelected(GameObject gazeObject)
    {
        // BaseButtonController is checked before ChannelDialogButton. An object with neither
        // component is ignored.
        if (gazeObject.GetComponent<BaseButtonController>() != null)
        {
            gazeObject.GetComponent<BaseButtonController>().OnClick();
        }
        else if (gazeObject.GetComponent<ChannelDialogButton>() != null)
        {
            gazeObject.GetComponent<ChannelDialogButton>().OnClick();
        }
    }

    #endregion
}
