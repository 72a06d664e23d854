using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    /// <summary>
    /// Provides ordering specific to <see cref="UnitPreference" />and consummate with display offset units. The logical order
    /// is first a magnitude ordering in order to select the first <see cref="UnitPreference" /> from the list that exceeds
    /// the current magnitude and then qualified definition. This way, the <see cref="UnitScaleManager" />
    /// will select the first One sorted, the largest displayed unit.
    /// </summary>
    public class UnitPreferenceComparer : IComparer<UnitPreference>
    {
        public int Compare(UnitPreference first, UnitPreference second)
        {
            // A null compares equal to everything, so sort order around nulls is undefined.
            if (first == null || second == null)
            {
                return 0;
            }
            // Sorts by descending threshold, so the largest threshold comes first. For thresholds
            // 1000 and 1, the 1000 entry sorts first; equal thresholds order by unit name.
            if (first.Threshold < second.Threshold) return 1;
            if (first.Threshold > second.Threshold) return -1;
            return first.QualifiedUnitName.CompareTo(second.QualifiedUnitName);
        }
    }
}
