/*
 * Holds four Boolean flags named after the potential and its three gradient components. Each flag
 * has a plain get/set property.
 */
using System;

namespace Norsavan.ProductModel
{
    public class BVPReturnValues
    {
        #region privateMembers

        private Boolean _phi;
        private Boolean _phiX;
        private Boolean _phiY;
        private Boolean _phiZ;

        #endregion

        #region constructors

        /// <summary>
        /// All four flags start as true, and a caller changes each one on its own through the
        /// properties below.
        /// </summary>
        public BVPReturnValues()
        {
            _phi = true;
            _phiX = true;
            _phiY = true;
            _phiZ = true;
        }

        #endregion

        #region publicProperties

        
        public Boolean Phi
        {
            get { return _phi; }
            set { _phi = value; }
        }

        public Boolean PhiX
        {
            get { return _phiX; }
            set { _phiX = value; }
        }

        public Boolean PhiY
        {
            get { return _phiY; }
            set { _phiY = value; }
        }
        public Boolean PhiZ
        {
            get { return _phiZ; }
            set { _phiZ = value; }
        }
        
        #endregion

    }
}
