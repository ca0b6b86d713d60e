/*
 * Pairs a drawing number and a drawing name as free strings.
 */
namespace ExportISOEXE.DataStrc
{
    public class DrawAddInfo
    {
        public string DrawNum { get; set; }

        public string DrawName { get; set; }
    }
}
