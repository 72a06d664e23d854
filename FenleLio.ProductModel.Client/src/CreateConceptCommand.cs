/*
 * Creates a concept with descriptive text, mass, center of mass and six inertia values, and files
 * it under a chosen taxonomy. The constructor registers thirteen arguments with the parent
 * taxonomy first and tags the numeric ones with unit attributes. Initialize fills the author with
 * the context's current user name, and ValidateArguments requires the parent taxonomy to accept
 * IConcept. Execute copies the argument values onto a new Concept, adds it to the document and
 * links it into the taxonomy under the entered name.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.Geometry;

using FenleLio.Geometry.Client;


namespace FenleLio.ProductModel.Client
{
    public class CreateConceptCommand : CommandBase
    {
        private TaxonomyCommandArgument _parentTaxonomyArg;
        private StringCommandArgument _conceptNameArg;
        private StringCommandArgument _conceptTitleArg;
        private StringCommandArgument _conceptAuthorArg;
        private StringCommandArgument _conceptDescriptionArg;
        private DoubleCommandArgument _conceptMassArg;
        private Point3dCommandArgument _conceptCenterOfMassArg;
        private DoubleCommandArgument _conceptIxxArg;
        private DoubleCommandArgument _conceptIyyArg;
        private DoubleCommandArgument _conceptIzzArg;
        private DoubleCommandArgument _conceptIxyArg;
        private DoubleCommandArgument _conceptIxzArg;
        private DoubleCommandArgument _conceptIyzArg;

        public CreateConceptCommand()
        {
            _parentTaxonomyArg = new TaxonomyCommandArgument("Parent Taxonomy", "Select the parent taxonomy for this Concept");
            _conceptNameArg = new StringCommandArgument("Concept Name", "Enter the name of the Concept", "New Concept" );
            _conceptTitleArg = new StringCommandArgument("Title", "Enter the title of the Concept", "New Concept Title");
            _conceptAuthorArg = new StringCommandArgument("Author", "Enter the author of the Concept", "Concept Author"); 
            _conceptDescriptionArg = new StringCommandArgument("Description", "Enter the description of the Concept", "Concept Description");
            // Every numeric argument defaults to 0, and the center of mass below defaults to the
            // origin.
            _conceptMassArg = new DoubleCommandArgument("Mass", "Enter the concept mass",0);
            // The unit attribute records the physical dimension of the value: mass here, and
            // length for the center of mass below.
            _conceptMassArg.Attributes = new Attribute[] 
            {
                new UnitAttribute(BaseDimension.Mass)
            };
            _conceptCenterOfMassArg = new Point3dCommandArgument("Center of Mass", "Enter the concept center of mass", new Point3d(0,0,0));
            _conceptCenterOfMassArg.Attributes = new Attribute[]
            {
                new UnitAttribute(BaseDimension.Length)
            };
            _conceptIxxArg = new DoubleCommandArgument("Ixx", "Enter the concept Ixx",0);

            _conceptIxxArg.Attributes = new Attribute[]
            {
                new UnitAttribute(DerivedDimension.AreaMoment)
            };
            _conceptIyyArg = new DoubleCommandArgument("Iyy","Enter the concept Iyy",0);
            _conceptIyyArg.Attributes = new Attribute[]
            {
                new UnitAttribute(DerivedDimension.AreaMoment)
            };
            _conceptIzzArg = new DoubleCommandArgument("Izz", "Enter the concept Izz",0);
            _conceptIzzArg.Attributes = new Attribute[]
            {
                new UnitAttribute(DerivedDimension.AreaMoment)
            };
            _conceptIxyArg = new DoubleCommandArgument("Ixy", "Enter the concept Ixy",0);
            _conceptIxyArg.Attributes = new Attribute[]
            {
                new UnitAttribute(DerivedDimension.AreaMoment)
            };
            _conceptIxzArg = new DoubleCommandArgument("Ixz", "Enter the concept Ixz",0);
            _conceptIxzArg.Attributes = new Attribute[]
            {
                new UnitAttribute(DerivedDimension.AreaMoment)
            };
            _conceptIyzArg = new DoubleCommandArgument("Iyz", "Enter the concept Iyz",0);
            _conceptIyzArg.Attributes = new Attribute[]{
                new UnitAttribute(DerivedDimension.AreaMoment)
            };


            // The array order is the argument order, with the parent taxonomy first and the name
            // second. Resetting the index to 0 makes the parent taxonomy the first current
            // argument.
            base.AddArgumentRange(new ICommandArgument[] { _parentTaxonomyArg,
                                                        _conceptNameArg,
                                                        _conceptTitleArg,
                                                        _conceptAuthorArg,
                                                        _conceptDescriptionArg,
                                                        _conceptMassArg,
                                                        _conceptCenterOfMassArg,
                                                        _conceptIxxArg,
                                                        _conceptIyyArg,
                                                        _conceptIzzArg,
                                                        _conceptIxyArg,
                                                        _conceptIxzArg,
                                                        _conceptIyzArg
                                                     } );
            this._currentArgumentIndex = 0;
        }

        public override void Initialize(IContext context)
        {
            base.Initialize(context);
            // The index is saved after base.Initialize and restored after SetCanonical, so filling
            // the author default leaves the current argument where base.Initialize put it.
            int saveIndex = this._currentArgumentIndex;
            _conceptAuthorArg.SetCanonical(this._context.CurrentUserName, false);
            this._currentArgumentIndex = saveIndex;
        }

        public override ArgumentValidationResultCollection ValidateArguments()
        {
            ArgumentValidationResultCollection validationResult = base.ValidateArguments();

            // IsAcceptable is asked only when the taxonomy argument passed base validation, so
            // this method never reads Value from an invalid argument.
            if (validationResult[this._parentTaxonomyArg.Name].IsValid)
            {
                if( _parentTaxonomyArg.Value.IsAcceptable(typeof(IConcept)) == false ) 
                {
                    validationResult[this._parentTaxonomyArg.Name].SetCanonical(false,"Restrictions on parent taxonomy are incompatable with a ship concept");
                }
            }
                
           
            return validationResult;
        }

        public override object Execute()
        {
            if (this.IsInitialized == false)
            {
                throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
            }
            // The name argument is not copied onto the concept. It is used only as the taxon name
            // when the concept is appended to the parent taxonomy.
            Concept concept = new Concept();
            concept.Title = _conceptTitleArg.Value;
            concept.Author = _conceptAuthorArg.Value;
            concept.Description = _conceptDescriptionArg.Value;
            concept.Mass = _conceptMassArg.Value;
            concept.CenterOfMass = _conceptCenterOfMassArg.Value.Value;
            concept.Ixx = _conceptIxxArg.Value;
            concept.Iyy = _conceptIyyArg.Value;
            concept.Izz = _conceptIzzArg.Value;
            concept.Ixy = _conceptIxyArg.Value;
            concept.Ixz = _conceptIxzArg.Value;
            concept.Iyz = _conceptIyzArg.Value;

            try
            {
                // The concept is registered with the document before it is linked into the
                // taxonomy. If either step throws, the catch deletes it from the document so a
                // failed link does not leave the concept behind.
                this._context.Document.AddInstance(concept);
                this._parentTaxonomyArg.Value.AppendChildTaxon(this._conceptNameArg.Value, concept);
            }
            catch (Exception e)
            {
                // The context and document are checked for null so the cleanup does not
                // dereference a missing document. The original error becomes the inner exception
                // of the rethrown one.
                if (this._context != null && this._context.Document != null)
                    this._context.Document.DeleteInstance(concept);
                concept = null;
                throw new System.InvalidOperationException("Could not create new concept", e);
            }
            return concept;
        }
    }
}
