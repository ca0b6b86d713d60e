/*
 * Summarizes a 2D polyline by its length, start and end points, and closure.
 */
using netDxf;

namespace ExportISOEXE.DataStrc
{
    public class Polyline2DInfo
    {
        public double Length { get; set; }

        public Vector2 Start { get; set; }

        public Vector2 End { get; set; }

        public bool IsClose { get; set; }
    }
}
