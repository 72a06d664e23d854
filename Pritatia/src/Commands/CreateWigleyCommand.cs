/*
 * Adds a Wigley hull mesh to the Rhino document once a license gate passes. RunCommand compares
 * two codes from PritatiaMath against a value derived from the current date and stops with a
 * warning dialog on a mismatch. It then fills the shared WigleyForm with default dimensions, shows
 * it modally, and on OK builds a FenleLio mesh with a quadratic waterline from the parsed text
 * fields. The vertices and faces are copied into a Rhino mesh, which is added to the document and
 * redrawn. Any exception is swallowed and reported only as a failure result.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using RMA.OpenNURBS;
using RMA.Rhino;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.HullAssistant;
using Pritatia.WeightAndCost;
using Norsavan.ProductModel;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Pritatia.Commands
{
    /// <summary>
    /// <para>
    /// Creates a Wigley hull form mesh.
    /// </para>
    /// </summary>
    [System.Runtime.InteropServices.Guid("cd1ab2f3-e344-4cdf-a845-1cec3d57d649"), CommandStyle(Style.Hidden)]
    public class CreateWigleyCommand : Command
    {
        /// <summary>
        /// Set by the constructor, so Instance refers to the most recently constructed command
        /// object.
        /// </summary>
        static CreateWigleyCommand instance;
        public static CreateWigleyCommand Instance
        {
            get { return instance; }
            private set { instance = value; }
        }
        /// <summary>
        /// One form is created per command object and reused across runs; each run overwrites its
        /// text fields before showing it.
        /// </summary>
        WigleyForm wigleyForm = new WigleyForm();
        public CreateWigleyCommand()
        {
            CreateWigleyCommand.Instance = this;
        }
        #region Overrides
        public override string EnglishName
        {
            get { return "OrcaCreateWigley"; }
        }
        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            try {
                DateTime dateTime = DateTime.Now.Date;
                TimeSpan timeOfDay = dateTime.TimeOfDay;
                int seedValue = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
                long offset = 555 + (((seedValue * 223) % 333));
                long expectedCode = 0;
                expectedCode = 0 + offset;
                expectedCode +=198024;
                expectedCode +=308580 + 41213745;
                expectedCode %= 10000;
                string licenseMessage = null;
                long licenseCode = PritatiaMath.Max(ref licenseMessage, false, false);
                // Authorization passes only when licenseCode lies from expectedCode+1 to
                // expectedCode+3 and the 'Hull Form Modeling' query returns exactly expectedCode;
                // licenseMessage is passed by ref to both calls and becomes the dialog text.
                if (licenseCode <= expectedCode || licenseCode > expectedCode + 3 ||
                    PritatiaMath.Abs(1L, "Hull Form Modeling", ref licenseMessage) != expectedCode)
                {
                    MessageBox.Show(licenseMessage + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return Result.Failure;
                }

                // These defaults are written into the form on every run, so values typed in an
                // earlier run are not kept.
                double length = 64.0;
                double beam = 16.0;
                double draft = 8.0;
                double depth = 16.0;
                int divisions = 20;
                // Values are formatted with the same culture used to parse them back below, so the
                // decimal separators round-trip.
                wigleyForm.txtLength.Text = length.ToString(FenleLio.Framework.Globalization.CurrentCulture);
                wigleyForm.txtBeam.Text = beam.ToString(FenleLio.Framework.Globalization.CurrentCulture);
                wigleyForm.txtDraft.Text = draft.ToString(FenleLio.Framework.Globalization.CurrentCulture);
                wigleyForm.txtDepth.Text = depth.ToString(FenleLio.Framework.Globalization.CurrentCulture);
                wigleyForm.txtDivisions.Text = divisions.ToString(FenleLio.Framework.Globalization.CurrentCulture);

                if (wigleyForm.ShowDialog() == DialogResult.OK)
                {
                    // Text that does not parse makes Convert throw, which lands in the empty catch
                    // and returns Failure.
                    FenleLio.Geometry.Mesh mesh = PrimitiveGeometryFactory.CreateWigleyHullformMesh(
                        PrimitiveGeometryFactory.WigleyWaterlineType.Quadratic,
                        Convert.ToDouble(wigleyForm.txtLength.Text, FenleLio.Framework.Globalization.CurrentCulture),
                        Convert.ToDouble(wigleyForm.txtBeam.Text, FenleLio.Framework.Globalization.CurrentCulture),
                        Convert.ToDouble(wigleyForm.txtDraft.Text, FenleLio.Framework.Globalization.CurrentCulture),
                        Convert.ToDouble(wigleyForm.txtDepth.Text, FenleLio.Framework.Globalization.CurrentCulture),
                        Convert.ToInt32(wigleyForm.txtDivisions.Text, FenleLio.Framework.Globalization.CurrentCulture));

                    Rhino.Geometry.Mesh monoHull = new Rhino.Geometry.Mesh();
                    for (int i = 0; i < mesh.VertexList.Count; i++)
                        monoHull.Vertices.Add(mesh.VertexList[i].X, mesh.VertexList[i].Y, mesh.VertexList[i].Z);

                    // Each face passes its first three indices and its last; in Rhino a repeated
                    // third and fourth index makes a triangle, so three-index faces stay triangles
                    // and four-index faces become quads.
                    for (int j = 0; j < mesh.FaceList.Count; j++)
                        monoHull.Faces.AddFace(mesh.FaceList[j][0], mesh.FaceList[j][1], mesh.FaceList[j][2], mesh.FaceList[j][mesh.FaceList[j].Count - 1]);

                    doc.Objects.AddMesh(monoHull);
                    RhinoDocUtilities.Redraw(doc);
                    return Result.Success;
                }

                // Cancelling the dialog adds nothing but still reports success.
                return Result.Success;
            }
            catch {
            }
            // Reached only through the empty catch above.
            return Result.Failure;
        }
        #endregion
    }
}
