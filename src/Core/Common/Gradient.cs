/*
 * Mesh effect that tints a UI graphic's vertices with a colour gradient along X or Y. ModifyMesh
 * finds the minimum and maximum coordinate over the vertex stream and maps each vertex to a 0–1
 * position across that span, minus Offset. It samples EffectGradient at that point and combines
 * the result with the vertex's existing colour using BlendMode. Any GradientType other than
 * Horizontal or Vertical leaves the mesh untouched.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/UGUI_Gradient")]
    public class Gradient : BaseMeshEffect
    {
        [SerializeField]
        private GradientType _gradientType;

        [SerializeField, Range(-1, 1)]
        private float _offset = 0f;

        [SerializeField]
        private Blend _blendMode = Blend.Multiply;

        /// <summary>
        /// Defaults to black at the start edge and white at the end edge.
        /// </summary>
        [SerializeField]
        private UnityEngine.Gradient _effectGradient = new UnityEngine.Gradient
        {
            colorKeys = new GradientColorKey[] {
            new GradientColorKey( Color.black, 0f ),
            new GradientColorKey( Color.white, 1f )
            }
        };

        public UnityEngine.Gradient EffectGradient
        {
            get { return _effectGradient; }
            set { _effectGradient = value; }
        }

        public Blend BlendMode
        {
            get { return _blendMode; }
            set { _blendMode = value; }
        }

        public GradientType GradientType
        {
            get { return _gradientType; }
            set { _gradientType = value; }
        }

        public float Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public override void ModifyMesh(VertexHelper helper)
        {
            // Skips work when the component is inactive or the graphic produced no vertices, which
            // also keeps the index 0 reads below in range.
            if (!IsActive() || helper.currentVertCount == 0)
                return;

            List<UIVertex> _vertexList = new List<UIVertex>();
            // The triangle stream is used only to measure the extent. Colours are written back
            // vertex by vertex through PopulateUIVertex and SetUIVertex.
            helper.GetUIVertexStream(_vertexList);

            int _vertexCount = _vertexList.Count;

            switch (GradientType)
            {
                case GradientType.Horizontal:
                    {
                        float minPosition = _vertexList[0].position.x;
                        float maxPosition = _vertexList[0].position.x;

                        float currentPosition = 0f;
                        for (int i = _vertexCount - 1; i >= 1; i--)
                        {
                            currentPosition = _vertexList[i].position.x;

                            if (currentPosition > maxPosition)
                                maxPosition = currentPosition;
                            else if (currentPosition < minPosition)
                                minPosition = currentPosition;
                        }

                        // Reciprocal of the width, so each vertex needs one multiply. Example:
                        // vertices spanning x from -50 to 50 give 0.01. A vertex at x=0 then
                        // samples the gradient at 0.5 with Offset 0, or at 0.25 with Offset 0.25.
                        float oneDevideByWidth = 1f / (maxPosition - minPosition);

                        UIVertex _uiVertex = new UIVertex();
                        for (int i = 0; i < helper.currentVertCount; i++)
                        {
                            helper.PopulateUIVertex(ref _uiVertex, i);

                            _uiVertex.color = BlendColor(_uiVertex.color, EffectGradient.Evaluate((_uiVertex.position.x - minPosition) * oneDevideByWidth - Offset));

                            helper.SetUIVertex(_uiVertex, i);
                        }
                        break;
                    }
                case GradientType.Vertical:
                    {
                        float minPosition = _vertexList[0].position.y;
                        float maxPosition = _vertexList[0].position.y;

                        float currentPosition = 0f;
                        for (int i = _vertexCount - 1; i >= 1; i--)
                        {
                            currentPosition = _vertexList[i].position.y;

                            if (currentPosition > maxPosition)
                                maxPosition = currentPosition;
                            else if (currentPosition < minPosition)
                                minPosition = currentPosition;
                        }

                        // Same mapping as the horizontal case but using y, so the lowest vertices
                        // sample the gradient's start and the highest sample its end.
                        float oneDevideByHeight = 1f / (maxPosition - minPosition);

                        UIVertex _uiVertex = new UIVertex();
                        for (int i = 0; i < helper.currentVertCount; i++)
                        {
                            helper.PopulateUIVertex(ref _uiVertex, i);

                            _uiVertex.color = BlendColor(_uiVertex.color, EffectGradient.Evaluate((_uiVertex.position.y - minPosition) * oneDevideByHeight - Offset));

                            helper.SetUIVertex(_uiVertex, i);
                        }
                        break;
                    }
            }
        }

        private Color BlendColor(Color colorA, Color colorB)
        {
            // Add sums the channels, Multiply scales the existing colour by the gradient colour,
            // and any other mode replaces it with the gradient colour. Example: a white vertex
            // under Multiply takes the gradient colour unchanged.
            switch (BlendMode)
            {
                case Blend.Add:
                    return (colorA + colorB);
                case Blend.Multiply:
                    return (colorA * colorB);
                default:
                    return colorB;
            }
        }
    }
}
