// A plain stand-in for the Unity engine: bodies, colliders, input, camera, sound, sprites, the
// application and scene loading. Only what the game's scripts, the example and the tests call.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Moved by its velocity each frame unless kinematic; no gravity and no collision detection.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
        }
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>Stands as the point at its object's position.</summary>
    public class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
        public Vector2 ClosestPoint(Vector2 position) => transform.position;
    }

    public class PolygonCollider2D : Collider2D { }

    /// <summary>A contact as the host delivers it: the other object and the relative velocity.</summary>
    public class Collision2D
    {
        public GameObject gameObject;
        public Vector2 relativeVelocity;

        public Collision2D(GameObject other, Vector2 relativeVelocity)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Engine.objects.Where(g => g.activeSelf && (layerMask >> g.layer & 1) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>())
                .Where(c => c.enabled && (c.ClosestPoint(point) - point).magnitude <= radius).ToArray();
    }

    /// <summary>The pointer and touches, set by the host; a press and the touches last one frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static int pressedButton = -1;
        public static Touch[] touches = Array.Empty<Touch>();

        public static bool GetMouseButtonDown(int button) => button == pressedButton;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Clear()
        {
            pressedButton = -1;
            touches = Array.Empty<Touch>();
        }
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Moved }

    /// <summary>An orthographic camera looking along z, sized in pixels by the host.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth, pixelHeight;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is not null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * unit, (position.y - pixelHeight / 2f) * unit, position.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    /// <summary>Blank placeholder.</summary>
    public class AudioClip : Object { }

    /// <summary>Blank placeholder.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class LineRenderer : Component
    {
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public static class Application
    {
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>Makes the scene active and destroys every object that DontDestroyOnLoad does not keep.</summary>
        public static void LoadScene(string sceneName)
        {
            active.name = sceneName;
            foreach (var g in Engine.objects.Where(g => !g.kept).ToList()) Engine.Remove(g);
        }
    }
}
