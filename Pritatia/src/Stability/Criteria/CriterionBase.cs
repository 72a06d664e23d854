namespace Pritatia
{
    /// <summary>
    /// A stability criterion as the criterion dialogs hand it around: its description and a way
    /// to copy it.
    /// </summary>
    public abstract class CriterionBase
    {
        public abstract string Description { get; set; }

        /// <summary>Returns a copy that can be changed without touching this criterion.</summary>
        public abstract CriterionBase Copy();
    }
}
