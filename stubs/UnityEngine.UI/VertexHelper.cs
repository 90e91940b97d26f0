// Stand-in for UnityEngine.UI.VertexHelper: the vertex list of a UI mesh (kept as a plain list of UIVertex;
// the stream is the vertices in the order they were added).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();

        public VertexHelper()
        {
        }

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public void AddVert(UIVertex v)
        {
            m_Vertices.Add(v);
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(m_Vertices);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Vertices[i] = vertex;
        }
    }
}
