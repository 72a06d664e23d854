/*
 * Holds one appendage's type and wetted surface area, and reports its Holtrop–Mennen contribution
 * as a form factor taken from the type's underlying integer value, scaled by the area.
 */
namespace Norsavan.ProductModel
{
    public class HoltropMennenAppendage
    {
        private HoltropMennenAppendageType _appendageType;
        private double _wettedSurfaceArea;

        public HoltropMennenAppendage()
        {
            _appendageType = HoltropMennenAppendageType.None;
            _wettedSurfaceArea = 0;
        }

        public HoltropMennenAppendage(HoltropMennenAppendageType appendageType, double wettedSurfaceArea)
        {
            _appendageType = appendageType;
            _wettedSurfaceArea = wettedSurfaceArea;
        }

        /// <summary>
        /// Divides the enum's underlying integer by ten, so a member valued 15 gives 1.5 times the
        /// wetted area; the parameterless constructor's None and zero area give zero.
        /// </summary>
        public double Value()
        {
            return ((int)this._appendageType / 10.0) * this._wettedSurfaceArea;
        }

        public HoltropMennenAppendageType AppendageType { get => _appendageType; set => _appendageType = value; }

        public double WettedSurfaceArea { get => _wettedSurfaceArea; set => _wettedSurfaceArea = value; }
    }
}
