// Stand-in for Unity's render assets: textures, sprites, meshes and materials that only hold what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }

        /// <summary>Host-facing: the material of the last Graphics.Blit into this one.</summary>
        public Material BlitMaterial { get; internal set; }
    }

    public class Sprite : Object
    {
        public Sprite() { }
    }

    public class Mesh : Object
    {
        public Mesh() { }
    }

    /// <summary>Keeps the properties set on it; no shader behind it.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Renderer owner;   // set on a copy Renderer.material made for that renderer only

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out object v) && v is float f ? f : 0f; }

        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out object v) && v is Color c ? c : default; }

        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? v as Texture : null; }
    }
}
