namespace Norsavan.ProductModel
{
    using System.ComponentModel;
    using FenleLio.Framework;
    using FenleLio.Math;
    using FenleLio.ProductModel;
    using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

    /// <summary>
    /// Mount component
    /// </summary>
    [TypeConverterAttribute(typeof(SortedGlobalizedObjectConverter))]
    public class Mount : ComponentBase, IMount
    {
        /// <summary>
        /// Starts as the empty string from the parameterless constructor; the other constructors
        /// store whatever they are given, including null.
        /// </summary>
        private string _kind;

        /// <summary>
        /// initializes a new instance of the <see cref="Mount"/> class
        /// </summary>
        public Mount()
        {
            _kind = string.Empty;
        }

        /// <summary>
        /// initializes a new instance of the <see cref="Mount"/> class
        /// </summary>
        ///  <param name="kind">The kind</param>
        public Mount(string kind)
        {
            _kind = kind;
        }

        /// <summary>
        /// initializes a new instance of the <see cref="Mount"/> class
        /// </summary>
        ///  <param name="kind">The kind</param>
        ///  <param name="mass">The mass</param>
        public Mount(string kind, double mass)
        {
            _kind = kind;
            Mass = mass;
        }

        /// <summary>
        /// Gets or sets the kind of mount the ammunition uses
        /// </summary>
        [DisplayName("Kind of Mount")]
        [CategoryAttribute("Ammunition Parameters")]
        [DescriptionAttribute("The kind of weapons mount.")]
        [PropertyOrder(1)]
        public string Kind 
        { 
            get
            {
                return _kind;
            }
            set
            {
                // string.Compare treats null as less than any string, so setting null over a
                // non-null kind still counts as a change and is reported.
                if (string.Compare(_kind, value) != 0)
                {
                    _kind = value;
                    // Raised only when the text actually changes, so assigning the same kind again
                    // marks nothing as modified.
                    RaiseNotifyPersistablePropertyChanged("Kind");
                }
            }
        }

        /// <summary>
        /// Writer serialization of basic members to the output stream
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The key "kind" must match the one read back in DeserializeSimpleTypeMembers, or
            // saved kinds are silently lost on load.
            writer.WriteValue("kind", _kind);
        }

