// Stand-in for Unity's built-in components and static services (Camera, SpriteRenderer, colliders and
// Physics2D, audio, Input, Time, Screen, Debug, Application, the editor attributes): not Unity's code,
// only the members that src/ and the player call. Nothing is drawn or played; components keep the state
// that their callers set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public sealed class Sprite : Object { }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                        return camera;
                return null;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - eye.x) / UnitsPerPixel, Screen.height / 2f + (position.y - eye.y) / UnitsPerPixel, position.z - eye.z);
        }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;
    }

    public static class Physics2D
    {
        /// <summary>The first box collider of an active object that meets the circle, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            Collider2D[] all = OverlapCircleAll(point, radius);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var hits = new List<Collider2D>();
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!box.enabled)
                    continue;
                Vector2 centre = (Vector2)box.transform.position + box.offset;
                float dx = Math.Max(Math.Abs(point.x - centre.x) - box.size.x / 2f, 0f);
                float dy = Math.Max(Math.Abs(point.y - centre.y) - box.size.y / 2f, 0f);
                if (dx * dx + dy * dy <= radius * radius)
                    hits.Add(box);
            }
            return hits.ToArray();
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class LineRenderer : Component
    {
        public bool enabled = true;
        readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public sealed class Light : Behaviour { }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
    }

    /// <summary>Reads what the player set for the current frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;

        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseButtonDown;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);

        /// <summary>By the key's name, such as "w" or "escape".</summary>
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode key) && Engine.keysHeld.ContainsKey(key);

        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? Engine.scroll : 0f;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Engine.deltaTime;
        public static float time => (float)Engine.time;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => LogError($"{exception.GetType().Name}: {exception.Message}\n{exception.StackTrace}");
    }

    public static class Application
    {
        public static void Quit() => Engine.Quitting = true;
    }
}
