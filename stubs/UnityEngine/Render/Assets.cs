// Stand-in for Unity's render assets: textures, sprites, meshes and materials that only hold what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture() { }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }

        /// <summary>Host-facing: the texture and material of the last Graphics.Blit into this one.</summary>
        public Texture BlitSource { get; internal set; }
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

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out object v) && v is float f ? f : 0f; }

        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out object v) && v is Color c ? c : default; }

        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? v as Texture : null; }
    }
}
