// Stand-in for the Unity engine's rendering types: they draw nothing and keep the values they are given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        /// <summary>Copied in and out, as in Unity.</summary>
        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set => _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public void SetFloat(string name, float value) => _floats[name] = value;
        public void SetColor(string name, Color value) => _colors[name] = value;
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public Color GetColor(string name) => _colors.TryGetValue(name, out var v) ? v : default;
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var v) ? v : null;

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            _floats.Clear(); _colors.Clear(); _textures.Clear();
            if (other == null) return;
            foreach (var p in other._floats) _floats[p.Key] = p.Value;
            foreach (var p in other._colors) _colors[p.Key] = p.Value;
            foreach (var p in other._textures) _textures[p.Key] = p.Value;
        }
    }

    /// <summary>
    /// In this stub a Renderer keeps only a property block, while Unity's Renderer also holds
    /// materials and bounds and applies the block when it draws.
    /// </summary>
    public class Renderer : Component
    {
        private MaterialPropertyBlock _block = new MaterialPropertyBlock();

        /// <summary>Fills `properties` with a copy of this renderer's block.</summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(_block);

        /// <summary>Stores a copy of `properties` (a new block, so copies made by Instantiate stay separate).</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            var block = new MaterialPropertyBlock();
            block.CopyFrom(properties);
            _block = block;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        /// <summary>
        /// This is a plain field here, while Unity's Light.intensity is a property, so reflection
        /// that looks for a property finds none.
        /// </summary>
        public float intensity = 1f;
    }
}
