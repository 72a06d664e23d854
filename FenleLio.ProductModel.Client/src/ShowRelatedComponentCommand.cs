/*
 * Finds the components related to a chosen component and puts them into the context's selection
 * set. Validation rejects a component whose Moniker is null. Execute reads the component's
 * ComponentRelationship instance attributes and adds each relationship's Component to the
 * selection. The result is delivered only through the selection set, since Execute returns null.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.ProductModel.Client
{
	public class ShowRelatedComponentCommand : CommandBase
	{
		private LeafTaxonCommandArgument<IComponent> _sourceComponentArg;

		public ShowRelatedComponentCommand() : base()
		{
			_sourceComponentArg = new LeafTaxonCommandArgument<IComponent>("SourceComponent", "Select the component to find any related components");
			
			AddArgumentRange(new List<ICommandArgument>() { _sourceComponentArg });
			_currentArgumentIndex = 0;
		}
		
		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection results = base.ValidateArguments();
			
			// The Moniker check runs only after the base validation accepted the argument, so
			// BoundData is read only in that case.
			if (results[_sourceComponentArg.Name].IsValid)
				if ((_sourceComponentArg.BoundData as IReferenceable).Moniker == null)
					results[_sourceComponentArg.Name].SetCanonical(false, "Cannot locate relationship with unbound objects.");

			return results;
		}

		public override object Execute()
		{
			if (!IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");

			IComponent sourceComponent = _sourceComponentArg.BoundData;

			//
			// Guard against null or empty results
			//
			if (sourceComponent == null)
				throw new InvalidOperationException("Null component instance encountered. Cannot create component relationship");
			try
			{
				//
				// Retrieve the component relationship attribute from the source component
				// If the instance attribute is found add the component of the ComponentRelationship
				// to the active selection set.
				//
				ICollection<IInstanceAttribute> attributes = (sourceComponent as IAttributedPersistable).GetInstanceAttributes(typeof(ComponentRelationshipInstanceAttribute), typeof(ComponentRelationship));
				// A null attribute collection is treated like an empty one, and nothing is
				// selected.
				if (attributes != null)
				{
					foreach (IInstanceAttribute a in attributes)
					{
						ComponentRelationshipInstanceAttribute cra = a as ComponentRelationshipInstanceAttribute;
						if (cra != null)
						{
							IComponentRelationship cr = cra.Data as IComponentRelationship;
							// The selection set is not cleared first, so related components are
							// added to whatever is already selected.
							_context.SelectionSet.Add(cr.Component);
						}
					}
				}
				return null;
			}
			catch (Exception ex)
			{
				// The original exception is kept as the inner exception, and its message is
				// appended to the new one.
				throw new InvalidOperationException("Failed to find component relationship.\n" + ex.Message, ex);
			}
		}
	}
}
