/*
 * Base class for vertex-stream shadow effects. ModifyMesh pulls the graphic's triangle vertex
 * list, hands it to ModifyVertices for subclasses to extend, and rebuilds the mesh from the
 * result. ApplyShadow appends a copy of a vertex range and turns the range itself into an offset,
 * recoloured shadow. The originals therefore end up after their shadows and draw on top.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class ModifiedShadow : Shadow
    {
        #region implements

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            UIVertex vt;

            var neededCpacity = verts.Count + end - start;
            if (verts.Capacity < neededCpacity)
                verts.Capacity = neededCpacity;

            for (int i = start; i < end; ++i)
            {
                vt = verts[i];
                verts.Add(vt);

                Vector3 v = vt.position;
                v.x += x;
                v.y += y;
                vt.position = v;
                var newColor = color;
                // Scales the shadow alpha by the vertex alpha: a shadow alpha of 128 with a vertex
                // alpha of 128 gives 128 * 128 / 255 = 64.
                if (useGraphicAlpha)
                    newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
                vt.color = newColor;
                verts[i] = vt;
            }
        }

        /// <summary>
        /// Overrides Shadow's ModifyMesh, so only what ModifyVertices adds is drawn; the base
        /// ModifyVertices adds nothing.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            ModifyVertices(verts);

            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        public virtual void ModifyVertices(List<UIVertex> verts)
        {
            // 派生先用
        }
        #endregion
    }
}
