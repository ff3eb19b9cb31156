// Stand-in for UnityEngine.Input (Unity engine): mouse, touches, keys and acceleration fed frame by frame through Input.Simulate* calls.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        // Queued input events; exactly one is applied at the start of each following frame.
        static readonly Queue<Action> s_Queue = new Queue<Action>();
        static Vector3 s_Mouse, s_Accel = new Vector3(0, 0, -1f);
        static bool s_Held, s_Down, s_Up;
        static Vector2 s_Delta;
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static void SimulateMouseDown(Vector2 position) => s_Queue.Enqueue(() => { Move(position); s_Held = true; s_Down = true; });
        public static void SimulateMouseMove(Vector2 position) => s_Queue.Enqueue(() => Move(position));
        public static void SimulateMouseUp(Vector2 position) => s_Queue.Enqueue(() => { Move(position); s_Held = false; s_Up = true; });
        public static void SimulateKey(KeyCode key) => s_Queue.Enqueue(() => s_KeysDown.Add(key));
        // Sets the device acceleration (persisting) from the next frame on; a shake is a large value then back to (0,0,-1).
        public static void SimulateAcceleration(Vector3 value) => s_Queue.Enqueue(() => s_Accel = value);
        static void Move(Vector2 p) { s_Delta = p - (Vector2)s_Mouse; s_Mouse = p; }

        internal static void BeginFrame()
        {
            if (s_Queue.Count > 0) s_Queue.Dequeue()();
        }
        internal static void EndFrame()
        {
            s_Down = s_Up = false; s_Delta = Vector2.zero;
            s_KeysDown.Clear();
        }
        internal static void Reset() { s_Queue.Clear(); s_Mouse = Vector3.zero; s_Accel = new Vector3(0, 0, -1f); s_Held = s_Down = s_Up = false; s_KeysDown.Clear(); }

        public static Vector3 mousePosition => s_Mouse;
        public static Vector3 acceleration => s_Accel;
        /// <summary>
        /// Only button 0 can ever be held or pressed in this stub, so buttons 1 and 2 always give
        /// false; Unity reports them too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        /// <summary>
        /// The simulated mouse counts as one touch in this stub; in Unity a mouse press gives no
        /// touches.
        /// </summary>
        public static int touchCount => s_Held || s_Up ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            var ph = s_Down ? TouchPhase.Began : s_Up ? TouchPhase.Ended : s_Delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = s_Mouse, phase = ph };
        }
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
    }
}
