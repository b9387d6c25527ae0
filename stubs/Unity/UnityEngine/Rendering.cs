// Stand-in for UnityEngine renderers and assets (Unity engine): Renderer, SpriteRenderer, Sprite, Material, Shader,
// ParticleSystem, Animator. They hold their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object
    {
        /// <summary>Stand-in only: a blank sprite with this name (sprite names are read as data).</summary>
        public Sprite(string name)
        {
            this.name = name;
        }

        public Sprite() : this("Sprite")
        {
        }
    }

    public sealed class Shader : Object
    {
        private Shader(string name)
        {
            this.name = name;
        }

        /// <summary>Always a shader (the stand-in has every shader).</summary>
        public static Shader Find(string name)
        {
            return new Shader(name);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            name = shader == null ? "Material" : shader.name;
        }

        public void SetFloat(string name, float value)
        {
            _values[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _values[name] = value;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public void Play(bool withChildren = true)
        {
        }

        public void Clear(bool withChildren = true)
        {
        }
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }
    }
}
