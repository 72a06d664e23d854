using System;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Holds one state variable of the body, named as the state names it ("Z", "Phi", "Theta",
    /// ...), at its set point: a fixed controller whose tracked variable is given by name.
    /// </summary>
    public class StateController : FixedController
    {
        public StateController() { }

        public StateController(string stateVariable, double setPoint)
        {
            StateVariable = stateVariable;
            SetPoint = setPoint;
        }

        /// <summary>
        /// Name of the tracked state variable; setting it tracks the standard variable of that
        /// name. An unknown name leaves nothing tracked.
        /// </summary>
        public string StateVariable
        {
            get { return TrackedStateVariableName; }
            set { GuidOfTrackedStateVariable = GuidFromName(value); }
        }

        private static Guid GuidFromName(string name)
        {
            switch (name)
            {
                case "X": return State.XDescriptorGuid;
                case "Y": return State.YDescriptorGuid;
                case "Z": return State.ZDescriptorGuid;
                case "Phi": return State.PhiDescriptorGuid;
                case "Theta": return State.ThetaDescriptorGuid;
                case "Psi": return State.PsiDescriptorGuid;
                case "u": return State.UDescriptorGuid;
                case "v": return State.VDescriptorGuid;
                case "w": return State.WDescriptorGuid;
                case "p": return State.PDescriptorGuid;
                case "q": return State.QDescriptorGuid;
                case "r": return State.RDescriptorGuid;
                default: return Guid.Empty;
            }
        }
    }
}
