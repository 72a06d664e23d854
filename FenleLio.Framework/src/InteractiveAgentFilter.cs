/*
 * Holds a type and a taxonomy scope as a mutable pair that satisfies IInteractiveAgentFilter; the
 * constructors only preset the two fields, and the properties read and replace them without any
 * checks.
 */
using System;

namespace FenleLio.Framework
{
    /// <summary>
    /// A simple implementation of IInteractiveAgentFilter.
    /// </summary>
    public class InteractiveAgentFilter : IInteractiveAgentFilter
     {
       
         private Type _filterType;
         private ITaxonomy _filterScope;

      
        /// <summary>
        /// Leaves both fields null, so Type and Scope read null until set; the one-argument
        /// constructor likewise leaves Scope null.
        /// </summary>
        public InteractiveAgentFilter()
        {
            _filterType = null;
            _filterScope = null;
        }

         public InteractiveAgentFilter(Type filterType)
        {
            _filterType = filterType;
            _filterScope = null;
        }
        public InteractiveAgentFilter(Type filterType, ITaxonomy filterScope)
        {
            _filterType = filterType;
            _filterScope = filterScope;
        }

        /// <summary>
        /// Implementation of IInteractiveAgentFilter.
        /// </summary>
         public Type Type
         {
             get { return _filterType; }
             set { _filterType = value; }
         }
        /// <summary>
        /// Implementation of IInteractiveAgentFilter.
        /// </summary>
         public ITaxonomy Scope
         {
             get { return _filterScope; }
             set { _filterScope = value; }
         }

    }
}
