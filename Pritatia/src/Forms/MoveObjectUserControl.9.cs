using RMA.OpenNURBS;
using RMA.Rhino;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatia.Forms
{
	public partial class MoveObjectUserControl : UserControl
	{
		private partial class Class10 : MRhinoDisplayConduit
		{
			public void method_3(IOn3dPoint point)
			{
				// Null clears the reference marker; otherwise the point is copied so later changes
				// to the caller's point do not move the marker.
				if (point == null)
				{
					this.ion3dPoint_0 = null;
				}
				else
				{
					this.ion3dPoint_0 = new On3dPoint(point);
				}
			}

			/// <summary>
			/// Same rule as method_3, for the target point.
			/// </summary>
			public void method_4(IOn3dPoint point)
			{
				if (point == null)
				{
					this.ion3dPoint_1 = null;
				}
				else
				{
					this.ion3dPoint_1 = new On3dPoint(point);
				}
			}

			public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
			{
				// The marker length comes from b6.a for this pipeline, so axis lines keep a size
				// set by that call rather than a fixed model-space length.
				double num = b6.ModelLengthOfPixels(pipeline, MoveObjectUserControl.int_1);
				if (this.ion3dPoint_0 != null)
				{
					pipeline.DrawDot(this.ion3dPoint_0, "", this.onColor_0);
					pipeline.DrawLine(this.ion3dPoint_0, new On3dPoint(this.ion3dPoint_0.x + num, this.ion3dPoint_0.y, this.ion3dPoint_0.z), this.onColor_0, 2);
					pipeline.DrawLine(this.ion3dPoint_0, new On3dPoint(this.ion3dPoint_0.x, this.ion3dPoint_0.y + num, this.ion3dPoint_0.z), this.onColor_1, 2);
					pipeline.DrawLine(this.ion3dPoint_0, new On3dPoint(this.ion3dPoint_0.x, this.ion3dPoint_0.y, this.ion3dPoint_0.z + num), this.onColor_2, 2);
				}
				// The target marker appears only while bool_0 is set; a stored point alone is not
				// enough.
				if (this.ion3dPoint_1 != null && this.bool_0)
				{
					// The target marker is drawn at half the reference size with thinner lines so
					// the two points stay distinguishable when they overlap.
					num /= 2.0;
					pipeline.DrawDot(this.ion3dPoint_1, "", this.onColor_0);
					pipeline.DrawLine(this.ion3dPoint_1, new On3dPoint(this.ion3dPoint_1.x + num, this.ion3dPoint_1.y, this.ion3dPoint_1.z), this.onColor_0, 1);
					pipeline.DrawLine(this.ion3dPoint_1, new On3dPoint(this.ion3dPoint_1.x, this.ion3dPoint_1.y + num, this.ion3dPoint_1.z), this.onColor_1, 1);
					pipeline.DrawLine(this.ion3dPoint_1, new On3dPoint(this.ion3dPoint_1.x, this.ion3dPoint_1.y, this.ion3dPoint_1.z + num), this.onColor_2, 1);
					// CreateAxisCone yields a brep only for const_0 to const_2, so these three
					// calls always get a shape.
					pipeline.DrawBrep(this.CreateAxisCone(this.ion3dPoint_1, num, MoveObjectUserControl.Enum0.const_0), this.onColor_0);
					pipeline.DrawBrep(this.CreateAxisCone(this.ion3dPoint_1, num, MoveObjectUserControl.Enum0.const_1), this.onColor_1);
					pipeline.DrawBrep(this.CreateAxisCone(this.ion3dPoint_1, num, MoveObjectUserControl.Enum0.const_2), this.onColor_2);
				}
				return true;
			}

			/// <summary>
			/// Builds an arrowhead cone placed at the tip of one axis line, pointing back toward
			/// the origin. Returns null for an axis value other than the first three, such as
			/// const_3.
			/// </summary>
			private OnBrep CreateAxisCone(IOn3dPoint origin, double size, MoveObjectUserControl.Enum0 axis)
			{
				On3dPoint on3dPoint = new On3dPoint(origin);
				OnPlane onPlane = null;
				if (axis != MoveObjectUserControl.Enum0.const_0)
				{
					if (axis != MoveObjectUserControl.Enum0.const_1)
					{
						if (axis == MoveObjectUserControl.Enum0.const_2)
						{
							on3dPoint.z += size;
							onPlane = new OnPlane(on3dPoint, new On3dVector(0.0, 0.0, -1.0));
						}
					}
					else
					{
						on3dPoint.y += size;
						onPlane = new OnPlane(on3dPoint, new On3dVector(0.0, -1.0, 0.0));
					}
				}
				else
				{
					on3dPoint.x += size;
					onPlane = new OnPlane(on3dPoint, new On3dVector(-1.0, 0.0, 0.0));
				}
				if (onPlane != null)
				{
					// For size 30 the cone is 10 across the base and 3 long.
					double length = size / 20.0;
					OnCone onCone = new OnCone(onPlane, size / 3.0, length * 2.0);
					return ((OnGeometry)onCone.RevSurfaceForm()).BrepForm();
				}
				return null;
			}
		}

		private class Class11 : bc
		{
			public MRhinoObject mrhinoObject_0;

			public IDictionary<IOn3dPoint, IList<IOn3dPoint>> idictionary_0;

			private OnColor onColor_0 = OnColor.FromColor(Color.White);

			public Class11()
			{
			}

			public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
			{
				if (this.mrhinoObject_0 != null)
				{
					// Draw color is set before drawing so the moved object and its connector lines
					// all render white.
					this.m_pVP.SetDrawColor(this.onColor_0);
					this.mrhinoObject_0.Draw(pipeline);
					if (this.idictionary_0 != null)
					{
						foreach (KeyValuePair<IOn3dPoint, IList<IOn3dPoint>> current in this.idictionary_0)
						{
							IOn3dPoint key = current.Key;
							foreach (IOn3dPoint current2 in current.Value)
							{
								// Each value point is joined by a line to its key point.
								this.m_pVP.DrawLine(current2, key);
							}
						}
					}
					// The base conduit draws only while an object is set; with none, the viewport
					// is flushed instead.
					base.ExecConduit(ref pipeline, current_channel, ref termination_flag);
				}
				else
				{
					this.m_pVP.Flush();
				}
				return true;
			}
		}

		private class Class12
		{
			public MRhinoObject mrhinoObject_0;

			public Guid guid_0;

			public MRhinoObject mrhinoObject_1;

			public Class12(MRhinoObject rhinoObject, Guid id)
			{
				this.mrhinoObject_0 = rhinoObject;
				this.guid_0 = id;
			}
		}

		private class Class13
		{
			public MRhinoGripObject mrhinoGripObject_0;

			public MRhinoObject mrhinoObject_0;

			public int int_0;

			public List<On3dPoint> list_0;

			public On3dPoint on3dPoint_0;

			public On3dPoint on3dPoint_1;

			public Class13(MRhinoGripObject gripObject, MRhinoObject rhinoObject, int index)
			{
				this.mrhinoGripObject_0 = gripObject;
				this.mrhinoObject_0 = rhinoObject;
				this.int_0 = index;
				// Capacity 6 is only an initial size; the list can grow past it.
				this.list_0 = new List<On3dPoint>(6);
			}
		}

		private class Class14 : MRhinoDisplayConduit
		{
			private MoveObjectUserControl moveObjectUserControl_0;

			public Class14() : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
			{
			}

			public Class14(MoveObjectUserControl owner) : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
			{
				this.moveObjectUserControl_0 = owner;
			}

			public void method_0(MoveObjectUserControl owner)
			{
				this.moveObjectUserControl_0 = owner;
			}

			public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
			{
				// All overlay drawing is handed to the owner, so an instance built without an
				// owner must get one through method_0 before it draws.
				this.moveObjectUserControl_0.method_27(pipeline);
				return true;
			}
		}

		private enum Enum0
		{
			const_0 = 0,
			const_1 = 1,
			const_2 = 2,
			const_3 = 3
		}
	}
}
