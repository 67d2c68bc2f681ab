/*
 * Base component whose empty virtual tap and click hooks subclasses override; hits are passed by
 * reference.
 */
using UnityEngine;

public class TapBehaviour : MonoBehaviour
{
    public virtual void TapDown(ref RaycastHit hit)
    {
    }
    public virtual void TapUp(ref RaycastHit hit)
    {
    }

    public virtual void Click()
    {

    }

}
