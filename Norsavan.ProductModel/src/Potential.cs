/*
 * Holds the velocity potential, its gradient and its time derivative at one point; PhiBC and
 * PhiTBC are virtual so derived types can tie the boundary values to Phi and PhiT.
 */
namespace Norsavan.ProductModel
{
	public class Potential : IPotential
	{
		public double Phi
		{ get; set; }

		public double PhiX
		{ get; set; }

		public double PhiY
		{ get; set; }

		public double PhiZ
		{ get; set; }

		public FenleLio.Geometry.Vector3DVal GradPhi
		{ get { return new FenleLio.Geometry.Vector3DVal(PhiX, PhiY, PhiZ); } }

		public double PhiT
		{ get; set; }

		public virtual double PhiBC
		{ get; set; }

		public virtual double PhiTBC
		{ get; set; }
	}
}
