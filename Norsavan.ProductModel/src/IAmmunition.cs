/*
 * Component contract exposing a round count, a kind string and a per-round mass.
 */
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public interface IAmmunition : IComponent
    {
        int Rounds { get; set;}
        string Kind { get; set; }
        double MassPerRound{ get; set; }
    }
}
