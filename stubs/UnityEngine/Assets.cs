// Stand-in for Unity's plain asset types: TextAsset, Sprite.

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text => m_Text;

        public override string ToString() => m_Text;
    }

    /// <summary>A blank sprite: only its name (the asset's file name) tells which picture it stands for.</summary>
    public class Sprite : Object
    {
        public Sprite() { }

        internal Sprite(string name) { this.name = name; }
    }
}
