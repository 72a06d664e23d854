/*
 * Adds a typed relationship from one component to another, stored as an instance attribute on the
 * source component. The constructor registers three arguments in order: source component, target
 * component and relationship type, which defaults to PartOf. ValidateArguments runs the base
 * checks, then rejects unbound components, a component related to itself, and the None type.
 * Execute returns a matching relationship attribute if the source already has one, so repeating
 * the command with the same target and type adds nothing; otherwise it creates a new attribute,
 * attaches it to the source and returns it.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
    /// <summary>
    /// Creates a new component relationship by adding an instance attribute.
    /// </summary>
    public class CreateComponentRelationshipCommand : CommandBase 
    {
        private LeafTaxonCommandArgument<IComponent> _sourceComponentArg;
        private LeafTaxonCommandArgument<IComponent> _targetComponentArg;
        private EnumCommandArgument<ComponentRelationshipType> _relationshipArg;

        public CreateComponentRelationshipCommand()
        {
            _sourceComponentArg = new LeafTaxonCommandArgument<IComponent>("SourceComponent", "Select the component to attach the relationship to");
            _targetComponentArg = new LeafTaxonCommandArgument<IComponent>("TargetComponent","Select the related component");
            _relationshipArg = new EnumCommandArgument<ComponentRelationshipType>("Relationship","Select the relationship type", ComponentRelationshipType.PartOf);

            // The list order is the argument order, and resetting the index to 0 makes the source
            // component the first current argument.
            AddArgumentRange(new List<ICommandArgument>(new ICommandArgument[] 
                                                                   { this._sourceComponentArg, 
                                                                     this._targetComponentArg, 
                                                                     this._relationshipArg }));
            this._currentArgumentIndex = 0;
        }

        public override ArgumentValidationResultCollection ValidateArguments()
        {
            ArgumentValidationResultCollection validationResult = base.ValidateArguments();

            // The monikers are compared only when both component arguments passed base validation.
            // Both the unbound case and the self-relationship case are reported on the target
            // argument.
            if ( validationResult[this._sourceComponentArg.Name].IsValid && validationResult[this._targetComponentArg.Name].IsValid) 
            {
                IFenleLioMoniker currentComponentMoniker = _sourceComponentArg.BoundData.Moniker;
                IFenleLioMoniker targetComponentMoniker = _targetComponentArg.BoundData.Moniker;
                if( currentComponentMoniker == null || targetComponentMoniker == null) 
                {
                    validationResult[this._targetComponentArg.Name].SetCanonical(false, "Cannot define a component relationship with unbound objects.");
                }
                else if( currentComponentMoniker.InstanceGuid == targetComponentMoniker.InstanceGuid ) 
                {
                    validationResult[this._targetComponentArg.Name].SetCanonical(false, "Cannot define a component relationship to itself.");
                }
            }

            // This check runs whatever the component results were, so one call can report problems
            // on both the target argument and the relationship argument.
            if( this._relationshipArg.Value == ComponentRelationshipType.None )
            {
                validationResult[this._relationshipArg.Name].SetCanonical(false, "Cannot assign unknown relationship type.");
            }
           
            return validationResult;
        }

        public override object Execute()
        {
            try
            {
                if (this.IsInitialized == false)
                {
                    throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
                }
                IComponent src = this._sourceComponentArg.BoundData;
                IComponent target = this._targetComponentArg.BoundData;
                if (src == null || target == null)
                {
                    throw new System.InvalidOperationException("Null component instance encountered. Cannot create component relationship");
                }

                ComponentRelationshipInstanceAttribute associationAttribute = null;
                // Only relationship attributes already on the source are searched, and a match
                // needs the same target InstanceGuid and the same relationship type. For example,
                // an existing PartOf link to the target is returned unchanged, while a different
                // type to the same target adds a second attribute.
                ICollection<IInstanceAttribute> relationshipAtts = src.GetInstanceAttributes(typeof(ComponentRelationshipInstanceAttribute), typeof(ComponentRelationship));
                if( relationshipAtts != null ) 
                {
                    foreach (IInstanceAttribute att in relationshipAtts)
                    {
                        if (att is ComponentRelationshipInstanceAttribute componentRelationshipAttribute)
                        {
                            IComponentRelationship data  = componentRelationshipAttribute.Data as IComponentRelationship;
                            if (data != null && data.Component.Moniker.InstanceGuid == target.Moniker.InstanceGuid && data.RelationshipType == this._relationshipArg.Value) 
                            {
                                associationAttribute = componentRelationshipAttribute;
                                break;
                            }
                        }
                    }
                }
                // No match was found, so a relationship is built around the target and attached to
                // the source as a new attribute.
                if (associationAttribute == null)
                {
                    ComponentRelationship relationship = new ComponentRelationship(target,this._relationshipArg.Value);
                    associationAttribute = new ComponentRelationshipInstanceAttribute(relationship);
                    src.AddAttribute(associationAttribute);
                }
                return associationAttribute;
            }
            catch( Exception e ) 
            {
                // Every failure in the try block, including the uninitialized and null checks
                // above, is rethrown as InvalidOperationException. The original message is
                // appended and the original exception is kept as the inner exception.
                throw new System.InvalidOperationException("Failed to create component relationship.\n" + e.Message,e);
            }
        }
    }
}
