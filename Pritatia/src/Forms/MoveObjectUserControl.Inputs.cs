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
      private void method_10(bool isAbsolute)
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
               _buttonAnchor.Enabled = true;
            }
         }

         class10_0.ShowTarget(!isAbsolute);
      }

      private void method_11(bool isCartesian)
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
         method_11(_radioButtonCartesian.Checked);
         method_5(Axis.All);
         RhUtil.RhinoApp().ActiveDoc().Redraw();
      }

      private void method_12(System.Windows.Forms.NumericUpDown numericUpDown, double minimum, double maximum, double increment)
      {
         // Maximum is set before Minimum; assigning a minimum above the current maximum would make
         // the spinner adjust its range.
         numericUpDown.Maximum = (decimal) maximum;
         numericUpDown.Minimum = (decimal) minimum;
         method_13(numericUpDown, increment);
      }

      private void method_13(System.Windows.Forms.NumericUpDown numericUpDown, double step)
      {

         // A zero step would make the spinner arrows do nothing, so it falls back to one unit.
         if (step == 0.0)
            step = 1.0;

         numericUpDown.Increment = (decimal)step;
         // The split is on '.', so in a culture whose decimal separator is a comma the fraction
         // part is not found and only the three spare places are kept.
         string[] array = step.ToString(FenleLio.Framework.Globalization.CurrentCulture).Split(new char[]
         {
            '.'
         });
         int num = 0;
         if (array.Length >= 2)
         {
            num = (int) array[1].Length;
         }

         // Precision follows the step's decimals plus three spare digits; a step of 0.25 gives 2 +
         // 3 = 5 decimal places, a step of 1 gives 3.
         numericUpDown.DecimalPlaces = num + 3;
      }

      private void method_14()
      {
         double num = RhUtil.RhinoApp().AppSettings().ModelAidSettings().m_nudge_key_step;
         // The step is re-applied only when the document nudge step differs from the one last
         // applied through method_15.
         if (num != double_0)
         {
            method_15(num);
         }

         if (_txtNudgeAngle.Text.Length > 0)
         {
            // This parse is not guarded, so text that is not a number throws out of this method.
            double angleStep = double.Parse(_txtNudgeAngle.Text, FenleLio.Framework.Globalization.CurrentCulture);
            method_13(_numericUpDownHandleAngle, angleStep);
         }
      }

      private void method_15(double step)
      {
         // Remembers the applied step so method_14 can skip re-applying an unchanged nudge step.
         double_0 = step;
         method_13(_numericUpDownHandleX, step);
         method_13(_numericUpDownHandleY, step);
         method_13(_numericUpDownHandleZ, step);
         method_13(_numericUpDownAnchorX, step);
         method_13(_numericUpDownAnchorY, step);
         method_13(_numericUpDownAnchorZ, step);
         method_13(_numericUpDownHandleRadius, step);
      }

      private void _txtNudgeLen_TextChanged(object sender, EventArgs e)
      {
         if (_txtNudgeLen.Text.Length > 0)
         {
            try
            {
               double num = double.Parse(_txtNudgeLen.Text, FenleLio.Framework.Globalization.CurrentCulture);
               // Zero and negative lengths are ignored and the previous step stays in force;
               // unparsable text is only logged.
               if (num > 0.0)
               {
                  method_15(num);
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
         // Clearing first means an earlier "Not a number." mark disappears as soon as the text
         // parses or is emptied.
         _errorProvider1.Clear();
         double num = double_1;
         if (_txtNudgeAngle.Text.Length > 0)
         {
            try
            {
               num = double.Parse(_txtNudgeAngle.Text, FenleLio.Framework.Globalization.CurrentCulture);
               if (num > 0.0)
               {
                  method_13(_numericUpDownHandleAngle, num);
               }
            }
            catch (Exception ex)
            {
               _errorProvider1.SetError(_txtNudgeAngle, "Not a number.");
               Console.WriteLine("Invalid: {0}", ex.ToString());
            }

         }
      }

      // relative points
      private IOn3dPoint method_16()
      {
         double x = 0.0, y = 0.0, z = 0.0;
         double c0 = 0.0, c1 = 0.0, c2 = 0.0;

         // In absolute mode the anchor offsets stay zero, so the typed values are taken as world
         // coordinates.
         if (_radioButtonRelative.Checked)
         {
            c0 = (double)_numericUpDownAnchorX.Value;
            c1 = (double)_numericUpDownAnchorY.Value;
            c2 = (double)_numericUpDownAnchorZ.Value;
         }

         x = (double)_numericUpDownHandleX.Value + c0;
         y = (double)_numericUpDownHandleY.Value + c1;
         z = (double)_numericUpDownHandleZ.Value + c2;

         // In polar mode the radius and angle replace only the two axes of the chosen plane; the
         // third axis keeps its Cartesian value from above.
         if (!_radioButtonCartesian.Checked)
         {
            double radius = (double)_numericUpDownHandleRadius.Value;
            // The angle spinner is in degrees; 90 becomes pi/2, so in the XY plane radius 2 gives
            // x = 0 + anchor X and y = 2 + anchor Y.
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
               // The last branch is the ZX plane, with cosine on X and sine on Z.
               x = radius * Math.Cos(radiansAngle) + c0;
               z = radius * Math.Sin(radiansAngle) + c2;
            }
         }

         return new On3dPoint(x, y, z);
      }

      private void _numericUpDownHandleY_ValueChanged(object sender, EventArgs e)
      {
         // bool_1 suppresses moves while the spinners are being filled from code rather than by
         // the user.
         if (bool_1)
            return;


         if (CurrentHandlePoint == null)
         {
            RhUtil.RhinoApp().Print("Please select a handle point.\n");
            return;
         }

         method_17();
         ((Control)sender).Focus();
      }

      private void _numericUpDownHandleAngle_ValueChanged(object sender, EventArgs e)
      {
         if (bool_1)
            return;

         method_17();
      }

      /** doCmd */
      private void method_17()
      {
         // When bool_0 is set the change is routed to method_28 and no move is computed here.
         if (bool_0)
         {
            this.method_28();
            return;
         }

         try
         {
            ICollection<MRhinoObject> objects = this.method_3();

            // Calculate new position
            IOn3dPoint ion3dPoint_ = this.method_16();

            // Grip targets are worked out from the previous position before ion3dPoint_0 is
            // overwritten below; reversing this order would give a zero offset.
            if (this.list_0.Count > 0)
            {
               this.method_18(this.ion3dPoint_0, ion3dPoint_);
               this.timer_0.Interval = this.int_0;
               this.method_20(true);
            }

            // Objects move by the difference between the new and previous handle positions, so
            // nothing moves until a previous position exists.
            if (objects.Count > 0 && this.ion3dPoint_0 != null)
            {
               // moving by distance with CartesianCoordinate relative
               double num = ion3dPoint_.x - this.ion3dPoint_0.x;
               double num2 = ion3dPoint_.y - this.ion3dPoint_0.y;
               double num3 = ion3dPoint_.z - this.ion3dPoint_0.z;
               this.method_23(objects, num, num2, num3);
            }

            // The new position becomes the base for the next step, so each spinner change moves by
            // its own delta only.
            this.ion3dPoint_0 = ion3dPoint_;
            this.ion3dPoint_1 = ion3dPoint_;
            this.class10_0.SetReferencePoint(ion3dPoint_);
         }
         catch (Exception ex)
         {
            Console.WriteLine("ChangeOrMove Error: {0}", (object)ex.ToString());
         }
      }

      private void method_18(RMA.OpenNURBS.IOn3dPoint fromPoint, RMA.OpenNURBS.IOn3dPoint toPoint)
      {
         double num = toPoint.x - fromPoint.x;
         double num2 = toPoint.y - fromPoint.y;
         double num3 = toPoint.z - fromPoint.z;
         // The target list is rebuilt on every call and holds only the references that resolve to
         // a point, so it can be shorter than list_0.
         this.ilist_1.Clear();
         using (List<MRhinoObjRef>.Enumerator enumerator = this.list_0.GetEnumerator())
         {
            while (enumerator.MoveNext())
            {
               IOnPoint onPoint = enumerator.Current.Point();
               if (onPoint != null)
               {
                  // A copy is offset so that the source grip location is left unchanged.
                  On3dPoint on3dPoint = new On3dPoint(onPoint.point);
                  on3dPoint.x += num;
                  on3dPoint.y += num2;
                  on3dPoint.z += num3;
                  this.ilist_1.Add(on3dPoint);
               }
            }
         }
      }

      /** End doCmd */

      private void _numericUpDownAnchorX_ValueChanged(object sender, EventArgs e)
      {
         if (bool_1)
            return;

         // Anchor spinners have no effect in absolute mode.
         if (_radioButtonAbsolute.Checked)
            return;

         on3dPoint_0.x = (double)(double)_numericUpDownAnchorX.Value;
         on3dPoint_0.y = (double)(double)_numericUpDownAnchorY.Value;
         on3dPoint_0.z = (double)(double)_numericUpDownAnchorZ.Value;

         method_5(Axis.All);
         class10_0.ShowTarget(true);
         RhUtil.RhinoApp().ActiveDoc().Redraw();
      }

      // anchor point
      private void _buttonAnchor_Click(object sender, EventArgs e)
      {
         // The other interaction is turned off before the point pick so the two do not compete for
         // input.
         if (class11_0.IsEnabled())
         {
            class11_0.Disable();
         }

         // Select Anchor Point
         MRhinoGetPoint getPoint = new MRhinoGetPoint();
         getPoint.SetCommandPrompt("Select Anchor Point");
         getPoint.AcceptPoint();
         getPoint.AcceptNothing();
         getPoint.GetPoint();
         getPoint.ClearCommandOptions();
         // The point is read even when the user picks nothing, so the anchor then takes whatever
         // Point() returns.
         on3dPoint_0 = new On3dPoint(getPoint.Point());
         getPoint.Dispose();
         method_5(Axis.All);
         method_0(true);
         RhUtil.RhinoApp().ActiveDoc().Redraw();
      }

      // Local origin
      private void _buttonHandleSelect_Click(object sender, EventArgs e)
      {

         MRhinoGetPoint getPoint = new MRhinoGetPoint();
         getPoint.SetCommandPrompt("Select a local origin point(handle)");
         getPoint.AcceptPoint();
         getPoint.AcceptNothing();
         getPoint.GetPoint();
         getPoint.ClearCommandOptions();
         On3dPoint newHandlePoint = new On3dPoint(getPoint.Point());

         // Rel/Float initial handle point is anchor
         if (_radioButtonRelative.Checked && _radioButtonFloat.Checked)
            on3dPoint_0 = newHandlePoint;

         SetHandlePointAbsolute(newHandlePoint);
         getPoint.Dispose();
         RhUtil.RhinoApp().ActiveDoc().Redraw();
         return;

      }

      // Local origins
      // Select all handles
      private void method_19()
      {
         try
         {
            list_0.Clear();
            ilist_1.Clear();
            if (class11_0.IsEnabled())
            {
               class11_0.Disable();
            }

            // Absolute and float modes reset the anchor to the origin; freeze mode keeps the
            // anchor the user set.
            if (_radioButtonAbsolute.Checked || _radioButtonFloat.Checked)
            {
               if (on3dPoint_0 == null)
               {
                  on3dPoint_0 = new On3dPoint();
               }
               else
               {
                  on3dPoint_0.x = (on3dPoint_0.y = (on3dPoint_0.z = 0.0));
               }
            }

            MRhinoGetObject getObject = new MRhinoGetObject();
            On3dPoint on3dPoint = null;
            getObject.SetCommandPrompt("Select a handle point");
            getObject.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.grip_object);
            getObject.AcceptNothing();
            getObject.EnablePostSelect(false);
            // The first pass accepts grips that were already selected, without prompting for new
            // ones.
            IRhinoGet.result result = getObject.GetObjects(1, 0);
            if (getObject.ObjectCount() > 0)
            {
               if (result == IRhinoGet.result.@object)
               {
                  int num2 = 0;
                  while (num2 < getObject.ObjectCount())
                  {
                     list_0.Add(getObject.Object(num2));
                     num2++;
                  }
               }

               // With preselected grips the handle position is picked separately, since several
               // grips give no single point.
               MRhinoGetPoint getPoint = new MRhinoGetPoint();
               getPoint.SetCommandPrompt("Select a handle point");
               getPoint.AcceptPoint();
               getPoint.AcceptNothing();
               getPoint.GetPoint();
               getPoint.ClearCommandOptions();
               on3dPoint = new On3dPoint(getPoint.Point());
               getPoint.Dispose();
            }
            else
            {
               // With nothing preselected the user picks grips one by one, and the handle becomes
               // the last picked grip that has a point.
               getObject.EnablePostSelect(true);
               getObject.EnableOneByOnePostSelect(true);
               getObject.EnableReferenceObjectSelect(false);
               result = getObject.GetObjects(1, 1);
               if (result == IRhinoGet.result.@object)
               {
                  for (int i = 0; i < getObject.ObjectCount(); i++)
                  {
                     MRhinoObjRef mRhinoObjRef = getObject.Object(i);
                     list_0.Add(mRhinoObjRef);
                     IOnPoint onPoint = mRhinoObjRef.Point();
                     if (onPoint != null)
                     {
                        on3dPoint = new On3dPoint(onPoint.point);
                     }
                  }
               }
            }

            // In relative float mode the anchor follows the new handle; this can be null when no
            // point was found.
            if (_radioButtonRelative.Checked && _radioButtonFloat.Checked)
            {
               on3dPoint_0 = on3dPoint;
            }
            SetHandlePointAbsolute(on3dPoint);
            // Clearing the cached dictionary makes class11_0 rebuild it from the new selection.
            class11_0.GripNet = null;

            // Planes are sorted and the rubber band drawn only when grips were actually selected.
            if (list_0.Count > 0)
            {
               SliceQuadTriMesh sliceQuadTriMesh = new SliceQuadTriMesh();
               ilist_0 = sliceQuadTriMesh.GetSortedPlanes(method_22());
               UpdateGripNetRubberBand();
            }

            RhUtil.RhinoApp().ActiveDoc().Redraw();
         }
         catch (Exception ex)
         {
            Console.WriteLine("Pick Grip Point Error: {0}", (object)ex.ToString());
         }
      }
      #endregion
   }
}
