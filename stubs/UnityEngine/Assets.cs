// Stand-in for UnityEngine's asset types (the engine is not available here): sprites, materials,
// fonts and text assets are plain named objects holding their data; nothing is drawn.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite(string name, Rect rect = default)
        {
            this.name = name;
            this.rect = rect;
        }

        public Rect rect { get; private set; }
    }

    // Shader properties are kept by name.
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material()
        {
        }

        public Material(string name)
        {
            this.name = name;
        }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text ?? string.Empty;
        }

        public string text { get; private set; }

        // The text as UTF-8.
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
    }
}
