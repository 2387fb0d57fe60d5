namespace NCEIData
{
    /// <summary>
    /// A selected point, in the map's units.
    /// </summary>
    public class CPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
