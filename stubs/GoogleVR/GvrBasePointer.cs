// Stand-in for Google VR: GvrBasePointer, a gaze pointer fed each frame by what Physics.Raycast (the player's gaze) hits.
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class GvrBasePointer : MonoBehaviour
{
    GameObject m_Target;

    /// <summary>How far the pointer reaches; at 0 or less it hits nothing.</summary>
    public abstract float MaxPointerDistance { get; }

    public abstract void OnPointerEnter(RaycastResult raycastResult, bool isInteractive);
    public abstract void OnPointerHover(RaycastResult raycastResult, bool isInteractive);
    public abstract void OnPointerExit(GameObject previousObject);
    public abstract void OnPointerClickDown();
    public abstract void OnPointerClickUp();
    public abstract void GetPointerRadius(out float enterRadius, out float exitRadius);

    protected virtual void Start() { }

    /// <summary>
    /// Casts along this object's forward (the camera's, for a reticle under it) and reports enter, hover and
    /// exit; the Cardboard trigger (a screen touch) gives click down and up.
    /// </summary>
    protected virtual void Update()
    {
        GameObject hitObject = null;
        RaycastResult result = default(RaycastResult);
        float reach = MaxPointerDistance;
        RaycastHit hit;
        if (reach > 0 && Physics.Raycast(new Ray(transform.position, transform.forward), out hit, reach) && hit.collider != null)
        {
            hitObject = hit.collider.gameObject;
            result.gameObject = hitObject;
            result.distance = hit.distance;
            result.worldPosition = hit.point;
            result.worldNormal = hit.normal;
        }

        if (m_Target != null && m_Target != hitObject)
        {
            var previous = m_Target;
            m_Target = null;
            OnPointerExit(previous);
        }
        if (hitObject != null)
        {
            bool interactive = IsInteractive(hitObject);
            if (m_Target == null)
            {
                m_Target = hitObject;
                OnPointerEnter(result, interactive);
            }
            else
            {
                OnPointerHover(result, interactive);
            }
        }

        if (Input.GetMouseButtonDown(0)) OnPointerClickDown();
        if (Input.GetMouseButtonUp(0)) OnPointerClickUp();
    }

    static bool IsInteractive(GameObject target)
    {
        foreach (var c in target.GetComponents<Component>())
            if (c is IEventSystemHandler) return true;
        return false;
    }
}
