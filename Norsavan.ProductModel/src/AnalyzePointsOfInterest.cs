using System.Collections.Generic;
using System;

using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
  public static class AnalyzePointsOfInterest
  {
    /// <summary>
    /// Writes the current time-domain motions of the point into poiState, or into dynamicState when
    /// poiState is null. Throws without a dynamic state or a wave environment.
    /// </summary>
    public static void Evaluate( IDynamicState dynamicState, IEnumerable<IEnvironment> environments,
      AnalysisPointOfInterest poi, IState poiState = null )
    {
      if ( dynamicState == null )
      {
        throw new ArgumentException( "AnalyzePointsOfInterest.Evaluate must have a non-null dynamic state." );
      }

      IWaveEnvironment envWave = null;
      // Keeps the last wave environment found if several are given.
      foreach ( IEnvironment env in environments )
      {
        if ( env is IWaveEnvironment )
        {
          envWave = env as IWaveEnvironment;
        }
      }

      if ( envWave == null )
      {
        throw new ArgumentException( "AnalyzePointsOfInterest.Evaluate must have a valid wave environment." );
      }

      // Read but not used in this method.
      double G = envWave.Gravity.ReferenceAcceleration;

      // Only displacements, velocities, accelerations and relative motions are evaluated here
      List<LocalMotionType> desiredTypes = new List<LocalMotionType>();
      desiredTypes.Add( LocalMotionType.Displacement );
      desiredTypes.Add( LocalMotionType.Velocity );
      desiredTypes.Add( LocalMotionType.Acceleration );
      desiredTypes.Add( LocalMotionType.AccelerationBody );
      desiredTypes.Add( LocalMotionType.RelativeDisplacementZ );
      desiredTypes.Add( LocalMotionType.RelativeVelocityZ );
      // Stored as NaN so relative displacement is computed at most once per call.
      double relDisp = double.NaN;   // assign relative displacement a priori...in case it is needed by rel vel.


      foreach ( LocalMotionType lmt in desiredTypes )
      {
        // Group flags such as Displacement need all of their axis bits set to count.
        if ( ( poi.MotionFlags & lmt ) == lmt )
        {
          Object per = null;      // performance evaluated in respective computational methods
          switch ( lmt )
          {
            case LocalMotionType.Displacement:
              CalculateDisplacement( dynamicState, poi, out per );
              break;

            case LocalMotionType.Velocity:
              CalculateVelocity( dynamicState, poi, out per );
              break;

            case LocalMotionType.AccelerationBody:
              CalculateAccelBody( dynamicState, poi, out per );
              break;

            case LocalMotionType.Acceleration:
              CalculateAccelWorld( dynamicState, poi, out per );
              break;

            case LocalMotionType.RelativeDisplacementZ:
              if ( Double.IsNaN( relDisp ) )
              {
                CalculateRelDisplacement( dynamicState, envWave, poi, out relDisp );
              }
              per = relDisp;
              break;

            case LocalMotionType.RelativeVelocityZ:
              CalculateRelVelocity( dynamicState, envWave, poi, out per );
              break;

            default:
              throw new ArgumentException( "Invalid point of interest derived response type encountered." );
          }

          IVariableDescriptor varDesc = poi.GetDescriptor( lmt );
          if ( poiState == null )
          {
            // Creates the variable if absent, then stores the boxed result.
            dynamicState.FindVariable( varDesc, true ).Value = per;
          }
          else
          {
            poiState.FindVariable( varDesc, true ).Value = per;
          }
        }
      }
    }

    private static bool CalculateDisplacement( IDynamicState state, IAnalysisPointOfInterest point, out object displacement )
    {
      // in body coordinates, displacements at the POI are just the body state displacements
      // assuming body and world frames are identical at the same origin
      Point3DVal pBody = point.Location;

      // World position of the point, not an offset from its rest position.
      displacement = state.BodyToWorld.TransformPoint( pBody );

      return true;
    }

    private static bool CalculateVelocity( IDynamicState state, IAnalysisPointOfInterest point, out object velocity )
    {
      Vector3DVal velBody = new Vector3DVal();

      Vector3DVal v = state.ComputeVelocityAtPoint( point.Location );
      velBody = new Vector3DVal( v.X, v.Y, v.Z );
      velocity = state.BodyToWorld.TransformVector( velBody );

      return true;
    }

    private static bool CalculateAccelBody( IDynamicState state, IAnalysisPointOfInterest point, out object acceleration )
    {
      // acceleration at the point of interest in the body coordinate system
      Vector3DVal accelBody = new Vector3DVal();

      Vector3DVal v = state.ComputeAccelerationAtPoint( point.Location, true );
      accelBody = new Vector3DVal( v.X, v.Y, v.Z );

      if ( point.UseAddedGravity == true )
      {
        // Adds the gravity vector of StandardG along world +Z turned into body axes, not the
        // environment gravity value.
        accelBody += state.WorldToBody.TransformVector( new Vector3DVal( 0.0, 0.0, Gravity.StandardG ) );
      }

      // Sign flip is done after gravity is added, so it flips gravity too.
      if ( point.UseReversePolarity == true )
      {
        accelBody *= -1.0;
      }

      acceleration = accelBody;
      return true;
    }

    private static bool CalculateAccelWorld( IDynamicState state, IAnalysisPointOfInterest point, out object acceleration )
    {
      // body acceleration at the point of interest transformed by the body to world matrix
      object accelBody;
      // World acceleration includes the added gravity and polarity flip set on the point.
      CalculateAccelBody( state, point, out accelBody );

      acceleration = state.BodyToWorld.TransformVector( (Vector3DVal)accelBody );
      return true;
    }

    private static bool CalculateRelDisplacement( IDynamicState state, IWaveEnvironment wave, IAnalysisPointOfInterest point, out double relDisplacement )
    {
      // in body coordinates, displacements at the POI are just the body state displacements
      // assuming body and world frames are identical at the same origin
      Point3DVal pBody = point.Location;

      // need world location of the point of interest to evalue freesurface
      Point3DVal pWView = state.BodyToWorld.TransformPoint( pBody );
      Vector3DVal surface = new Vector3DVal( 0.0, 0.0, wave.EvaluateWaveHeight( pWView.X, pWView.Y, state.Time ) );

      // Positive when the point is above the local wave surface at the current time.
      relDisplacement = pWView.Z - surface.Z;

      return true;
    }

    private static bool CalculateRelVelocity( IDynamicState state, IWaveEnvironment wave, IAnalysisPointOfInterest point, out object relVelocity )
    {
      // in body coordinates, displacements at the POI are just the body state displacements
      // assuming body and world frames are identical at the same origin
      Point3DVal pBody = point.Location;

      // vertical velocity of the body at the POI
      Vector3DVal bodyVel = state.BodyToWorld.TransformVector( state.ComputeVelocityAtPoint( point.Location ) );

      // need world location of the point of interest to evalue freesurface
      Point3DVal pWView = state.BodyToWorld.TransformPoint( pBody );
      Vector3DVal waveVel = wave.EvaluateOrbitalVelocityAtFreeSurface( pWView.X, pWView.Y, state.Time );

      // Only vertical parts are compared; body velocity is turned into world axes first to match
      // the wave velocity.
      relVelocity = bodyVel.Z - waveVel.Z;
      return true;
    }
  }
}
