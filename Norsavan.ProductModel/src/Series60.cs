/*
 * Series60 is a resistance method that keeps four hull dimensions per instance alongside static
 * lookup tables shared by every instance. The tables form a grid of three BHR values (25, 30 and
 * 35) by thirteen VLR values (40 to 100 in steps of 5), giving thirty-nine fields, each a list of
 * lists of Point3DVal. The dimensions are stored exactly as the four-argument constructor receives
 * them, with no conversion or range checks.
 */
using System.Collections.Generic;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    [System.ComponentModel.Description("")]
    [System.ComponentModel.DisplayName("Series 60")]
    public partial class Series60 : ResistanceMethodBase, IResistanceMethod
    {
        /// <summary>
        /// Per-instance dimensions copied straight from the constructor arguments; their units are
        /// whatever the caller passes, since nothing here converts them.
        /// </summary>
        private double _beam;
        private double _draft;
        private double _lwl;
        private double _displacedVolume;

        // NB The variable interpolation points are BHR
        // and the split is into VLR
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR40;
        /// <summary>
        /// Being static readonly, each table can be assigned only during type initialization and is
        /// then shared by all instances rather than copied per object.
        /// </summary>
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR45;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR50;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR55;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR60;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR65;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR70;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR75;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR80;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR85;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR90;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR95;
        private static readonly List<List<Point3DVal>> _rr_BHR25_VLR100;

        /// <summary>
        /// The BHR 30 block repeats the same thirteen VLR steps as the BHR 25 block, so field names
        /// vary in just these two numbers.
        /// </summary>
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR40;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR45;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR50;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR55;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR60;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR65;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR70;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR75;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR80;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR85;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR90;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR95;
        private static readonly List<List<Point3DVal>> _rr_BHR30_VLR100;

        /// <summary>
        /// Last BHR block; the grid has no row above BHR 35 or column above VLR 100.
        /// </summary>
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR40;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR45;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR50;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR55;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR60;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR65;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR70;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR75;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR80;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR85;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR90;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR95;
        private static readonly List<List<Point3DVal>> _rr_BHR35_VLR100;

        /// <summary>
        /// Leaves all four dimensions at zero, the default for double fields.
        /// </summary>
        public Series60()
            : base()
        {
        }

        /// <summary>
        /// Also runs the base parameterless constructor implicitly; zero or negative arguments are
        /// stored unchanged.
        /// </summary>
        public Series60(double lwl, double beam, double draft, double displacedVolume)
        {
            _lwl = lwl;
            _beam = beam;
            _draft = draft;
            _displacedVolume = displacedVolume;
        }
    }
}