        /// <summary>
        /// Reads serialization of basic members.
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string tmpStrVar;
            // When the key is absent the current kind is kept, so older saves without a kind load
            // with the constructor's value.
            if (reader.ReadValue("kind", out tmpStrVar))
            {
                 // Assigned straight to the field, so loading never raises a property change the
                 // way the Kind setter does.
                 _kind = tmpStrVar;
            }
        }
    }

    /// <summary>
    /// Stand component
    /// </summary>
    [TypeConverterAttribute(typeof(SortedGlobalizedObjectConverter))]
    public class Stand : ComponentBase, IStand
    {
        private string _kind;

        /// <summary>
        /// initializes a new instance of the <see cref="Stand"/> class
        /// </summary>
        public Stand()
        {
            _kind = string.Empty;
        }

        /// <summary>
        /// initializes a new instance of the <see cref="Stand"/> class
        /// </summary>
        ///  <param name="kind">The kind</param>
        public Stand(string kind)
        {
            _kind = kind;
        }

        /// <summary>
        /// initializes a new instance of the <see cref="Stand"/> class
        /// </summary>
        ///  <param name="kind">The kind</param>
        ///  <param name="mass">The mass</param>
        public Stand(string kind, double mass)
        {
            _kind = kind;
            Mass = mass;
        }

        /// <summary>
        /// Gets or sets the kind of stand the ammunition uses
        /// </summary>
        [DisplayName("Kind of Stand")]
        [CategoryAttribute("Ammunition Parameters")]
        [DescriptionAttribute("The kind of stand.")]
        [PropertyOrder(1)]
        public string Kind 
        { 
            get
            {
                return _kind;
            }
            set
            {
                // Same change test as Mount.Kind: an unchanged value raises no notification, and
                // null compares unequal to any non-null kind.
                if (string.Compare(_kind, value) != 0)
                {
                    _kind = value;
                    RaiseNotifyPersistablePropertyChanged("Kind");
                }
            }
        }

        /// <summary>
        /// Writer serialization of basic members to the output stream
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("kind", _kind);
        }

        /// <summary>
        /// Reads serialization of basic members.
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string tmpStrVar;
            // A missing "kind" entry leaves the existing value in place rather than clearing it.
            if (reader.ReadValue("kind", out tmpStrVar))
            {
                 _kind = tmpStrVar;
            }
        }
    }

    /// <summary>
    /// Weapon component (member of ammunition)
    /// </summary>
    [TypeConverterAttribute(typeof(SortedGlobalizedObjectConverter))]
    public class Weapon : ComponentBase, IWeapon
    {
        private string _kind;

        /// <summary>
        /// initializes a new instance of the <see cref="Weapon"/> class
        /// </summary>
        public Weapon()
        {
            _kind = string.Empty;
        }

        /// <summary>
        /// initializes a new instance of the <see cref="Weapon"/> class
        /// </summary>
        ///  <param name="kind">The kind</param>
        public Weapon(string kind)
        {
            _kind = kind;
        }

        /// <summary>
        /// initializes a new instance of the <see cref="Weapon"/> class
        /// </summary>
        ///  <param name="kind">The kind</param>
        ///  <param name="mass">The mass</param>
        public Weapon(string kind, double mass)
        {
            _kind = kind;
            Mass = mass;
        }

        /// <summary>
        /// Gets or sets the kind of weapon the ammunition uses
        /// </summary>
        [DisplayName("Kind of Weapon")]
        [CategoryAttribute("Ammunition Parameters")]
        [DescriptionAttribute("The kind of weapon.")]
        [PropertyOrder(1)]
        public string Kind 
        { 
            get
            {
                return _kind;
            }
            set
            {
                // Only a real change in text raises the persistable change notice; a repeated
                // value does nothing.
                if (string.Compare(_kind, value) != 0)
                {
                    _kind = value;
                    RaiseNotifyPersistablePropertyChanged("Kind");
                }
            }
        }

        /// <summary>
        /// Writer serialization of basic members to the output stream
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("kind", _kind);
        }

        /// <summary>
        /// Reads serialization of basic members.
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string tmpStrVar;
            // If the reader has no "kind" value, the kind from construction stays as it is.
            if (reader.ReadValue("kind", out tmpStrVar))
            {
                 _kind = tmpStrVar;
            }
        }
    }

    /// <summary>
    /// This struct represents an SMP-like motion control device that affects 
    /// control fin deflection.
    /// 
    /// SMP Manual says:
    /// 
    /// This file has three blocks of information: ROLLCONTROL, PITCHCONTROL, and 
    /// YAWCONTROL. The keyword CONSTANT pertains to the parameter XCNTROL. XCNTROL 
    /// is the constant of numeration used when computing the servo (control fin)
    /// deflection. In other words the deviation of the servo (control fin) is 
    /// computed by
    /// 
    ///     Eq. 176     FIN_DELTA =  XCNTROL * RollComp
    ///                           + XCNTROLP * PitchComp
    ///                           + XCNTROLY * YawComp
    ///                           
    /// note that XCNTROLP and XCNTROLY are set as a default constant of zero for our 
    /// version of this program. Fin deviations for each of the three control blocks 
    /// (ROLL, PITCH, YAW) are computed using a Proportional-Derivative control law. In the case 
    /// of the ROLL the control law becomes: 
    /// 
    ///     Eq. 177    FIN_DELTA = b*(Gamma_com - b1*Gamma) +c*(P_com - c1*P)
    ///     
    /// This entire keyword is used in computing the RollComp of Eq.176. The variables 
    /// of Eq.177 are computed from the gain parameters in the three control blocks
    /// in the motion control card
    /// </summary>
	public class MotionControl
	{
        public enum Mode
        {
            Roll,
            Pitch,
            Yaw
        }

        /// <summary>
        /// Gains for one control axis; a fresh or reset set has K0 = 1 and every other gain 0, so
        /// it carries no feedback.
        /// </summary>
        public class Coefficients
        {
            public Coefficients()
            {
                this.Reset(false);
            }

            /// <summary>
            /// Every Set method calls this first, so gains it does not assign go back to their
            /// defaults instead of keeping older values.
            /// </summary>
            public void Reset(bool enable)
            {
                this.Enabled = enable;
                this.K0 = 1.0;
                this.K1 = 0.0;
                this.K2 = 0.0;
                this.K3 = 0.0;
            }

            public bool Enabled { get; set; }

            public double K0 { get; set; }

            public double K1 { get; set; }

            public double K2 { get; set; }

            public double K3 { get; set; }
        }

        private Coefficients _roll;
        private Coefficients _pitch;
        private Coefficients _yaw;

        public MotionControl()
        {
            _roll = new Coefficients();
            _pitch = new Coefficients();
            _yaw = new Coefficients();
        }

        /// <summary>
        /// Maps Eq. 177: c, the rate gain, goes to K1 and b, the angle gain, goes to K2. Swapping
        /// them swaps the roles of rate and angle in the output.
        /// </summary>
        public void SetRollPD(double b, double c)
        {
            _roll.Reset(true);
            _roll.K0 = 1.0;
            _roll.K1 = c;   // P
            _roll.K2 = b;   // PHI
            _roll.K3 = 0.0;
        }

        public void SetYawPD(double k1, double k2)
        {
            _yaw.Reset(true);
            _yaw.K0 = 1.0;
            _yaw.K1 = k1;   // P
            _yaw.K2 = k2;   // PSI
            _yaw.K3 = 0.0;
        }

        /// <summary>
        /// Derives the two higher gains from k1, the natural frequency and the decay coefficient.
        /// For example, k1 = 1, omegaN = 2 and decayCoeff = 0.5 give k2 = (2*0.5/2)*1 = 0.5 and k3
        /// = 0.5/(2*0.5*2) = 0.25. A zero omegaN or decayCoeff divides by zero, which yields
        /// infinity or NaN in double arithmetic rather than an exception.
        /// </summary>
        public void SetAutoRoll(double k1, double omegaN, double decayCoeff)
        {
            double k2 = (2.0 * decayCoeff / omegaN) * k1;
            double k3 = k2 / (2.0 * decayCoeff * omegaN);
            // The reset has to come after the local gains are computed and before they are stored,
            // so none of the previous roll gains survive.
            _roll.Reset(true);
            _roll.K0 = 1.0;
            _roll.K1 = k1;   // P
            _roll.K2 = k2;   // PDOT
            _roll.K3 = k3;  // PDDOT
        }

        /// <summary>
        /// Only the roll gains are written out; pitch and yaw contribute nothing but a warning line
        /// each when they are enabled.
        /// </summary>
        public string ToSMP()
        {
            string ans = string.Empty;
            if (_pitch.Enabled)
            {
                ans += "\n WARNING: PITCH Motion Controls NOT available in SMP";
            }
            if (_yaw.Enabled)
            {
                ans += "\n WARNING: YAW Motion Controls NOT available in SMP";
            }

            // K0 uses the culture-sensitive ToString, so the decimal separator in the text follows
            // the current culture.
            ans += "\n FIN GAINS: " + _roll.K0.ToString() + " (NOT SPEED DEPENDENT)";
            ans += string.Format("\n  K1 = {0}, K2 = {1}, K3 = {2} ", _roll.K1, _roll.K2, _roll.K3);
            ans += "\n  Servo and Controller Compensation Coefficients are not well-documented...";
            ans += "\n  TODO What about Automatic Gain Control?";

            return ans;
        }
    }
}
