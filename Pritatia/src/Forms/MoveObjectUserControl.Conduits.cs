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
		private partial class HandleMarkerConduit : MRhinoDisplayConduit
		{
			public void SetReferencePoint(IOn3dPoint point)
			{
				// Null clears the reference marker; otherwise the point is copied so later changes
				// to the caller's point do not move the marker.
				if (point == null)
				{
					this.referencePoint = null;
				}
				else
				{
					this.referencePoint = new On3dPoint(point);
				}
			}

			/// <summary>
			/// Same rule as SetReferencePoint, for the target point.
			/// </summary>
			public void SetTargetPoint(IOn3dPoint point)
			{
				if (point == null)
				{
					this.targetPoint = null;
				}
				else
				{
					this.targetPoint = new On3dPoint(point);
				}
			}

			public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
			{
				// The marker length comes from ViewportScale.PixelsToWorld for this pipeline, so axis lines keep a size
				// set by that call rather than a fixed model-space length.
				double markerLength = ViewportScale.PixelsToWorld(pipeline, MoveObjectUserControl.handleMarkerPixels);
				if (this.referencePoint != null)
				{
					pipeline.DrawDot(this.referencePoint, "", this.xAxisColor);
					pipeline.DrawLine(this.referencePoint, new On3dPoint(this.referencePoint.x + markerLength, this.referencePoint.y, this.referencePoint.z), this.xAxisColor, 2);
					pipeline.DrawLine(this.referencePoint, new On3dPoint(this.referencePoint.x, this.referencePoint.y + markerLength, this.referencePoint.z), this.yAxisColor, 2);
					pipeline.DrawLine(this.referencePoint, new On3dPoint(this.referencePoint.x, this.referencePoint.y, this.referencePoint.z + markerLength), this.zAxisColor, 2);
				}
				// The target marker appears only while targetShown is set; a stored point alone is not
				// enough.
				if (this.targetPoint != null && this.targetShown)
				{
					// The target marker is drawn at half the reference size with thinner lines so
					// the two points stay distinguishable when they overlap.
					markerLength /= 2.0;
					pipeline.DrawDot(this.targetPoint, "", this.xAxisColor);
					pipeline.DrawLine(this.targetPoint, new On3dPoint(this.targetPoint.x + markerLength, this.targetPoint.y, this.targetPoint.z), this.xAxisColor, 1);
					pipeline.DrawLine(this.targetPoint, new On3dPoint(this.targetPoint.x, this.targetPoint.y + markerLength, this.targetPoint.z), this.yAxisColor, 1);
					pipeline.DrawLine(this.targetPoint, new On3dPoint(this.targetPoint.x, this.targetPoint.y, this.targetPoint.z + markerLength), this.zAxisColor, 1);
					// CreateAxisCone yields a brep only for X, Y and Z, so these three
					// calls always get a shape.
					pipeline.DrawBrep(this.CreateAxisCone(this.targetPoint, markerLength, MoveObjectUserControl.Axis.X), this.xAxisColor);
					pipeline.DrawBrep(this.CreateAxisCone(this.targetPoint, markerLength, MoveObjectUserControl.Axis.Y), this.yAxisColor);
					pipeline.DrawBrep(this.CreateAxisCone(this.targetPoint, markerLength, MoveObjectUserControl.Axis.Z), this.zAxisColor);
				}
				return true;
			}

			/// <summary>
			/// Builds an arrowhead cone placed at the tip of one axis line, pointing back toward
			/// the origin. Returns null for an axis value other than the first three, such as
			/// All.
			/// </summary>
			private OnBrep CreateAxisCone(IOn3dPoint origin, double size, MoveObjectUserControl.Axis axis)
			{
				On3dPoint on3dPoint = new On3dPoint(origin);
				OnPlane onPlane = null;
				if (axis != MoveObjectUserControl.Axis.X)
				{
					if (axis != MoveObjectUserControl.Axis.Y)
					{
						if (axis == MoveObjectUserControl.Axis.Z)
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

		private class GripPreviewConduit : SectionSegmentConduit
		{
			public MRhinoObject PreviewObject;

			public IDictionary<IOn3dPoint, IList<IOn3dPoint>> GripNet;

			private OnColor previewColor = OnColor.FromColor(Color.White);

			public GripPreviewConduit()
			{
			}

			public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
			{
				if (this.PreviewObject != null)
				{
					// Draw color is set before drawing so the moved object and its connector lines
					// all render white.
					this.m_pVP.SetDrawColor(this.previewColor);
					this.PreviewObject.Draw(pipeline);
					if (this.GripNet != null)
					{
						foreach (KeyValuePair<IOn3dPoint, IList<IOn3dPoint>> current in this.GripNet)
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

		private class MovedGripOwner
		{
			public MRhinoObject Owner;

			public Guid OwnerId;

			public MRhinoObject MovedCopy;

			public MovedGripOwner(MRhinoObject rhinoObject, Guid id)
			{
				this.Owner = rhinoObject;
				this.OwnerId = id;
			}
		}

		private class MovedGrip
		{
			public MRhinoGripObject Grip;

			public MRhinoObject Owner;

			public int OwnerIndex;

			public List<On3dPoint> NeighborPoints;

			public On3dPoint Location;

			public On3dPoint BasePoint;

			public MovedGrip(MRhinoGripObject gripObject, MRhinoObject rhinoObject, int index)
			{
				this.Grip = gripObject;
				this.Owner = rhinoObject;
				this.OwnerIndex = index;
				// Capacity 6 is only an initial size; the list can grow past it.
				this.NeighborPoints = new List<On3dPoint>(6);
			}
		}

		private class MovePreviewConduit : MRhinoDisplayConduit
		{
			private MoveObjectUserControl owner;

			public MovePreviewConduit() : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
			{
			}

			public MovePreviewConduit(MoveObjectUserControl owner) : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
			{
				this.owner = owner;
			}

			public void SetOwner(MoveObjectUserControl owner)
			{
				this.owner = owner;
			}

			public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
			{
				// All overlay drawing is handed to the owner, so an instance built without an
				// owner must get one through SetOwner before it draws.
				this.owner.DrawMovePreview(pipeline);
				return true;
			}
		}

		private enum Axis
		{
			X = 0,
			Y = 1,
			Z = 2,
			All = 3
		}
	}
}
