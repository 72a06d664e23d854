/*
 * Lays out a ship lines drawing on a paper page, using fields shared across the partial class.
 * UpdateHydrostatics refreshes rounded principal dimensions. UpdateLayoutAndScale reads paper and
 * margins from the form, creates and activates a page view, and fills viewBoxLowerLeft and
 * viewBoxUpperRight with three boxes. Translate and CreateCuttingPlane both read those box
 * corners, so UpdateLayoutAndScale must run first. Translate also takes the drawScaleRatio that
 * UpdateLayoutAndScale produces and builds one model-to-page transform per box. CreateCuttingPlane
 * builds a plane surface standing in one of the boxes.
 */
#define TRACE
using System;
using System.Windows.Forms;
using System.Drawing;
using Rhino;
using RMA;
using RMA.OpenNURBS;
using RMA.Rhino;
using Pritatia;
using Pritatia.Geometry;
using Pritatia.Stability;
using Pritatia.WeightAndCost;
using Pritatia.Forms;
using Pritatia.Utilities;
using Rhino.Input.Custom;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using Norsavan.ProductModel;
using Microsoft.CSharp;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using IHydrostatics = Pritatia.Stability.IHydrostatics;

namespace Pritatia.Commands
{
   /// <summary>
   /// Creates hull drawings in a page view
   /// </summary>
   public partial class CreateLinesDrawing : MRhinoCommand
   {
      void UpdateHydrostatics()
      {
         IHydrostatics hydroProp;
         // The form's flag records whether the computation succeeded. The dimension fields change
         // only on success; on failure they keep their old values and a warning is shown.
         linesDrawingForm.PriCharCreated = ComputeDesignHydrostatics(out hydroProp);
         if (linesDrawingForm.PriCharCreated)
         {
            // Each value is rounded to three decimals, e.g. 12.34567 becomes 12.346. Math.Round
            // rounds exact midpoints to even by default.
            this.loa = Math.Round(hydroProp.Loa, 3);
            this.boa = Math.Round(hydroProp.Boa, 3);
            this.depth = Math.Round(hydroProp.Depth, 3);
            this.draft = Math.Round(hydroProp.Draft, 3);
            this.lwl = Math.Round(hydroProp.Lwl, 3);
            this.bwl = Math.Round(hydroProp.Bwl, 3);
            this.displacement = Math.Round(hydroProp.Displacement, 3);
            this.wetArea = Math.Round(hydroProp.WetArea, 3);
            this.cb = Math.Round(hydroProp.Cb, 3);
            this.cp = Math.Round(hydroProp.Cp, 3);
         } // if
         else
            MessageBox.Show("Design hydrostatics computations failed.", "Hydrostatics Warning",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
      } // UpdateHydrostatics()

      /// <summary>
      /// Reads paper and margins from the form, creates and activates a page view, and fills
      /// viewBoxLowerLeft and viewBoxUpperRight with the lower-left and upper-right corners of the
      /// plan, profile and body view boxes.
      /// </summary>
      void UpdateLayoutAndScale(string name, ref double drawScaleRatio, ref MRhinoPageView pView)
      {
         double titleBlockHeight;
         double pageViewBoxWidth, pageViewBoxHeight;
         double borderInset, titleblockInsetX, titleblockInsetY;

         // Get user specified values from LinesDrawingForm
         paperWidth = linesDrawingForm.PaperWidth;
         // These fields are re-read from the form on each call, so the in-place unit conversion
         // further down does not compound across calls.
         paperHeight = linesDrawingForm.PaperHeight;
         rightMargin = linesDrawingForm.RightMargin;
         leftMargin = linesDrawingForm.LeftMargin;
         topMargin = linesDrawingForm.TopMargin;
         bottomMargin = linesDrawingForm.BottomMargin;

         // create and activate a page view
         pView = MRhinoPageView.CreatePageView(name);
         // The paper size is set in the form's unit system before the view is made active.
         pView.SetPaperSize(linesDrawingForm.UnitSystem, paperWidth, paperHeight);
         RhUtil.RhinoApp().SetActiveView(pView);
         OrcaManager orcaManager = OrcaManager.TheOrcaManager();

         // compute size of hull drawing chunk
         drawScaleRatio = pageUnitScale / linesDrawingForm.LayoutScale;
         pageViewBoxWidth = drawScaleRatio * (orcaManager.Beam(linesDrawingForm.BoundingBox.Max()) - orcaManager.Beam(linesDrawingForm.BoundingBox.Min()));
         // The height uses the larger absolute offset of the two bounding-box corners, which is a
         // half-extent about zero. This is why the boxes below are 2 * pageViewBoxHeight tall or
         // wide.
         pageViewBoxHeight = drawScaleRatio * Math.Max(Math.Abs(orcaManager.Offset(linesDrawingForm.BoundingBox.Max())),
                                                       Math.Abs(orcaManager.Offset(linesDrawingForm.BoundingBox.Min())));
         // Despite its name, this holds the scaled depth-direction extent of the bounding box.
         titleBlockHeight = drawScaleRatio * (orcaManager.Depth(linesDrawingForm.BoundingBox.Max()) - orcaManager.Depth(linesDrawingForm.BoundingBox.Min()));

         // convert registered paper size from inches to active unit system 
         paperHeight *= pageUnitScale;
         paperWidth *= pageUnitScale;
         leftMargin *= pageUnitScale;
         rightMargin *= pageUnitScale;
         topMargin *= pageUnitScale;
         bottomMargin *= pageUnitScale;
         drawingTextHeight *= pageUnitScale;

         // One eighth of an inch expressed in the document's page units, e.g. 0.125 * 25.4 = 3.175
         // when the page units are millimetres.
         titleblockInsetX = 0.125 * OnUtil.UnitScale(IOn.unit_system.inches,
                                                     RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system);
         // This default vertical inset applies only when no title block is drawn.
         titleblockInsetY = 5 * titleblockInsetX;
         borderInset = 0.0;

         // add the title block height
         if (linesDrawingForm.TitleBlockChecked)
         {
            // A border inset is added only when a title block or border is enabled; otherwise it
            // stays 0.
            borderInset = titleblockInsetX;
            // Reserves room for text lines; with drawingTextHeight 2.5 this gives 2.5 * 1.6 + 2.5
            // * 1.2 * 7 = 4 + 21 = 25.
            titleblockInsetY = drawingTextHeight * 1.6 + drawingTextHeight * 1.2 * 7.0;
         }
         else if (linesDrawingForm.BorderChecked)
            borderInset = titleblockInsetX;

         // compute bounding box in world coordinates
         viewBoxLowerLeft[0] = new On2dPoint(
             leftMargin + 4.0 * titleblockInsetX + borderInset,
             bottomMargin + 5.0 * borderInset + titleblockInsetY);
         // Box 1 shares box 0's left edge and hangs from the top inset. Its bottom sits one depth
         // extent below its top.
         viewBoxLowerLeft[1] = new On2dPoint(viewBoxLowerLeft[0].x,
             paperHeight - 2.0 * (topMargin + 2.0 * titleblockInsetX +
                 borderInset) - titleBlockHeight);
         // Box 2 is right-aligned inside the right inset and is 2 * pageViewBoxHeight wide. It
         // shares box 1's vertical span.
         viewBoxLowerLeft[2] = new On2dPoint(
             paperWidth - (rightMargin + 4.0 * titleblockInsetX + borderInset) - 2.0 * pageViewBoxHeight,
             paperHeight - 2.0 * (topMargin + 2.0 * titleblockInsetX +
                 borderInset) - titleBlockHeight);
         // world coordinates that contain the actual hull views
         viewBoxUpperRight[0] = new On2dPoint(
             viewBoxLowerLeft[0].x + pageViewBoxWidth,
             viewBoxLowerLeft[0].y + 2.0 * pageViewBoxHeight);
         // Boxes 1 and 2 end at the same top edge, inside the top margin, inset and border.
         viewBoxUpperRight[1] = new On2dPoint(
             viewBoxLowerLeft[1].x + pageViewBoxWidth,
             paperHeight - 2.0 * (topMargin + 2.0 * titleblockInsetX + borderInset));
         viewBoxUpperRight[2] = new On2dPoint(
             paperWidth - (rightMargin + 4.0 * titleblockInsetX + borderInset),
             paperHeight - 2.0 * (topMargin + 2.0 * titleblockInsetX + borderInset));
      } // UpdateLayoutAndScale( drawScaleRatio, ...)


      OnXform[] Translate( double drawScaleRatio )
      {
         double sectionScale;
         OnXform Translator, Shifter, Rotator;
         OnXform[] translation;

         double xShift, yShift;

         // One uniform factor is used for all three axes, so shapes keep their proportions on the
         // page.
         sectionScale = drawScaleRatio;
         Translator = new OnXform();
         Translator.Scale( sectionScale, sectionScale, sectionScale );
         Shifter = new OnXform();
         Rotator = new OnXform();
         translation = new OnXform[ 3 ];
         // These are the scaled beam and depth coordinates of the bounding-box centre. Subtracting
         // them below moves the model centre, rather than the model origin, onto the box centre.
         xShift = sectionScale * orcaManager.Beam( linesDrawingForm.BoundingBox.Center() );
         yShift = sectionScale * orcaManager.Depth( linesDrawingForm.BoundingBox.Center() );

         for (int i = 0; i < 3; i++)
         {
            translation[i] = new OnXform();

            // Only boxes 0 and 1 are shifted in x; the shift's sign follows UpToStern and the sign
            // of the beam axis. Only boxes 1 and 2 are shifted in y.
            double xCenter = (viewBoxUpperRight[i].x + viewBoxLowerLeft[i].x) / 2.0 - ((i == 2) ? 0.0 :
                ((orcaManager.UpToStern() == true) ? 1 : -1) * Math.Sign(orcaManager.Beam(orcaManager.Beam())) * xShift);
            double yCenter = (viewBoxUpperRight[i].y + viewBoxLowerLeft[i].y) / 2.0 - ((i == 0) ? 0.0 :
                Math.Sign(orcaManager.Depth(orcaManager.Offset())) * yShift);

            // set translation point 
            Shifter.Translation( xCenter, yCenter, 0.0 );
            Rotator.Identity();

            // Remember that when looking in direction of -zaxis, +xaxis points toward 
            // the LEFT (the negative y direction)
            On3dVector refVector = new On3dVector(
                (orcaManager.UpToStern() == true) ? OnUtil.On_xaxis.x : -OnUtil.On_xaxis.x,
                OnUtil.On_xaxis.y, OnUtil.On_xaxis.z );

            // Each Rotation call maps the first three direction vectors onto the last three. Box 0
            // puts the offset direction out of the page, box 1 puts length out of the page, and
            // box 2 puts beam out of the page.
            switch (i)   
            {
            case 0:             
               Rotator.Rotation( orcaManager.Beam(),   orcaManager.Length(),    orcaManager.Offset(),     
                                 refVector,                                  // Reference vector
                                 OnUtil.On_yaxis,  OnUtil.On_zaxis );
               break;
            case 1:             
               Rotator.Rotation( orcaManager.Beam(),  orcaManager.Offset(),  orcaManager.Length(),     
                                 refVector,                                  // Reference vector
                                 OnUtil.On_yaxis,  OnUtil.On_zaxis );
               break;
            case 2:
               Rotator.Rotation( orcaManager.Length(),  orcaManager.Offset(),  orcaManager.Beam(),   
                                 OnUtil.On_xaxis,  OnUtil.On_yaxis,     // Reference vectors
                                 OnUtil.On_zaxis );
               break;
            default:
               break;
            } // switch

            // The rightmost factor applies first: scale, then rotate, then move to the box centre.
            // Applying the shift last keeps it from being scaled or rotated.
            translation[i] = Shifter * Rotator * Translator;
         } // for

         return translation;
      } // Translate( drawScaleRatio )

      OnPlaneSurface CreateCuttingPlane( int lineNum )
      {
         On3dPoint  origin, xAxis, yAxis;
         OnPlaneSurface cuttingPlane;

         xAxis  = new On3dPoint();
         yAxis  = new On3dPoint();
         origin = new On3dPoint();

         // lineNum selects the box. For any other value, or for box 0 with neither flag set, all
         // three points stay at the origin.
         switch (lineNum)
         {
         case 0:
            // For a waterline the origin is three quarters of the way up box 0; e.g. a box from y
            // 10 to 50 gives 40.
            if (isWaterline)
            {
               origin = new On3dPoint(
                        (pageViewBoxLowerLeft(0).x + viewBoxUpperRight[0].x) / 2.0,
                        (viewBoxLowerLeft[0].y + 3.0 * viewBoxUpperRight[0].y) / 4.0, 0.0);
               xAxis  = new On3dPoint( viewBoxUpperRight[0] );
               // The third point lies one unit along z above the origin. The plane therefore
               // stands perpendicular to the page through the origin and the second point.
               yAxis  = new On3dPoint( origin.x, origin.y, 1.0 );
            }
            // When both flags are set, this branch runs second and its points replace the
            // waterline ones.
            if (isDiagonal)
            {
               origin = new On3dPoint(  
                        ( viewBoxLowerLeft[0].x  + viewBoxUpperRight[0].x ) / 2.0,
                        ( viewBoxLowerLeft[0].y  + viewBoxUpperRight[0].y ) / 2.0, 0.0 );
               xAxis  = new On3dPoint( viewBoxUpperRight[0].x, viewBoxLowerLeft[0].y, 0.0 );
               yAxis  = new On3dPoint( origin.x, origin.y, 1.0 );
            }
            break;
         case 1:
            origin = new On3dPoint(  
                     ( viewBoxLowerLeft[1].x  + viewBoxUpperRight[1].x ) / 2.0,
                     ( viewBoxLowerLeft[1].y  + viewBoxUpperRight[1].y ) / 2.0, 0.0 );
            xAxis  = new On3dPoint( viewBoxUpperRight[1].x, viewBoxLowerLeft[1].y, 0.0 );
            yAxis  = new On3dPoint( origin.x, origin.y, 1.0 );
            break;
         case 2:
            // The body view's plane sits at a quarter of the width from the left edge when
            // isOppositeSideOfMidship is set, otherwise at a quarter from the right.
            if (isOppositeSideOfMidship)
            {
               origin = new On3dPoint( 
                        ( viewBoxLowerLeft[2].x * 3.0 + viewBoxUpperRight[2].x ) / 4.0,
                        ( viewBoxLowerLeft[2].y  + viewBoxUpperRight[2].y ) / 2.0, 0.0 );
               // With this option, the second point is box 2's lower-left corner, so the plane
               // runs toward the left edge.
               xAxis  = new On3dPoint( viewBoxLowerLeft[2] );
               yAxis  = new On3dPoint( origin.x, origin.y, 1.0 );
            }
            else
            {
               origin = new On3dPoint( 
                        ( viewBoxLowerLeft[2].x  + 3.0 * viewBoxUpperRight[2].x ) / 4.0,
                        ( viewBoxLowerLeft[2].y  + viewBoxUpperRight[2].y ) / 2.0, 0.0 );
               xAxis  = new On3dPoint( viewBoxUpperRight[2].x, viewBoxLowerLeft[2].y, 0.0 );
               yAxis  = new On3dPoint( origin.x, origin.y, 1.0 );
            }
            break;
         default:
            break;
         } // switch

         cuttingPlane = new OnPlaneSurface( new OnPlane( origin, xAxis, yAxis ) );
         // The half-size is the distance from origin to the second point. For origin (30, 20) and
         // point (50, 10) it is sqrt(400 + 100) ≈ 22.36.
         double height = new On3dVector( origin.x - xAxis.x, origin.y - xAxis.y,
                                         origin.z - xAxis.z ).Length();
         // Only the first parameter direction is resized, to span from -height to +height about
         // the origin.
         cuttingPlane.SetExtents( 0, new OnInterval( -height, height ) );
         return cuttingPlane;
      } // CreateCuttingPlane()
   } // CreateLinesDrawing
} // Pritatia.Commands
