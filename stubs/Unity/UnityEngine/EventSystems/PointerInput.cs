// Stand-in for the Unity EventSystem's pointer dispatch (Unity UI): the host clicks or drags an object; the events
// go to the handlers of the object or its nearest parent that has them, with the pointer at its screen position.
using System;

namespace UnityEngine.EventSystems
{
    /// <summary>Stand-in only: pointer input that the host drives.</summary>
    public static class PointerInput
    {
        /// <summary>The object's position on the screen, through Camera.main.</summary>
        public static Vector2 ScreenPosition(GameObject go)
        {
            var cam = Camera.main;
            return cam == null ? new Vector2(Screen.width / 2f, Screen.height / 2f) : (Vector2)cam.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>Pointer down, up and click on the object, like a press and release over it. False when nothing handles it.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogWarning("PointerInput.Click: " + (go == null ? "no object" : go.name + " is not active"));
                return false;
            }
            var data = NewData(go, ScreenPosition(go));
            var pressed = Press(go, data);
            if (pressed == null)
            {
                return false;
            }
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (pressed == GetEventHandler<IPointerClickHandler>(go))
            {
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
            return true;
        }

        /// <summary>Press on the object, move the pointer to toScreen in equal steps over that many frames (running them),
        /// then release. Begin/drag/end drag go to the object's drag handler; once the drag began there is no click.</summary>
        public static void Drag(GameObject from, Vector2 toScreen, int frames)
        {
            if (from == null || !from.activeInHierarchy)
            {
                Debug.LogWarning("PointerInput.Drag: " + (from == null ? "no object" : from.name + " is not active"));
                return;
            }
            var start = ScreenPosition(from);
            var data = NewData(from, start);
            var pressed = Press(from, data);
            var dragTarget = GetEventHandler<IDragHandler>(from);
            frames = Math.Max(1, frames);
            for (var i = 1; i <= frames; i++)
            {
                var pos = start + (toScreen - start) * ((float)i / frames);
                Move(data, from, pos);
                if (i == 1 && dragTarget != null)
                {
                    Execute<IBeginDragHandler>(dragTarget, h => h.OnBeginDrag(data));
                    if (pressed != null && pressed != dragTarget)
                    {
                        Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                        pressed = null;
                    }
                }
                if (dragTarget != null)
                {
                    Execute<IDragHandler>(dragTarget, h => h.OnDrag(data));
                }
                EngineLoop.RunFrame();
            }
            if (pressed != null)
            {
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            }
            if (dragTarget != null)
            {
                Execute<IEndDragHandler>(dragTarget, h => h.OnEndDrag(data));
            }
        }

        private static GameObject Press(GameObject go, PointerEventData data)
        {
            var pressed = GetEventHandler<IPointerDownHandler>(go);
            if (pressed != null)
            {
                Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            }
            else
            {
                pressed = GetEventHandler<IPointerClickHandler>(go);
            }
            return pressed;
        }

        private static PointerEventData NewData(GameObject go, Vector2 position)
        {
            var data = new PointerEventData { pressEventCamera = Camera.main };
            Move(data, go, position);
            return data;
        }

        private static void Move(PointerEventData data, GameObject go, Vector2 position)
        {
            data.position = position;
            var cam = data.pressEventCamera;
            var world = cam == null ? (Vector3)position
                : cam.ScreenToWorldPoint(new Vector3(position.x, position.y, go.transform.position.z - cam.transform.position.z));
            data.pointerCurrentRaycast = new RaycastResult { gameObject = go, worldPosition = world };
        }

        private static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Length > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static T[] Handlers<T>(GameObject go)
        {
            var list = new System.Collections.Generic.List<T>();
            foreach (var c in go.Components)
            {
                var b = c as Behaviour;
                if (c is T && !c.Destroyed && (b == null || b.isActiveAndEnabled))
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        private static void Execute<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
        {
            foreach (var h in Handlers<T>(go))
            {
                try
                {
                    call(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
