// Stand-in for Lean Touch (namespace Lean, touch input): one simulated finger, driven by the host, updated at the start of each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition;
        public Vector2 LastScreenPosition;

        public Vector2 DeltaScreenPosition
        {
            get { return ScreenPosition - LastScreenPosition; }
        }

        public Ray GetRay(Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            return camera.ScreenPointToRay(ScreenPosition);
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerUp;

        private enum Command
        {
            Down,
            Move,
            Up
        }

        private static readonly Queue<KeyValuePair<Command, Vector2>> Commands = new Queue<KeyValuePair<Command, Vector2>>();
        private static LeanFinger finger;

        // Host-facing: each queued command takes effect at the start of a later frame, one command per frame.
        public static void SimulateDown(Vector2 screenPosition)
        {
            Enqueue(Command.Down, screenPosition);
        }

        public static void SimulateMove(Vector2 screenPosition)
        {
            Enqueue(Command.Move, screenPosition);
        }

        public static void SimulateUp()
        {
            Enqueue(Command.Up, Vector2.zero);
        }

        private static void Enqueue(Command command, Vector2 position)
        {
            Commands.Enqueue(new KeyValuePair<Command, Vector2>(command, position));
            EngineLoop.BeforeFrame -= BeforeFrame;
            EngineLoop.BeforeFrame += BeforeFrame;
        }

        private static void BeforeFrame()
        {
            if (finger != null) finger.LastScreenPosition = finger.ScreenPosition;
            if (Commands.Count == 0) return;
            var command = Commands.Dequeue();
            if (command.Key == Command.Down && finger == null)
            {
                finger = new LeanFinger { ScreenPosition = command.Value, LastScreenPosition = command.Value };
                Raise(OnFingerDown, finger);
            }
            else if (command.Key == Command.Move && finger != null)
            {
                finger.ScreenPosition = command.Value;
            }
            else if (command.Key == Command.Up && finger != null)
            {
                var up = finger;
                finger = null;
                Raise(OnFingerUp, up);
            }
        }

        // Each handler on its own, as a throwing handler is logged and the others still run.
        private static void Raise(Action<LeanFinger> handlers, LeanFinger f)
        {
            if (handlers == null) return;
            foreach (Action<LeanFinger> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(f);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Host/test-facing: no finger, no queued commands, no handlers; for EngineLoop.Reset.
        public static void Reset()
        {
            Commands.Clear();
            finger = null;
            OnFingerDown = null;
            OnFingerUp = null;
        }

        // The finger's movement over the last frame, as world points at that distance from the camera.
        public static Vector3 GetDeltaWorldPosition(float distance, Camera camera = null)
        {
            if (finger == null) return Vector3.zero;
            if (camera == null) camera = Camera.main;
            var now = camera.ScreenToWorldPoint(new Vector3(finger.ScreenPosition.x, finger.ScreenPosition.y, distance));
            var last = camera.ScreenToWorldPoint(new Vector3(finger.LastScreenPosition.x, finger.LastScreenPosition.y, distance));
            return now - last;
        }
    }
}
