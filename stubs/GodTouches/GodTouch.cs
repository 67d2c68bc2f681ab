// Stand-in for GodTouches: GodTouch (phase and position of the first touch, or of the left mouse button) and GodPhase.
using UnityEngine;

namespace GodTouches
{
    public enum GodPhase { None = -1, Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public static class GodTouch
    {
        public static GodPhase GetPhase()
        {
            if (Input.touchCount > 0)
            {
                switch (Input.GetTouch(0).phase)
                {
                    case TouchPhase.Began: return GodPhase.Began;
                    case TouchPhase.Moved: return GodPhase.Moved;
                    case TouchPhase.Stationary: return GodPhase.Stationary;
                    case TouchPhase.Ended: return GodPhase.Ended;
                    default: return GodPhase.Canceled;
                }
            }
            if (Input.GetMouseButtonDown(0)) return GodPhase.Began;
            if (Input.GetMouseButtonUp(0)) return GodPhase.Ended;
            if (Input.GetMouseButton(0)) return GodPhase.Moved;
            return GodPhase.None;
        }

        public static Vector3 GetPosition()
        {
            if (Input.touchCount > 0)
            {
                Vector2 p = Input.GetTouch(0).position;
                return new Vector3(p.x, p.y, 0f);
            }
            return Input.mousePosition;
        }
    }
}
