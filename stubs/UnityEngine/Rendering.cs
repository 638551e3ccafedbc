// Stand-in for the Unity engine's drawn and heard things: they hold their state only; nothing is drawn or played,
// and UI text is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// The first active, enabled camera in the scene.
        /// </summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
        }

        /// <summary>
        /// The perspective ray from the camera through a screen point (pixels, from the bottom left).
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            var local = new Vector3((2 * pos.x / Screen.width - 1) * tan * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out var value) ? (Color)value : Color.black;
        public float GetFloat(string name) => properties.TryGetValue(name, out var value) ? (float)value : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        private bool ownMaterials;

        /// <summary>
        /// The renderer's own copies of its materials, made on first read.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray();
                    ownMaterials = true;
                }
                return sharedMaterials;
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Drops the trail's points; none are kept, as nothing is drawn.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetTrigger(string name) => parameters[name] = 1;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => GetFloat(name) != 0;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var value) ? value : 0;
    }

    public class ParticleSystem : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Each change of its text is printed as "object name: text".
    /// </summary>
    public class Text : Behaviour
    {
        private string value;

        public string text
        {
            get { return value; }
            set
            {
                if (value != this.value)
                {
                    Console.WriteLine(gameObject.name + ": " + value);
                }
                this.value = value;
            }
        }
    }

    public class Image : Behaviour
    {
        public Material material = new Material();
    }
}
