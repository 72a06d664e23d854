/*
 * Lets the user pick an existing concept and edit its title, author, description, mass, center of
 * mass and six inertia terms. The constructor registers the concept argument first and the eleven
 * value arguments after it. Each time validation finds the concept valid and it differs from the
 * last one loaded, its current values are copied into the value arguments. Execute then writes the
 * argument values back onto the same concept object and returns it. The command keeps its own
 * state between validation passes in `_isInitialized` and `_loadedConcept`.
 */
using System;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.Geometry;
using FenleLio.Geometry.Client;

namespace FenleLio.ProductModel.Client 
{
	public class EditConceptCommand : CommandBase
	{
		/// <summary>
		/// Picks the concept being edited; its BoundData is both the source of the loaded defaults
		/// and the object that Execute changes.
		/// </summary>
		private LeafTaxonCommandArgument<IConcept> _conceptArg; 
		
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

		/// <summary>
		/// Set to true after the first load in ValidateArguments, and never cleared again. After
		/// that, `_loadedConcept` alone decides whether a reload happens.
		/// </summary>
		private bool _isInitialized = false;

		/// <summary>
		/// The concept whose values were last loaded into the other arguments.
		/// </summary>
		private IConcept _loadedConcept = null;

		public EditConceptCommand()
		{
			// Every value argument gets a placeholder default here. ValidateArguments replaces
			// these defaults with the selected concept's real values.
			_conceptArg = new LeafTaxonCommandArgument<IConcept>("Concept Taxonomy", "Select the concept object to edit");
			_conceptTitleArg = new StringCommandArgument("Title", "Enter the title of the Concept", "New Concept Title");
			_conceptAuthorArg = new StringCommandArgument("Author", "Enter the author of the Concept", "Concept Author");
			_conceptDescriptionArg = new StringCommandArgument("Description", "Enter the description of the Concept", "Concept Description");
			_conceptMassArg = new DoubleCommandArgument("Mass", "Enter the concept mass", 0.0);
			// Tags the argument with the mass dimension. The center of mass gets length, and the
			// inertia terms get the mass-moment dimension.
			_conceptMassArg.Attributes = new Attribute[] { new UnitAttribute(BaseDimension.Mass) };
			_conceptCenterOfMassArg = new Point3dCommandArgument("Center of Mass", "Enter the concept center of mass", new Point3d(0, 0, 0));
			_conceptCenterOfMassArg.Attributes = new Attribute[] { new UnitAttribute(BaseDimension.Length) };
			_conceptIxxArg = new DoubleCommandArgument("Ixx", "Enter the concept Ixx", 0.0);
			_conceptIxxArg.Attributes = new Attribute[] { new UnitAttribute(DerivedDimension.MassMoment) };
			_conceptIyyArg = new DoubleCommandArgument("Iyy", "Enter the concept Iyy", 0.0);
			_conceptIyyArg.Attributes = new Attribute[] { new UnitAttribute(DerivedDimension.MassMoment) };
			_conceptIzzArg = new DoubleCommandArgument("Izz", "Enter the concept Izz", 0.0);
			_conceptIzzArg.Attributes = new Attribute[] { new UnitAttribute(DerivedDimension.MassMoment) };
			_conceptIxyArg = new DoubleCommandArgument("Ixy", "Enter the concept Ixy", 0.0);
			_conceptIxyArg.Attributes = new Attribute[] { new UnitAttribute(DerivedDimension.MassMoment) };
			_conceptIxzArg = new DoubleCommandArgument("Ixz", "Enter the concept Ixz", 0.0);
			_conceptIxzArg.Attributes = new Attribute[] { new UnitAttribute(DerivedDimension.MassMoment) };
			_conceptIyzArg = new DoubleCommandArgument("Iyz", "Enter the concept Iyz", 0.0);
			_conceptIyzArg.Attributes = new Attribute[] { new UnitAttribute(DerivedDimension.MassMoment) };

			// Registration order is the argument order. The concept comes first, so it can be
			// validated before its fields are loaded.
			base.AddArgumentRange(new ICommandArgument[] { _conceptArg, _conceptTitleArg, _conceptAuthorArg, _conceptDescriptionArg, _conceptMassArg, _conceptCenterOfMassArg, _conceptIxxArg, _conceptIyyArg, _conceptIzzArg, _conceptIxyArg, _conceptIxzArg, _conceptIyzArg });

			_currentArgumentIndex = 0;
			_isInitialized = false;
		}

