using System;
using System.Collections.Generic;
using Pritatia.Stability;

namespace Pritatia
{
    /// <summary>
    /// A stability criterion: a description, the heeling arm type it is checked with (HcType) and
    /// the limits that must all hold.
    /// </summary>
    public abstract class Criteria : CriterionBase
    {
        private string description = string.Empty;
        private List<Limit> limits = new List<Limit>();
        private DateTime lastModified = DateTime.Now;

        public override string Description
        {
            get { return description; }
            set { description = value ?? string.Empty; Touch(); }
        }

        /// <summary>The heeling arm type the criterion is checked with.</summary>
        public HaType HcType { get; set; }

        public IList<Limit> Limits
        {
            get { return limits; }
            set { limits = value == null ? new List<Limit>() : new List<Limit>(value); Touch(); }
        }

        public void SetLimits(IList<Limit> newLimits)
        {
            Limits = newLimits;
        }

        public DateTime GetLastModified()
        {
            return lastModified;
        }

        /// <summary>Sets the modification time (used when reading a stored criterion).</summary>
        public void SetLastModified(DateTime when)
        {
            lastModified = when;
        }

        protected void Touch()
        {
            lastModified = DateTime.Now;
        }

        /// <summary>
        /// True when a limit only makes sense against a heeling arm: residual righting arms or
        /// areas, or the equilibrium and second-intercept angles where the arms cross.
        /// </summary>
        public bool RequiresHeeling()
        {
            foreach (Limit limit in limits)
            {
                if (limit.LmtType == LimitType.ResGZ || limit.LmtType == LimitType.ResArea)
                    return true;
                foreach (string text in new[] { limit.LmtAngle1, limit.LmtAngle2, limit.LmtRequirement })
                {
                    if (text == null)
                        continue;
                    if (text.IndexOf(LimitAngle.Equilibrium.ToString(), StringComparison.OrdinalIgnoreCase) >= 0 ||
                        text.IndexOf(LimitAngle.SecondIntercept.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>Copies description, heeling type, limits and time into another criterion.</summary>
        protected T CopyTo<T>(T copy) where T : Criteria
        {
            copy.description = description;
            copy.HcType = HcType;
            copy.limits = new List<Limit>();
            foreach (Limit limit in limits)
                copy.limits.Add(new Limit(limit));
            copy.lastModified = lastModified;
            return copy;
        }

        public override string ToString()
        {
            return description;
        }
    }
}
