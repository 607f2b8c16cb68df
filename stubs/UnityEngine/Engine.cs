// Stand-in for Unity: logging, time, input, camera, renderers, saves and JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    /// <summary>The host sets the pointer, the scroll and the held buttons.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                // Ignores tags and the enabled flag, unlike Unity, which wants an enabled camera
                // tagged MainCamera.
                foreach (GameObject go in GameObject.scene)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && go.activeInHierarchy) return camera;
                }
                return null;
            }
        }

        /// <summary>Here a screen point is a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam, pivot, rotation and scale and always returns true; Unity projects
            // through the camera and can return false.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never null here; Unity returns null for an unknown shader.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Shader shader) { }
    }

    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
        public string sortingLayerName;
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public float startWidth;
        public float endWidth;
        public Color startColor;
        public Color endColor;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                while (positions.Count < value) positions.Add(new Vector3());
                if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class SpriteRenderer : Renderer
    {
        public Vector2 size;
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "SaveData");
    }

    /// <summary>Public fields to and from JSON, as Unity's JsonUtility does.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Indented, with properties included; Unity writes compact JSON of fields only.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }
}
