// Stand-in for Unity's plain asset types: TextAsset, Sprite, Texture/Texture2D, Material, Shader.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text => m_Text;

        public byte[] bytes => Encoding.UTF8.GetBytes(m_Text);

        public override string ToString() => m_Text;
    }

    public class Texture : Object
    {
        public int width { get; set; } = 100;
        public int height { get; set; } = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A blank sprite: only its name (the asset's file name) tells which picture it stands for.</summary>
    public class Sprite : Object
    {
        public Sprite() { }

        internal Sprite(string name) { this.name = name; }

        public Texture2D texture { get; internal set; }

        public Rect rect => new Rect(0, 0, 100, 100);

        public float pixelsPerUnit => 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture != null ? texture.name : "" };

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; color = source != null ? source.color : Color.white; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
}
