// Stand-in for UnityEngine (engine core): Input (keys, mouse, touches, gyro) fed by the player's injected events.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; } = 0.0167f;
        /// <summary>
        /// These sensor values keep their defaults unless code in this assembly sets them, while
        /// Unity's come from the device.
        /// </summary>
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
        public Vector3 rotationRate { get; internal set; }
        public Vector3 rotationRateUnbiased { get; internal set; }
        public Vector3 gravity { get; internal set; } = new Vector3(0f, -1f, 0f);
        public Vector3 userAcceleration { get; internal set; }
    }

    public static class Input
    {
        static readonly object s_Lock = new object();
        static readonly Queue<KeyCode> s_InjectedKeys = new Queue<KeyCode>();
        static readonly Queue<Vector2> s_InjectedDrags = new Queue<Vector2>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>(), s_Held = new HashSet<KeyCode>();

        // the drag being played: frame 0 Began, 1..Steps Moved, Steps+1 Ended
        const int Steps = 4;
        static Vector2 s_Drag; static int s_DragFrame = -1;
        static Touch[] s_Touches = new Touch[0];
        static bool s_MouseHeld, s_MouseDown, s_MouseUp;
        static Vector3 s_Mouse;

        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Always true here, while Unity reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported { get { return true; } }
        /// <summary>
        /// A fixed reading of (0, 0, -1) here, while Unity returns the device accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool anyKeyDown { get { return s_Down.Count > 0 || s_MouseDown; } }

        /// <summary>
        /// Only button 0 can ever read as pressed, and only while an injected drag plays, while
        /// Unity tracks every mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }

        /// <summary>GetKeyDown (and GetKey) is true in the next frame, GetKeyUp in the frame after.</summary>
        public static void InjectKey(KeyCode key) { lock (s_Lock) s_InjectedKeys.Enqueue(key); }

        /// <summary>Plays a one-finger drag from the screen centre over a few frames (touch and mouse button 0).</summary>
        public static void InjectDrag(float dx, float dy) { lock (s_Lock) s_InjectedDrags.Enqueue(new Vector2(dx, dy)); }

        internal static void Reset()
        {
            lock (s_Lock) { s_InjectedKeys.Clear(); s_InjectedDrags.Clear(); }
            s_Down.Clear(); s_Up.Clear(); s_Held.Clear();
            s_DragFrame = -1; s_Touches = new Touch[0];
            s_MouseHeld = s_MouseDown = s_MouseUp = false;
            s_Mouse = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            gyro = new Gyroscope();
            multiTouchEnabled = true;
        }

        internal static void BeginFrame()
        {
            s_Up.Clear();
            foreach (var k in s_Held) s_Up.Add(k);
            s_Held.Clear();
            s_Down.Clear();
            lock (s_Lock)
            {
                while (s_InjectedKeys.Count > 0) { var k = s_InjectedKeys.Dequeue(); s_Down.Add(k); s_Held.Add(k); s_Up.Remove(k); }
                if (s_DragFrame < 0 && s_InjectedDrags.Count > 0) { s_Drag = s_InjectedDrags.Dequeue(); s_DragFrame = 0; }
            }
            StepDrag();
        }

        static void StepDrag()
        {
            s_MouseDown = s_MouseUp = false;
            if (s_DragFrame < 0) { s_Touches = new Touch[0]; return; }
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var step = new Vector2(s_Drag.x / Steps, s_Drag.y / Steps);
            int f = s_DragFrame;
            int moved = System.Math.Min(f, Steps);
            var pos = new Vector2(centre.x + step.x * moved, centre.y + step.y * moved);
            TouchPhase phase = f == 0 ? TouchPhase.Began : f <= Steps ? TouchPhase.Moved : TouchPhase.Ended;
            var delta = phase == TouchPhase.Moved ? step : Vector2.zero;
            s_Touches = new[] { new Touch { fingerId = 0, position = pos, rawPosition = pos, deltaPosition = delta, deltaTime = Time.unscaledDeltaTime, tapCount = 1, phase = phase, pressure = 1f } };
            s_Mouse = new Vector3(pos.x, pos.y, 0f);
            s_MouseDown = f == 0;
            s_MouseUp = phase == TouchPhase.Ended;
            s_MouseHeld = phase != TouchPhase.Ended;
            s_DragFrame = phase == TouchPhase.Ended ? -1 : f + 1;
        }
    }
}
