// Stand-in for Unity's Material: a named set of shader properties, held and returned; no shader runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public int renderQueue = 2000;
        // Never changed in place, only replaced, so a copy (Instantiate, the Material(Material) constructor) may share it.
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            renderQueue = source.renderQueue;
            properties = source.properties;
        }

        void Set(string name, object value) => properties = new Dictionary<string, object>(properties) { [name] = value };

        T Get<T>(string name, T fallback) => properties.TryGetValue(name, out object value) && value is T t ? t : fallback;

        public void SetColor(string name, Color value) => Set(name, value);
        public Color GetColor(string name) => Get(name, default(Color));

        public void SetFloat(string name, float value) => Set(name, value);
        public float GetFloat(string name) => Get(name, 0f);

        public void SetInt(string name, int value) => Set(name, value);
        public int GetInt(string name) => Get(name, 0);

        public void SetVector(string name, Vector4 value) => Set(name, value);
        public Vector4 GetVector(string name) => Get(name, default(Vector4));

        public void SetTexture(string name, Texture value) => Set(name, value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);

        // The offset is kept apart from the texture of the same name.
        public void SetTextureOffset(string name, Vector2 value) => Set(name + " offset", value);
        public Vector2 GetTextureOffset(string name) => Get(name + " offset", Vector2.zero);
    }
}
