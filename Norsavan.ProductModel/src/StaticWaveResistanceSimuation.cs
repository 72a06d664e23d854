/*
 * Static simulation subclass whose only added member is a SimulationCompleted event.
 */
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public class StaticWaveResistanceSimuation : StaticSimulation
    {
        public event SimulationCompletedEventHandler SimulationCompleted;

        
    }
}
