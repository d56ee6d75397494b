// Stand-in for the Unity engine: time, input, files, physics, navigation, rendering and scenes, as plain as the scripts allow.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class Tooltip : Attribute
    {
        public Tooltip(string tooltip)
        {
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        private static string folder = Path.Combine(AppContext.BaseDirectory, "Data");

        // A folder on this machine for the game's files; the host may point it elsewhere
        public static string dataPath
        {
            get => Directory.CreateDirectory(folder).FullName;
            set => folder = value;
        }

        public static event Action quitting;

        public static void Quit()
        {
            // Unlike Unity, which shuts the player down, this stub only raises quitting and does
            // not itself end the process.
            quitting?.Invoke();
        }
    }

    // Kept in a file of the data folder, so that they are there at the next start
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.dataPath, "PlayerPrefs.txt");

        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static string GetString(string key) => Read().GetValueOrDefault(key, "");

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The host registers the assets by their path
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.GetValueOrDefault(path);
    }

    public enum KeyCode { None, Space, Alpha1, Alpha2, Alpha3, Alpha4, Mouse0, Mouse1, Mouse2 }

    // The host sets the keys, buttons and pointer before each frame
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> previous = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    // A plain top-down camera: each screen pixel looks straight down
    public class Camera : Behaviour
    {
        public const float UnitsPerPixel = 0.05f, Width = 800, Height = 600;

        public static Camera current { get; private set; }

        public static void SetupCurrent(Camera cur)
        {
            current = cur;
        }

        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position + new Vector3(pos.x - Width / 2, 0, pos.y - Height / 2) * UnitsPerPixel, new Vector3(0, -1, 0));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = (position - transform.position) / UnitsPerPixel;
            return new Vector3(offset.x + Width / 2, offset.z + Height / 2, 0);
        }
    }

    // A sphere around its object's position
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        private void Update()
        {
            // Unlike Unity, which also applies gravity and resolves collisions in its physics
            // step, this stub only moves the object by its velocity each frame.
            transform.position += velocity * Time.deltaTime;
        }
    }

    public static class Physics
    {
        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        internal static bool Ignored(int layer1, int layer2) => ignored.Contains((layer1, layer2));

        // Hits the nearest collider on the ray, or else the ground at height 0
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Unlike Unity, which reports only hits on colliders, this stub also counts the ground
            // plane at height 0 as a hit even where no collider is, and tests every collider as a
            // sphere of its radius.
            float distance = ray.direction.y < 0 ? -ray.origin.y / ray.direction.y : Mathf.Infinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 toCentre = c.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                Vector3 aside = toCentre - ray.direction * along;
                float inside = c.radius * c.radius - Vector3.Dot(aside, aside);
                if (inside >= 0 && along - MathF.Sqrt(inside) >= 0) distance = Math.Min(distance, along - MathF.Sqrt(inside));
            }
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance };
            return distance < Mathf.Infinity;
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
    }

    // Moves straight toward its destination on the ground, at its speed, turning at its angular speed
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120, acceleration = 8, stoppingDistance;
        public bool autoBraking = true;
        private Vector3? target;

        public Vector3 velocity { get; private set; }
        /// <summary>
        /// Unlike Unity, which plans a path over the navmesh, accelerates and measures
        /// remainingDistance along that path, this stub never has a path pending, ignores
        /// acceleration and autoBraking, and measures a straight line on the ground.
        /// </summary>
        public bool pathPending => false;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = value;
        }

        public float remainingDistance => Flat(destination - transform.position).magnitude;

        private static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            target = null;
            return true;
        }

        private void Update()
        {
            Vector3 way = Flat(destination - transform.position);
            velocity = way.magnitude > stoppingDistance ? way.normalized * speed : Vector3.zero;
            if (velocity.magnitude == 0) return;
            transform.position += way.magnitude < speed * Time.deltaTime ? way : velocity * Time.deltaTime;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(way), angularSpeed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static Scene active;

        // The host registers the scenes by name, in build order
        public static void Register(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static Scene GetActiveScene() => active;

        // Ends what is not kept, builds the scene and tells the kept objects
        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(scene => scene.name == sceneName);
            foreach (GameObject go in Engine.objects) if (!go.transform.root.gameObject.keep) Engine.Remove(go);
            Engine.objects.RemoveAll(go => go.destroyed);
            GameObject[] kept = Engine.objects.ToArray();
            active = new Scene { name = sceneName };
            Engine.Load(() =>
            {
                scenes[index].build();
                return null;
            });
            foreach (GameObject go in kept) foreach (Component c in go.components.ToArray()) c.Send("OnLevelWasLoaded", index);
        }
    }
}
