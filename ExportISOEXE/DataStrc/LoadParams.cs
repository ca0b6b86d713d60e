/*
 * Pairs a file path with the drawing attributes to apply.
 */
namespace ExportISOEXE.DataStrc
{
    public class LoadParams
    {
        public string IsoPath { get; set; }

        public DrawingAttributes Attris { get; set; }
    }
}
