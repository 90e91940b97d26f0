// Stand-in for UnityEngine.UI.BaseMeshEffect: a component that edits the vertices of a UI element's mesh.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
