/*
 * Catalog entry that acts as an IEnvironment by passing Evaluate and Initialize on to the
 * environment held in its moniker.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public class EnvironmentCatalogInstance : CatalogInstanceBase<IEnvironment>, IEnvironment
    {
        #region Constructors
        public EnvironmentCatalogInstance() : base()
        {
        }

        public EnvironmentCatalogInstance(IEnvironment data) :
            base(data)
        {
        }

        #endregion // Constructors

        #region IEnvironment Members

        public bool Evaluate(IEnvironmentState state)
        {
            // Both the moniker and its data are checked, so an empty entry fails with
            // InvalidOperationException instead of a null dereference. Otherwise the result is the
            // referenced environment's own answer.
            if (null != _catalogData && null != _catalogData.Data)
            {
                return _catalogData.Data.Evaluate(state);
            }
            throw new InvalidOperationException("Environment catalog instance does not reference a valid environment");
        }

        /// <summary>
        /// Uses the same guard as Evaluate, and the environments are passed on unchanged.
        /// </summary>
        public bool Initialize(IEnumerable<IEnvironment> environments)
        {
            if (null != _catalogData && null != _catalogData.Data)
            {
                return _catalogData.Data.Initialize(environments);
            }
            throw new InvalidOperationException("Environment catalog instance does not reference a valid environment");
        }
        
        #endregion

    }
}
