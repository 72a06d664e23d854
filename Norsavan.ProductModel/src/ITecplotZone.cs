/*
 * One titled Tecplot zone at a solution time, naming its variables and writing its own data
 * through a supplied ITecplotWriter.
 */
using System.Collections.Generic;

namespace Norsavan.ProductModel
{
    public interface ITecplotZone
    {
        string ZoneTitle
        {
            get;
            set;
        }

        double SolutionTime
        {
            get;
            set;
        }

        IEnumerable<string> Variables
        {
            get;
        }

        void WriteZone(ITecplotWriter writer); 
    }
}
