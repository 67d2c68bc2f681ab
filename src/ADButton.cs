/*
 * Lays out and drives ray-selected menu buttons. The instance named Item1 arranges every child of
 * Bookmark and Bookmark2 on an arc at startup. Every instance starts or stops the shared progress
 * circle as the ray hits or leaves it. SetEnable and SetDisable switch the sprite, the Text
 * child's mesh and the collider together.
 */
using UnityEngine;
using System.Collections;
using System;
using UniRx;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine.UI;

public class ADButton : ObjectHandler
{
    private bool isVisible = false;
    private OutlineTextMesh outlineTextMesh;
    private TextMesh textMesh;
    public string url;
    public Constants.HitButtonType hitType;

    void Start ()
    {
        // Only this one instance runs the layout, so the items are placed once rather than once
        // per button.
        if (transform.name == "Item1") {
            float distance = 5.50f;
            float degrees = 60;
            IList<GameObject> OrderedSelectingList = new List<GameObject> ();
            foreach (Transform items in GameObject.Find ("Bookmark").transform) {
                OrderedSelectingList.Add (items.gameObject);
            }
            foreach (Transform items in GameObject.Find ("Bookmark2").transform) {
                OrderedSelectingList.Add (items.gameObject);
            }
            for (int i = 0; i < OrderedSelectingList.Count; i++) {
                // Since i is always below Count, i % Count equals i, so angleUnits reduces to 47.5
                // - 12.5*i + 25*(Count/2) with integer division, and each next item moves 12.5
                // units.
                float stepOffset = ((i % OrderedSelectingList.Count) * 12.5f) - 12.5f;
                float angleUnits = degrees + stepOffset - 25f * (i - OrderedSelectingList.Count / 2);
                // Units map to a fraction of a turn as units/4.5/64, so 12.5 units is about 15.6
                // degrees; with four items, i = 0 gives 97.5 units, about 122 degrees.
                float angle = 2 * Mathf.PI * ((angleUnits / 4.50f) / 64);
                GameObject ADItem = OrderedSelectingList [i];
                // The circle has radius distance and its centre sits at x 0, z -2.5, with every
                // item at height -2.5.
                ADItem.transform.position = new Vector3 (Mathf.Cos (angle) * distance, -2.5f, Mathf.Sin (angle) * distance - 2.5f);
                GameObject target = GameObject.Find ("LowerList");
                ADItem.transform.LookAt (target.transform);
                var rot = Quaternion.LookRotation (MenuContext.Instance.MainCamera.transform.position - ADItem.transform.position).eulerAngles;
                // After the item faces LowerList, its pitch is replaced by the camera-facing pitch
                // plus 90, and it is turned 180 degrees about its own y axis.
                ADItem.transform.Rotate (-ADItem.transform.eulerAngles.x + rot.x + 90, 180, 0);

            }
        }
    }

    public void HitRay ()
    {
        ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu> ();
        // Progress starts only while the first child is drawn, and the hit type is set before the
        // circle starts.
        if (transform.GetChild (0).GetComponent<Renderer> ().enabled) {
            progressCircle.SetNextHitType (hitType);
            progressCircle.StartProgress (transform.gameObject, null);
        }
    }

    public void HitCancel ()
    {
        ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu> ();
        // This stops the circle without checking, unlike HitBtnCancel, which first checks for a
        // missing or idle circle.
        progressCircle.StopProgress ();
    }

    public void HitBtnCancel ()
    {
        ProgressCircleforMenu progressCircle = MenuContext.Instance.GetProgressCircle<ProgressCircleforMenu> ();
        if (progressCircle != null && progressCircle.isRunning) {
            progressCircle.StopProgress ();
        }
    }

    public void OpenURL ()
    {
        Application.OpenURL (url);
    }

    public void SetEnable ()
    {
        transform.GetComponent<SpriteRenderer> ().enabled = true;
        transform.Find ("Text").GetComponent<MeshRenderer> ().enabled = true;

        // Shown again, so the collider is re-enabled.
        isVisible = true;
        transform.GetComponent<BoxCollider> ().enabled = true;
    }

    public void SetDisable ()
    {
        transform.GetComponent<SpriteRenderer> ().enabled = false;
        transform.Find ("Text").GetComponent<MeshRenderer> ().enabled = false;
        transform.GetComponent<BoxCollider> ().enabled = false;
        isVisible = false;
    }

    private void changeAlpha (float alpha)
    {
        outlineTextMesh.outlineColor = new Color (0, 0, 0, alpha);
        textMesh.color = new Color (1, 1, 1, alpha);
        Color c = transform.GetComponent<SpriteRenderer> ().color;
        c.a = alpha;
        transform.GetComponent<SpriteRenderer> ().color = c;
    }
}
