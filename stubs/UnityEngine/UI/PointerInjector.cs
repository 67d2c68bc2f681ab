// Stand-in for the engine's pointer input (the player's click/hover/type commands), sent through ExecuteEvents.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>Clears the UI stand-in's static state (hover, IMGUI texts and injected presses); for Engine.Start.</summary>
    public static class UIStandIn
    {
        public static void Reset() { PointerInjector.Reset(); GUI.Reset(); EventSystem.ResetAll(); }
    }

    /// <summary>Drives the UI as a mouse or touch would: hover, press, release, click, typing.</summary>
    public static class PointerInjector
    {
        private static GameObject s_Hovered;

        /// <summary>What the pointer is over now (null if nothing).</summary>
        public static GameObject Hovered { get { return s_Hovered; } }

        internal static void Reset() { s_Hovered = null; }

        private static PointerEventData NewEvent()
        {
            var ev = new PointerEventData(EventSystem.current) { pointerId = -1, button = PointerEventData.InputButton.Left };
            ev.pointerEnter = s_Hovered;
            ev.pointerCurrentRaycast = new RaycastResult { gameObject = s_Hovered };
            return ev;
        }

        // Moves the hover to target: exits the old object and its parents, enters the new object and its
        // parents, both only up to (not including) the first parent they share.
        private static void MoveTo(GameObject target, PointerEventData ev)
        {
            GameObject old = s_Hovered;
            if (old == target) return;
            var oldChain = new List<Transform>();
            for (Transform t = old != null ? old.transform : null; t != null; t = t.parent) oldChain.Add(t);
            Transform common = null;
            for (Transform t = target != null ? target.transform : null; t != null && common == null; t = t.parent)
                if (oldChain.Contains(t)) common = t;
            foreach (var t in oldChain)
            {
                if (t == common) break;
                ev.hovered.Remove(t.gameObject);
                ExecuteEvents.Execute(t.gameObject, ev, ExecuteEvents.pointerExitHandler);
            }
            s_Hovered = target;
            ev.pointerEnter = target;
            ev.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            for (Transform t = target != null ? target.transform : null; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, ev, ExecuteEvents.pointerEnterHandler);
                ev.hovered.Add(t.gameObject);
            }
        }

        /// <summary>Pointer comes over go (enter events up its parents).</summary>
        public static void Enter(GameObject go) { MoveTo(go, NewEvent()); }

        /// <summary>Pointer leaves go (exit events up its parents).</summary>
        public static void Exit(GameObject go)
        {
            var ev = NewEvent();
            if (s_Hovered != null && s_Hovered == go) { MoveTo(null, ev); return; }
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, ev, ExecuteEvents.pointerExitHandler);
        }

        /// <summary>A full click on go: enter (if not already over it), down (up the parents to the first
        /// handler), up to the pressed object, then click if the pressed object is also the click handler.
        /// A Button runs onClick and a Toggle flips in their own OnPointerClick. True if anything handled it.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null) return false;
            var ev = NewEvent();
            MoveTo(go, ev);

            ev.eligibleForClick = true;
            ev.delta = Vector2.zero;
            ev.dragging = false;
            ev.pressPosition = ev.position;
            ev.pointerPressRaycast = ev.pointerCurrentRaycast;

            GameObject press = ExecuteEvents.ExecuteHierarchy(go, ev, ExecuteEvents.pointerDownHandler);
            if (press == null) press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            ev.pointerPress = press;
            ev.rawPointerPress = go;
            ev.clickCount = 1;
            ev.clickTime = Time.unscaledTime;

            if (press != null) ExecuteEvents.Execute(press, ev, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            bool clicked = false;
            if (press != null && press == clickHandler && ev.eligibleForClick)
                clicked = ExecuteEvents.Execute(press, ev, ExecuteEvents.pointerClickHandler);

            ev.eligibleForClick = false;
            ev.pointerPress = null;
            ev.rawPointerPress = null;
            return press != null || clicked;
        }

        /// <summary>Types text into go's InputField: sets text (firing onValueChanged) and ends the edit
        /// (firing onEndEdit). False if go has no InputField.</summary>
        public static bool Type(GameObject go, string text)
        {
            if (go == null) return false;
            InputField field = go.GetComponent<InputField>();
            if (field == null) return false;
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }
    }
}
