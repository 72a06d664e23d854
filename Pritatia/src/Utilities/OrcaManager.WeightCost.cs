namespace Pritatia.Utilities
{
    /// <summary>
    /// The unit views of the weight and cost forms.
    /// </summary>
    public partial class OrcaManager
    {
        /// <summary>The active model's unit factors.</summary>
        public Pritatia.Orca ActiveOrcaModel { get { return new Pritatia.Orca(Units); } }

        /// <summary>The document's unit state.</summary>
        public DocumentState getOrcaDocument() { return new DocumentState(Units); }
    }
}
