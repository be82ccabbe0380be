/*
 * Draws an outline as several rings of shadow copies around a UI graphic's mesh, using
 * ModifiedShadow.ApplyShadow. Ring i of circleCount sits at effectDistance * i / circleCount from
 * the original. It holds firstSample + (i - 1) * sampleIncrement copies spaced evenly by angle, so
 * outer rings get more samples.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class CircleOutline : ModifiedShadow
    {

        [SerializeField]
        private int m_circleCount = 2;

        [SerializeField]
        private int m_firstSample = 4;

        [SerializeField]
        private int m_sampleIncrement = 2;

        public int circleCount
        {
            get { return m_circleCount; }
            set
            {
                // The setters clamp their values and mark the vertices dirty so the mesh is
                // rebuilt; values set in the inspector go straight to the fields without these
                // clamps.
                m_circleCount = Mathf.Max(value, 1);
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public int firstSample
        {
            get { return m_firstSample; }
            set
            {
                m_firstSample = Mathf.Max(value, 2);
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public int sampleIncrement
        {
            get { return m_sampleIncrement; }
            set
            {
                m_sampleIncrement = Mathf.Max(value, 1);
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive())
                return;

            // 算出
            int sampleCount =
                (m_firstSample * 2 + m_sampleIncrement * (m_circleCount - 1)) * m_circleCount / 2;
            // sampleCount is the total number of copies over all rings, the sum of an arithmetic
            // series. With the defaults 4, 2 and 2 it is (8 + 2) * 2 / 2 = 10, so the list is
            // sized for the original plus 10 copies.
            verts.Capacity = verts.Count * (sampleCount + 1);

            int start = 0;
            // end stays equal to the original vertex count. Each ApplyShadow call moves the
            // current originals to the end of the list, so the next block to shift starts at start
            // and spans that many vertices.
            int end = verts.Count;
            int currentSample = firstSample;

            float effectX = effectDistance.x / circleCount;
            float effectY = effectDistance.y / circleCount;

            for (int circle = 1; circle <= circleCount; ++circle)
            {
                float distX = effectX * circle;
                float distY = effectY * circle;
                float sectorRad = Mathf.PI * 2f / currentSample;
                // Odd rings are rotated by half a sector, so their samples fall between those of
                // the neighbouring rings.
                float initialRad = circle % 2 * sectorRad * 0.5f;

                for (int idx = 0; idx < currentSample; ++idx)
                {
                    var nowEnd = start + end;
                    // x and y use separate distances, so an unequal effectDistance gives an
                    // elliptical ring.
                    ApplyShadow(verts, effectColor, start, nowEnd, distX * Mathf.Cos(initialRad), distY * Mathf.Sin(initialRad));
                    start = nowEnd;
                    initialRad += sectorRad;
                }

                currentSample += m_sampleIncrement;
            }
        }
    }
}
