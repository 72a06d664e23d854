/*
 * Drives the move dialog's input panel. It enables the spinners that fit the absolute or relative
 * mode and the Cartesian or polar mode, and it sets spinner steps and decimal places from the
 * nudge settings. It also turns typed values into moves. The value-changed handlers call
 * MoveToTypedHandle, which builds the target with GetTypedHandlePoint, offsets any picked grips,
 * translates the selected objects by the difference from the stored handlePoint, and then stores
 * the target as the new handlePoint. The buttons and PickGripHandle set anchorPoint, handlePoint
 * and gripRefs interactively, and later moves read that state. While spinners are filled from
 * code, updatingControls must be set so that their change events do not move anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using RMA.Rhino;
using RMA.OpenNURBS;
using FenleLio.Geometry;
using FenleLio.Framework;

using Pritatia.Controls;


namespace Pritatia.Forms
{
   /// <summary>
   /// Control that supports dialog for <see cref="MoveObjectDialog"/>.
   /// </summary>
   public partial class MoveObjectUserControl : UserControl
   {        
      #region Form Code
      /// <summary>
      /// Absolute mode disables every anchor input and labels the spinners X/Y/Z. Relative mode
      /// enables the anchor inputs and labels the spinners dX/dY/dZ, then narrows that by the
      /// Freeze/Float choice.
      /// </summary>
      private void UpdateAbsoluteMode(bool isAbsolute)
      {
         // Anchor Button
         _lbAnchorX.Enabled = !isAbsolute;
         _lbAnchorY.Enabled = !isAbsolute;
         _lbAnchorZ.Enabled = !isAbsolute;
         _numericUpDownAnchorX.Enabled = !isAbsolute;
         _numericUpDownAnchorY.Enabled = !isAbsolute;
         _numericUpDownAnchorZ.Enabled = !isAbsolute;
         _buttonAnchor.Enabled = !isAbsolute;
         _radioButtonFreeze.Enabled = !isAbsolute;
         _radioButtonFloat.Enabled = !isAbsolute;

         if (isAbsolute)
         {
            _lbX.Text = "X";
            _lbY.Text = "Y";
            _lbZ.Text = "Z";
         }
         else
         {
            _lbX.Text = "dX";
            _lbY.Text = "dY";
            _lbZ.Text = "dZ";

            // Float switches the anchor spinners, labels and button back off, but its radio
            // buttons stay enabled. In Rel/Float the handle pick also sets the anchor (see
            // _buttonHandleSelect_Click and PickGripHandle).
            if (_radioButtonFloat.Checked)
            {
               _numericUpDownAnchorX.Enabled = false;
               _numericUpDownAnchorY.Enabled = false;
               _numericUpDownAnchorZ.Enabled = false;
               _buttonAnchor.Enabled = false;
               _lbAnchorX.Enabled = false;
               _lbAnchorY.Enabled = false;
               _lbAnchorZ.Enabled = false;
            }
            else
            {
               // Freeze needs no change here because the block above already enabled the anchor
               // inputs.
               _buttonAnchor.Enabled = true;
            }
         }

         // The target marker is shown only in relative mode.
         handleMarker.ShowTarget(!isAbsolute);
      }

      /// <summary>
      /// Exactly one group is enabled: the X/Y/Z spinners for Cartesian, or the radius, angle and
      /// plane choice for polar.
      /// </summary>
      private void UpdateCoordinateMode(bool isCartesian)
      {
         _lbX.Enabled = isCartesian;
         _lbY.Enabled = isCartesian;
         _lbZ.Enabled = isCartesian;
         _numericUpDownHandleX.Enabled = isCartesian;
         _numericUpDownHandleY.Enabled = isCartesian;
         _numericUpDownHandleZ.Enabled = isCartesian;

         _numericUpDownHandleRadius.Enabled = !isCartesian;
         _numericUpDownHandleAngle.Enabled = !isCartesian;
         _lbRadius.Enabled = !isCartesian;
         _lbAngle.Enabled = !isCartesian;
         _rbPolarXY.Enabled = !isCartesian;
         _rbPolarYZ.Enabled = !isCartesian;
         _rbPolarZX.Enabled = !isCartesian;
      }

      private void _radioButtonCartesian_CheckedChanged(object sender, EventArgs e)
      {
         UpdateCoordinateMode(_radioButtonCartesian.Checked);
         RefreshAxisControls(Axis.All);
         RhUtil.RhinoApp().ActiveDoc().Redraw();
      }

      /// <summary>
      /// Casting to decimal throws OverflowException for doubles outside the decimal range, such as
      /// double.MaxValue.
      /// </summary>
      private void SetupNumericUpDown(System.Windows.Forms.NumericUpDown numericUpDown, double minimum, double maximum, double increment)
      {
         numericUpDown.Maximum = (decimal) maximum;
         numericUpDown.Minimum = (decimal) minimum;
         SetSpinnerStep(numericUpDown, increment);
      }

      private void SetSpinnerStep(System.Windows.Forms.NumericUpDown numericUpDown, double step)
      {

         // A zero step would make the spinner arrows do nothing, so it falls back to 1.0.
         if (step == 0.0)
            step = 1.0;

         numericUpDown.Increment = (decimal)step;
         // The decimal places come from the digits after '.' in the step's text. For example, 0.25
         // splits into "0" and "25", which gives 2. A step of 1 has no fraction part and gives 0.
         string[] parts = step.ToString(FenleLio.Framework.Globalization.CurrentCulture).Split(new char[]
         {
            '.'
         });
         int decimalPlaces = 0;
         if (parts.Length >= 2)
         {
            decimalPlaces = parts[1].Length;
         }

         // Three digits beyond the step's own precision are shown, so a step of 0.25 displays 5
         // decimals and a step of 1 displays 3.
         numericUpDown.DecimalPlaces = decimalPlaces + 3;
      }

      private void InitializeNudgeValues()
      {
         // The nudge step is read from the application settings on every call, so a change made
         // there is picked up the next time this runs.
         double nudgeStep = RhUtil.RhinoApp().AppSettings().ModelAidSettings().m_nudge_key_step;
         // The step is re-applied only when the document nudge step differs from the one last
         // applied through ApplyNudgeStep.
         if (nudgeStep != appliedNudgeStep)
         {
            ApplyNudgeStep(nudgeStep);
         }

         // The angle step is taken from the text box, not from the application settings. Unlike
         // the TextChanged handler, there is no positivity check here, and a zero becomes 1.0
         // through SetSpinnerStep.
         if (_txtNudgeAngle.Text.Length > 0)
         {
            // Text that is not a number keeps the current step; the box itself marks it.
            try
            {
               double angleStep = double.Parse(_txtNudgeAngle.Text, FenleLio.Framework.Globalization.CurrentCulture);
               SetSpinnerStep(_numericUpDownHandleAngle, angleStep);
            }
            catch (Exception ex)
            {
               Console.WriteLine("Invalid: {0}", ex.ToString());
            }
         }
      }

      /// <summary>
      /// One linear step is applied to the handle, anchor and radius spinners. The angle spinner is
      /// left out because it takes its step from the angle nudge box.
      /// </summary>
      private void ApplyNudgeStep(double step)
      {
         // Remembers the applied step so InitializeNudgeValues can skip re-applying an unchanged nudge step.
         appliedNudgeStep = step;
         SetSpinnerStep(_numericUpDownHandleX, step);
         SetSpinnerStep(_numericUpDownHandleY, step);
         SetSpinnerStep(_numericUpDownHandleZ, step);
         SetSpinnerStep(_numericUpDownAnchorX, step);
         SetSpinnerStep(_numericUpDownAnchorY, step);
         SetSpinnerStep(_numericUpDownAnchorZ, step);
         SetSpinnerStep(_numericUpDownHandleRadius, step);
      }

      private void _txtNudgeLen_TextChanged(object sender, EventArgs e)
      {
         // Empty text is ignored. Text that does not parse throws inside double.Parse, and the
         // exception is only logged. Zero or negative lengths are skipped, so the previous step
         // stays.
         if (_txtNudgeLen.Text.Length > 0)
         {
            try
            {
               double nudgeLength = double.Parse(_txtNudgeLen.Text, FenleLio.Framework.Globalization.CurrentCulture);
               if (nudgeLength > 0.0)
               {
                  ApplyNudgeStep(nudgeLength);
               }
            }
            catch (Exception ex)
            {
               Console.WriteLine("Invalid: {0}", ex.ToString());
            }
         }
      }

      private void _txtNudgeAngle_TextChanged(object sender, EventArgs e)
      {
         // Any earlier error mark is cleared first, so a corrected entry removes it.
         _errorProvider1.Clear();
         double angleStep = nudgeAngle;
         if (_txtNudgeAngle.Text.Length > 0)
         {
            try
            {
               angleStep = double.Parse(_txtNudgeAngle.Text, FenleLio.Framework.Globalization.CurrentCulture);
               if (angleStep > 0.0)
               {
                  // Only a positive angle changes the step. Zero or negative values leave it
                  // unchanged, and no error is shown for them.
                  SetSpinnerStep(_numericUpDownHandleAngle, angleStep);
               }
            }
            catch (Exception ex)
            {
               // Only parse failures mark the box; an empty box is accepted silently.
               _errorProvider1.SetError(_txtNudgeAngle, "Not a number.");
               Console.WriteLine("Invalid: {0}", ex.ToString());
            }

         }
      }

      // relative points
      private IOn3dPoint GetTypedHandlePoint()
      {
         double x = 0.0, y = 0.0, z = 0.0;
         double c0 = 0.0, c1 = 0.0, c2 = 0.0;

         // In relative mode the spinner values are offsets from the anchor. In absolute mode
         // c0..c2 stay zero, so the values are used as absolute coordinates. For example, an
         // anchor at (10,0,0) with dX = 2 gives x = 12.
         if (_radioButtonRelative.Checked)
         {
            c0 = (double)_numericUpDownAnchorX.Value;
            c1 = (double)_numericUpDownAnchorY.Value;
            c2 = (double)_numericUpDownAnchorZ.Value;
         }

         x = (double)_numericUpDownHandleX.Value + c0;
         y = (double)_numericUpDownHandleY.Value + c1;
         z = (double)_numericUpDownHandleZ.Value + c2;

         // In polar mode the radius and angle (in degrees) replace two coordinates in the chosen
         // plane, both still offset by the anchor. The third coordinate keeps its Cartesian
         // spinner value plus the anchor. For example, XY with r = 5 and 90° gives x ≈ c0 and y =
         // c1 + 5.
         if (!_radioButtonCartesian.Checked)
         {
            double radius = (double)_numericUpDownHandleRadius.Value;
            double radiansAngle = (double)_numericUpDownHandleAngle.Value * Math.PI / 180;

            if (_rbPolarXY.Checked)
            {
               x = radius * Math.Cos(radiansAngle) + c0;
               y = radius * Math.Sin(radiansAngle) + c1;
            }
            else if (_rbPolarYZ.Checked)
            {
               y = radius * Math.Cos(radiansAngle) + c1;
               z = radius * Math.Sin(radiansAngle) + c2;
            }
            else
            {
               x = radius * Math.Cos(radiansAngle) + c0;
               z = radius * Math.Sin(radiansAngle) + c2;
            }
         }

         return new On3dPoint(x, y, z);
      }

      private void _numericUpDownHandleY_ValueChanged(object sender, EventArgs e)
      {
         // updatingControls suppresses moves while the spinners are being filled from code rather than by
         // the user.
         if (updatingControls)
            return;


         // Without a handle point, nothing moves and only a prompt is printed.
         if (CurrentHandlePoint == null)
         {
            RhUtil.RhinoApp().Print("Please select a handle point.\n");
            return;
         }

         // After the move, the sending spinner is focused again.
         MoveToTypedHandle();
         ((Control)sender).Focus();
      }

      private void _numericUpDownHandleAngle_ValueChanged(object sender, EventArgs e)
      {
         // Unlike the handle Y handler, this one does not check CurrentHandlePoint before moving.
         if (updatingControls)
            return;

         MoveToTypedHandle();
      }

      /** doCmd */
      private void MoveToTypedHandle()
      {
         // When livePreview is set the change is routed to ChangeOrMove and no move is computed here.
         if (livePreview)
         {
            // ChangeOrMove takes over entirely here, and handlePoint is not updated by this
            // method.
            this.ChangeOrMove();
            return;
         }

         try
         {
            // The selection is read once, before the target is computed.
            ICollection<MRhinoObject> objects = this.GetSelectedObjects();

            // Calculate new position
            IOn3dPoint typedPoint = this.GetTypedHandlePoint();

            // Grip targets are worked out from the previous position before handlePoint is
            // overwritten below; reversing this order would give a zero offset.
            if (this.gripRefs.Count > 0)
            {
               this.OffsetGripTargets(this.handlePoint, typedPoint);
               // The timer interval is reset to timerInterval before ApplyGripMoves(true) is
               // called.
               this.timer.Interval = this.timerInterval;
               this.ApplyGripMoves(true);
            }

            // The objects are shifted by the difference between the typed point and the previous
            // handle. For example, a handle at (1,1,0) typed to (4,1,0) moves them by (3,0,0).
            // When handlePoint is null, nothing is translated, but the typed point still becomes
            // the handle.
            if (objects.Count > 0 && this.handlePoint != null)
            {
               // moving by distance with CartesianCoordinate relative
               double dx = typedPoint.x - this.handlePoint.x;
               double dy = typedPoint.y - this.handlePoint.y;
               double dz = typedPoint.z - this.handlePoint.z;
               this.TranslateObjects(objects, dx, dy, dz);
            }

            // Storing the typed point as the handle makes the next edit measure its delta from
            // here, not from the original position.
            this.handlePoint = typedPoint;
            this.movedHandlePoint = typedPoint;
            this.handleMarker.SetReferencePoint(typedPoint);
         }
         catch (Exception ex)
         {
            // Errors are only logged, and any objects already translated stay moved.
            Console.WriteLine("ChangeOrMove Error: {0}", ex.ToString());
         }
      }

      private void OffsetGripTargets(RMA.OpenNURBS.IOn3dPoint fromPoint, RMA.OpenNURBS.IOn3dPoint toPoint)
      {
         // The delta is measured from the old handle to the new one and is applied to each grip's
         // current location.
         double dx = toPoint.x - fromPoint.x;
         double dy = toPoint.y - fromPoint.y;
         double dz = toPoint.z - fromPoint.z;
         // The target list is rebuilt on every call and holds only the references that resolve to
         // a point, so it can be shorter than gripRefs.
         this.gripPoints.Clear();
         using (List<MRhinoObjRef>.Enumerator enumerator = this.gripRefs.GetEnumerator())
         {
            while (enumerator.MoveNext())
            {
               IOnPoint onPoint = enumerator.Current.Point();
               if (onPoint != null)
               {
                  // Each grip location is copied into a new point before the offset is added. Only
                  // the target list in gripPoints changes; the grips themselves are not moved
                  // here.
                  On3dPoint on3dPoint = new On3dPoint(onPoint.point);
                  on3dPoint.x += dx;
                  on3dPoint.y += dy;
                  on3dPoint.z += dz;
                  this.gripPoints.Add(on3dPoint);
               }
            }
         }
      }

      /** End doCmd */

      private void _numericUpDownAnchorX_ValueChanged(object sender, EventArgs e)
      {
         if (updatingControls)
            return;

         // The anchor is ignored in absolute mode, so anchor spinner edits have no effect there.
         if (_radioButtonAbsolute.Checked)
            return;

         // All three spinners are copied into the anchor, not only X. The anchor is changed in
         // place, so it must already exist.
         anchorPoint.x = (double)_numericUpDownAnchorX.Value;
         anchorPoint.y = (double)_numericUpDownAnchorY.Value;
         anchorPoint.z = (double)_numericUpDownAnchorZ.Value;

         RefreshAxisControls(Axis.All);
         handleMarker.ShowTarget(true);
         RhUtil.RhinoApp().ActiveDoc().Redraw();
      }

      // anchor point
      private void _buttonAnchor_Click(object sender, EventArgs e)
      {
         // The grip preview is turned off before the interactive point pick starts.
         if (gripPreview.IsEnabled())
         {
            gripPreview.Disable();
         }

         // Select Anchor Point
         MRhinoGetPoint getPoint = new MRhinoGetPoint();
         getPoint.SetCommandPrompt("Select Anchor Point");
         getPoint.AcceptPoint();
         getPoint.AcceptNothing();
         // A cancel or Enter leaves the anchor as it was.
         if (getPoint.GetPoint() != IRhinoGet.result.point)
         {
            getPoint.Dispose();
            return;
         }
         getPoint.ClearCommandOptions();
         // The anchor takes a copy of the picked point, built with new On3dPoint.
         anchorPoint = new On3dPoint(getPoint.Point());
         getPoint.Dispose();
         RefreshAxisControls(Axis.All);
         ShowPointConduit(true);
         RhUtil.RhinoApp().ActiveDoc().Redraw();
      }

      // Local origin
      private void _buttonHandleSelect_Click(object sender, EventArgs e)
      {

         MRhinoGetPoint getPoint = new MRhinoGetPoint();
         getPoint.SetCommandPrompt("Select a local origin point(handle)");
         getPoint.AcceptPoint();
         getPoint.AcceptNothing();
         // A cancel or Enter leaves the handle (and the anchor) as they were.
         if (getPoint.GetPoint() != IRhinoGet.result.point)
         {
            getPoint.Dispose();
            return;
         }
         getPoint.ClearCommandOptions();
         On3dPoint newHandlePoint = new On3dPoint(getPoint.Point());

         // Rel/Float initial handle point is anchor
         if (_radioButtonRelative.Checked && _radioButtonFloat.Checked)
            anchorPoint = newHandlePoint;

         SetHandlePointAbsolute(newHandlePoint);
         getPoint.Dispose();
         RhUtil.RhinoApp().ActiveDoc().Redraw();
         return;

      }

      // Local origins
      // Select all handles
      private void PickGripHandle()
      {
         try
         {
            // The earlier grip selection is cleared first, so a failed or cancelled pick leaves no
            // grips.
            gripRefs.Clear();
            gripPoints.Clear();
            if (gripPreview.IsEnabled())
            {
               gripPreview.Disable();
            }

            // In absolute or float mode the anchor is reset to the origin. An existing anchor
            // object is zeroed in place, not replaced.
            if (_radioButtonAbsolute.Checked || _radioButtonFloat.Checked)
            {
               if (anchorPoint == null)
               {
                  anchorPoint = new On3dPoint();
               }
               else
               {
                  anchorPoint.x = (anchorPoint.y = (anchorPoint.z = 0.0));
               }
            }

            MRhinoGetObject getObject = new MRhinoGetObject();
            On3dPoint on3dPoint = null;
            getObject.SetCommandPrompt("Select a handle point");
            getObject.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.grip_object);
            getObject.AcceptNothing();
            getObject.EnablePostSelect(false);
            // Only preselected grips are accepted here, because post-selection is off. A maximum
            // of 0 places no upper limit on their number.
            IRhinoGet.result result = getObject.GetObjects(1, 0);
            if (getObject.ObjectCount() > 0)
            {
               if (result == IRhinoGet.result.@object)
               {
                  int i = 0;
                  while (i < getObject.ObjectCount())
                  {
                     gripRefs.Add(getObject.Object(i));
                     i++;
                  }
               }

               // When grips were preselected, the handle point is picked separately instead of
               // being taken from a grip.
               MRhinoGetPoint getPoint = new MRhinoGetPoint();
               getPoint.SetCommandPrompt("Select a handle point");
               getPoint.AcceptPoint();
               getPoint.AcceptNothing();
               // A cancel or Enter leaves no handle point, as when no grip is picked below.
               if (getPoint.GetPoint() == IRhinoGet.result.point)
                  on3dPoint = new On3dPoint(getPoint.Point());
               getPoint.ClearCommandOptions();
               getPoint.Dispose();
            }
            else
            {
               // With nothing preselected, the user picks exactly one grip one at a time, and that
               // grip's location becomes the handle.
               getObject.EnablePostSelect(true);
               getObject.EnableOneByOnePostSelect(true);
               getObject.EnableReferenceObjectSelect(false);
               result = getObject.GetObjects(1, 1);
               if (result == IRhinoGet.result.@object)
               {
                  for (int i = 0; i < getObject.ObjectCount(); i++)
                  {
                     MRhinoObjRef mRhinoObjRef = getObject.Object(i);
                     gripRefs.Add(mRhinoObjRef);
                     IOnPoint onPoint = mRhinoObjRef.Point();
                     if (onPoint != null)
                     {
                        // If several grips resolve to points, the last one becomes the handle.
                        on3dPoint = new On3dPoint(onPoint.point);
                     }
                  }
               }
            }

            if (_radioButtonRelative.Checked && _radioButtonFloat.Checked)
            {
               // As with the handle button, the anchor and the handle become the same instance
               // here. This can be null when no point was obtained.
               anchorPoint = on3dPoint;
            }
            // A null point reaches SetHandlePointAbsolute when the user cancelled or picked
            // nothing.
            SetHandlePointAbsolute(on3dPoint);
            // Clearing the cached dictionary makes gripPreview rebuild it from the new selection.
            gripPreview.GripNet = null;

            if (gripRefs.Count > 0)
            {
               // The sorted section planes and the rubber band are built only when grips were
               // picked.
               SliceQuadTriMesh sliceQuadTriMesh = new SliceQuadTriMesh();
               planeLists = sliceQuadTriMesh.GetSortedPlanes(GetSectionPlanes());
               UpdateGripNetRubberBand();
            }

            RhUtil.RhinoApp().ActiveDoc().Redraw();
         }
         catch (Exception ex)
         {
            // Any failure is only logged, and the cleared grip lists stay empty.
            Console.WriteLine("Pick Grip Point Error: {0}", ex.ToString());
         }
      }
      #endregion
   }
}
