/*
 * Holds a 2D box as two corner points, min and max; the parameterless constructor leaves both as
 * NaN until they are assigned.
 */
using netDxf;
using netDxf.Entities;

namespace ExportISOEXE.DataStrc
{
    public class BoundboxUV
    {
        public Vector2 min;
        public Vector2 max;

        public BoundboxUV()
        {
            this.min = Vector2.NaN; this.max = Vector2.NaN;
        }

        public BoundboxUV(Vector2 vector1, Vector2 vector2)
        {
            this.min = vector1; this.max = vector2;
        }
    }
}
