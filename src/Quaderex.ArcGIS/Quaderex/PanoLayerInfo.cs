/*
 * A plain data holder for a layer's name, two integer colors and a size.
 */
namespace Quaderex
{
    class PanoLayerInfo
    {
        public string Name { get; set; }
        public int InnerColor { get; set; }
        public int OutlineColor { get; set; }
        public double Size { get; set; }
    }
}
