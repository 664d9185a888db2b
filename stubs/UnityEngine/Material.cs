// Stand-in for Unity's Material (UnityEngine): a shader and the named properties set on it (colours,
// textures, texture offsets, floats), kept so they read back; color is the "_Color" property. A property never set
// reads as zero, as Unity gives for a property the shader lacks.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        // the renderer's own copy of a shared material
        internal Material Instance()
        {
            var copy = new Material(shader) { name = name + " (Instance)" };
            copy.colors = new Dictionary<string, Color>(colors);
            copy.textures = new Dictionary<string, Texture>(textures);
            copy.offsets = new Dictionary<string, Vector2>(offsets);
            copy.floats = new Dictionary<string, float>(floats);
            return copy;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : default(Color); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
    }
}
