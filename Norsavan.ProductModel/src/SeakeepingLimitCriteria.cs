/*
 * Supplies preset collections of seakeeping limit criteria through static factory methods. Each
 * method creates a named SeakeepingLimitCriteria, adds criterion objects in a fixed order and
 * returns it, with no state shared between calls. Motion limits use SeakeepingLimitCriterion, and
 * event limits use SeakeepingExceedanceCriterion or its slamming, motion-sickness and
 * motion-interruption subclasses, each carrying a location name string such as "Bridge" or
 * "Forefoot". The generic presets use a limit of positive infinity, which every finite response
 * lies below. The standard presets fill in fixed numbers, and NordforskMerchant scales two of them
 * with ship length.
 */
using System;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Plot;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public class SeakeepingLimitCriteria : LimitCriteria
    {

        public SeakeepingLimitCriteria()
        { }

        /// <summary>
        /// Adds one criterion per DegreeOfFreedom value, in enum order, each measured as
        /// significant amplitude with a positive-infinity limit. Units come from the
        /// degree-of-freedom constructor's rule.
        /// </summary>
        public static SeakeepingLimitCriteria ShipMotions()
        {
            SeakeepingLimitCriteria criteria = new() { Name = "Motions" };

            foreach (DegreeOfFreedom dof in Enum.GetValues(typeof(DegreeOfFreedom)))
            {
                SeakeepingLimitCriterion criterion = new(dof, double.PositiveInfinity, StatisticalAmplitudeType.AmplitudeSignificant);
                criteria.Add(criterion);
            }

            return criteria;
        }

        public static SeakeepingLimitCriteria ShipLoads()
        {
            SeakeepingLimitCriteria criteria = new() { Name = "Loads" };
            criteria.Add(new SeakeepingLimitCriterion("SHIP LOADS NOT YET IMPLEMENTED", "CG", 0, ""));

            return criteria;
        }

        /// <summary>
        /// Builds the full set for one point. It adds one criterion per LocalMotionIndex value with
        /// empty units, then emergence, submergence, slamming, green water, motion sickness and
        /// motion-induced interruption at the same point. Each has a positive-infinity limit and
        /// the statistic passed here.
        /// </summary>
        public static SeakeepingLimitCriteria DerivedResponse(string poiName)
        {
            SeakeepingLimitCriteria criteria = new() { Name = "Motions" };

            foreach (LocalMotionIndex lmi in Enum.GetValues(typeof(LocalMotionIndex)))
            {
                SeakeepingLimitCriterion criterion = new(lmi, poiName, double.PositiveInfinity, "", StatisticalAmplitudeType.AmplitudeSignificant);
                criteria.Add(criterion);               
            }

            criteria.Add(new SeakeepingExceedanceCriterion(SeakeepingEventIndex.Emergence, poiName, double.PositiveInfinity, StatisticalExceedanceType.PercentTimeIsOver));
            criteria.Add(new SeakeepingExceedanceCriterion(SeakeepingEventIndex.Submergence, poiName, double.PositiveInfinity, StatisticalExceedanceType.PercentTimeIsOver));
            criteria.Add(new LimitCriterionSlamming(poiName, double.PositiveInfinity, StatisticalExceedanceType.EventsPerHour));
            criteria.Add(new SeakeepingExceedanceCriterion(SeakeepingEventIndex.GreenWaterShipping, poiName, double.PositiveInfinity, StatisticalExceedanceType.PercentTimeIsOver));
            criteria.Add(new LimitCriterionMSI(poiName, double.PositiveInfinity, StatisticalExceedanceType.PercentIncidence));
            criteria.Add(new LimitCriterionMII(poiName, double.PositiveInfinity, StatisticalExceedanceType.PercentRuns));

            return criteria;
        }

        public static SeakeepingLimitCriteria MSIComparison()
        {
            

            // Three motion-sickness criteria at "Bridge" with the same limit (20 percent
            // incidence) and exposure (4 hours), differing only in calculation method, so their
            // results side by side compare the methods.
            SeakeepingLimitCriteria criteria = new() { Name = "MSI Comparison" };

            // motions
            criteria.Add(new LimitCriterionMSI("Bridge", 20.0, StatisticalExceedanceType.PercentIncidence) 
                { ExposureHours = 4.0, CalculationMethod = LimitCriterionMSI.Method.ISO2631});
            criteria.Add(new LimitCriterionMSI("Bridge", 20.0, StatisticalExceedanceType.PercentIncidence)
                { ExposureHours = 4.0, CalculationMethod = LimitCriterionMSI.Method.McCauley });
            criteria.Add(new LimitCriterionMSI("Bridge", 20.0, StatisticalExceedanceType.PercentIncidence)
                { ExposureHours = 4.0, CalculationMethod = LimitCriterionMSI.Method.Simple });

            return criteria;
        }

        public static SeakeepingLimitCriteria MIIUnitComparison()
        {
            // Expresses one interruption limit in three units at "Bridge": 1/60 event per second
            // equals 60 events per hour, plus a 1 percent-of-runs limit. All three set both tip
            // coefficients to 0.25, replacing the constructor's longitudinal default of 0.17.
            SeakeepingLimitCriteria criteria = new() { Name = "MII Unit Comparison" };

            criteria.Add(new LimitCriterionMII("Bridge", 1.0 / 60.0, StatisticalExceedanceType.EventsPerSecond) { 
                LateralTipCoeff = 0.25, LongitudinalTipCoeff = 0.25 });
        
            criteria.Add(new LimitCriterionMII("Bridge", 1.0, StatisticalExceedanceType.PercentRuns) { 
                LateralTipCoeff = 0.25, LongitudinalTipCoeff = 0.25 });
            
            criteria.Add(new LimitCriterionMII("Bridge", 60.0, StatisticalExceedanceType.EventsPerHour) { 
                LateralTipCoeff = 0.25, LongitudinalTipCoeff = 0.25 });

            return criteria;
        }

        public static SeakeepingLimitCriteria NatoHull()
        {
            // Hull event limits, all counted per hour: foredeck-edge submergence 30, forefoot
            // slamming 20 and propeller emergence 90.
            SeakeepingLimitCriteria criteria = new() { Name = "STANAG Hull" };
            criteria.Add(new SeakeepingExceedanceCriterion(SeakeepingEventIndex.Submergence, "Foredeck Edge", 30.0, StatisticalExceedanceType.EventsPerHour));
            criteria.Add(new LimitCriterionSlamming("Forefoot", 20.0, StatisticalExceedanceType.EventsPerHour));
            criteria.Add(new SeakeepingExceedanceCriterion(SeakeepingEventIndex.Emergence, "Propeller", 90.0, StatisticalExceedanceType.EventsPerHour));

            return criteria;
        }

        public static SeakeepingLimitCriteria NatoPersonnel()
        {
            // Roll 4 and pitch 1.5 as significant amplitudes, bridge vertical and lateral force
            // estimators 0.2 g and 0.1 g, and 20 percent motion sickness over 4 hours by the
            // McCauley method. The interruption criterion keeps the constructor's tip
            // coefficients, 0.17 longitudinal and 0.25 lateral.
            SeakeepingLimitCriteria criteria = new() { Name = "STANAG Personnel" };
            criteria.Add(new SeakeepingLimitCriterion(DegreeOfFreedom.Roll, 4.0, StatisticalAmplitudeType.AmplitudeSignificant));
            criteria.Add(new SeakeepingLimitCriterion(DegreeOfFreedom.Pitch, 1.5, StatisticalAmplitudeType.AmplitudeSignificant));

            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.VerticalForceEstimator, "Bridge", 0.2, "g", StatisticalAmplitudeType.AmplitudeSignificant));
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.LateralForceEstimator, "Bridge", 0.1, "g", StatisticalAmplitudeType.AmplitudeSignificant));

            criteria.Add(new LimitCriterionMSI("Bridge", 20.0, StatisticalExceedanceType.PercentIncidence)
            { ExposureHours = 4.0, CalculationMethod = LimitCriterionMSI.Method.McCauley });

            criteria.Add(new LimitCriterionMII("Bridge", 1.0, StatisticalExceedanceType.PercentRuns));

            return criteria;
        }

        public static SeakeepingLimitCriteria NordforskMerchant(double length = 100.0)
        {
            // The FP vertical acceleration limit falls linearly from 0.275 g at length 100 or less
            // to 0.05 g at 330 or more. For example, length 215 gives 0.275 − 0.225/230 × 115 =
            // 0.1625 g. Lengths below 100 keep 0.275, and so does NaN, which fails both
            // comparisons.
            double zCotilLimit = 0.275;
            if(length >= 330.0)
            { zCotilLimit = 0.05; }
            else if(length > 100.0)
            { zCotilLimit = 0.275 + ((0.05 - 0.275) / 230.0) * (length - 100.0); }

            // The slamming limit likewise falls from 0.03 to 0.010 between lengths 100 and 300, so
            // length 200 gives 0.03 − 0.02/200 × 100 = 0.02. The default length of 100 keeps both
            // base values.
            double slamLimit = 0.03;
            if (length >= 300.0)
            { slamLimit = 0.010; }
            else if (length > 100.0)
            { slamLimit = 0.030 + (0.010 - 0.030) / 200.0 * (length - 100.0); }

            SeakeepingLimitCriteria criteria = new() { Name = "NORDFORSK Merchant Vessel" };
            // The four-argument local-motion calls and the roll call fall back to the
            // significant-amplitude statistic from the constructor defaults.
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationZ, "FP", zCotilLimit, "g"));
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationZ, "Bridge", 0.15, "g"));
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationY, "Bridge", 0.12, "g"));
            criteria.Add(new SeakeepingLimitCriterion(DegreeOfFreedom.Roll, 6.0));
            criteria.Add(new LimitCriterionSlamming("Forefoot", slamLimit, StatisticalExceedanceType.PercentTimeIsOver));
            criteria.Add(new SeakeepingExceedanceCriterion(SeakeepingEventIndex.Submergence, "Deck", 0.050, StatisticalExceedanceType.PercentTimeIsOver));

            return criteria;
        }

        public static SeakeepingLimitCriteria NordforskNaval()
        {
            // Same six criteria as the merchant set, but with fixed values: 0.275 g at FP, 0.20 g
            // vertical and 0.10 g lateral at the bridge, and roll 4.
            SeakeepingLimitCriteria criteria = new() { Name = "NORDFORSK Naval Vessel" };
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationZ, "FP", 0.275, "g"));
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationZ, "Bridge", 0.20, "g"));
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationY, "Bridge", 0.10, "g"));
            criteria.Add(new SeakeepingLimitCriterion(DegreeOfFreedom.Roll, 4.0));
            criteria.Add(new LimitCriterionSlamming("Forefoot", 0.03, StatisticalExceedanceType.PercentTimeIsOver));
            criteria.Add(new SeakeepingExceedanceCriterion(SeakeepingEventIndex.Submergence, "Deck", 0.050, StatisticalExceedanceType.PercentTimeIsOver));

            return criteria;
        }

        public static SeakeepingLimitCriteria NordforskFastSmall()
        {
            // Differs from the naval set only in vertical acceleration: 0.65 g at FP and 0.275 g
            // at the bridge.
            SeakeepingLimitCriteria criteria = new() { Name = "NORDFORSK Fast Small Vessel" };
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationZ, "FP", 0.65, "g"));
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationZ, "Bridge", 0.275, "g"));
            criteria.Add(new SeakeepingLimitCriterion(LocalMotionIndex.BodyAccelerationY, "Bridge", 0.10, "g"));
            criteria.Add(new SeakeepingLimitCriterion(DegreeOfFreedom.Roll, 4.0));
            criteria.Add(new LimitCriterionSlamming("Forefoot", 0.03, StatisticalExceedanceType.PercentTimeIsOver));
            criteria.Add(new SeakeepingExceedanceCriterion(SeakeepingEventIndex.Submergence, "Deck", 0.050, StatisticalExceedanceType.PercentTimeIsOver));
         
            return criteria;
        }


    }
}