		/// <summary>
		/// Runs the base initialization first, so that `_context` is set before the current user
		/// name is read from it.
		/// </summary>
		public override void Initialize(IContext context)
		{
			base.Initialize(context);

			// Put the current User Name in there as a default on the author.
			int temp = _currentArgumentIndex; // we don't want to move the current argument index
			_conceptAuthorArg.SetCanonical(_context.CurrentUserName);
			_currentArgumentIndex = temp;
		}

		/// <summary>
		/// Runs the base validation, then may load concept values into the other arguments. Only
		/// the concept's result gates the load; the other fields' validity is not checked.
		/// </summary>
		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection retVal = base.ValidateArguments();

			// Runs the first time the concept validates, and again whenever a different concept
			// is selected, so the fields always reflect the selected concept.
			if (retVal[_conceptArg.Name].IsValid && (!_isInitialized || !Object.ReferenceEquals(_loadedConcept, _conceptArg.BoundData)))
			{
				// Load all of the argument value with the current value of the concept
				// Load Title
				_conceptTitleArg.Reset(_conceptArg.BoundData.Title);
				// Each field that has just been reset is marked not valid for this pass, with the
				// reason "Not initialized". This happens even though it now holds the concept's
				// value.
				retVal[this._conceptTitleArg.Name].SetCanonical(false, "Not initialized");

				// Load Author
				_conceptAuthorArg.Reset(_conceptArg.BoundData.Author);
				retVal[this._conceptAuthorArg.Name].SetCanonical(false, "Not initialized");

				// Load Description
				_conceptDescriptionArg.Reset(_conceptArg.BoundData.Description);
				retVal[this._conceptDescriptionArg.Name].SetCanonical(false, "Not initialized");

				// Load mass properties
				_conceptMassArg.Reset(_conceptArg.BoundData.Mass);
				retVal[this._conceptMassArg.Name].SetCanonical(false, "Not initialized");
				// The center of mass is copied into a new Point3d instead of being handed over
				// directly.
				_conceptCenterOfMassArg.Reset(new Point3d(_conceptArg.BoundData.CenterOfMass));
				retVal[this._conceptCenterOfMassArg.Name].SetCanonical(false, "Not initialized");

				// The six inertia terms are loaded in the same order as their arguments were
				// registered.
				_conceptIxxArg.Reset(_conceptArg.BoundData.Ixx);
				retVal[this._conceptIxxArg.Name].SetCanonical(false, "Not initialized");
				_conceptIyyArg.Reset(_conceptArg.BoundData.Iyy);
				retVal[this._conceptIyyArg.Name].SetCanonical(false, "Not initialized");
				_conceptIzzArg.Reset(_conceptArg.BoundData.Izz);
				retVal[this._conceptIzzArg.Name].SetCanonical(false, "Not initialized");
				_conceptIxyArg.Reset(_conceptArg.BoundData.Ixy);
				retVal[this._conceptIxyArg.Name].SetCanonical(false, "Not initialized");
				_conceptIxzArg.Reset(_conceptArg.BoundData.Ixz);
				retVal[this._conceptIxzArg.Name].SetCanonical(false, "Not initialized");
				_conceptIyzArg.Reset(_conceptArg.BoundData.Iyz);
				retVal[this._conceptIyzArg.Name].SetCanonical(false, "Not initialized");

				// Signal to the caller that we have initialized all of the arguments
				_loadedConcept = _conceptArg.BoundData;
				_isInitialized = true;
			}

			return retVal;
		}

		/// <summary>
		/// Assigns every argument value to the concept, replacing each property even if the user
		/// did not change it. It returns the concept itself.
		/// </summary>
		public override Object Execute()
		{
			// Don't allow execution if we aren't completely initialized
			if (!this.IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");

			// Update the concept from the arguments provided
			Concept concept = (_conceptArg.BoundData as Concept);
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

			return concept;
		}
	}
}
