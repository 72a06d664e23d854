namespace FenleLio.Geometry.Plot {
    /// <summary>
    /// Wrapper struct for System.Drawing.Color
    /// </summary>
    public struct BasicColor {
        private readonly System.Drawing.Color _color;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicColor"/> struct.
        /// </summary>
        /// <param name="col">A color.</param>
        public BasicColor(System.Drawing.Color col) {
            _color = col;
        }

        /// <summary>
        /// Gets the wrapped color.
        /// </summary>
        /// <value>
        /// The wrapped color. [Read-only]
        /// </value>
        public System.Drawing.Color Color {
            get { return _color; }
        }

        /// <summary>
        /// Gets the basic color at the index specified with wraparound.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>A basic color at the index location.</returns>
        public static BasicColor GetBasicColorAtIdex(int index) {
            // In C# the remainder keeps the sign, so a negative index gives a value from -7 to 0;
            // everything below zero falls through to black. For example, 9 gives red.
            index = index % 8;
            switch (index) {
                case 0: return BasicColor.Black;
                case 1: return BasicColor.Red;
                case 2: return BasicColor.Green;
                case 3: return BasicColor.Blue;
                case 4: return BasicColor.Yellow;
                case 5: return BasicColor.Magenta;
                case 6: return BasicColor.Cyan;
                case 7: return BasicColor.Gray;
                default: return BasicColor.Black;
            }
        }

        /// <summary>
        /// Gets the specific full color at the index given.
        /// </summary>
        /// <param name="index">The index into the color.</param>
        /// <returns>A color.</returns>
        /// <remarks>This may or may not be a value that System.Drawing.Color represents.</remarks>
        public static BasicColor GetFullColorAtIndex(int index) {
            // The index is cast straight to a known color without a range check, so it is not
            // limited to the eight basic colors.
            return new BasicColor(System.Drawing.Color.FromKnownColor((System.Drawing.KnownColor)(index)));
        }

        /// <summary>
        /// Gets the black value.
        /// </summary>
        /// <value>
        /// The black value. [Read-only]
        /// </value>
        public static BasicColor Black {
            get { return new BasicColor(System.Drawing.Color.Black); }
        }

        /// <summary>
        /// Gets the red value.
        /// </summary>
        /// <value>
        /// The red value. [Read-only]
        /// </value>
        public static BasicColor Red {
            get { return new BasicColor(System.Drawing.Color.Red); }
        }

        /// <summary>
        /// Gets the green value.
        /// </summary>
        /// <value>
        /// The green value. [Read-only]
        /// </value>
        public static BasicColor Green {
            get { return new BasicColor(System.Drawing.Color.Green); }
        }

        /// <summary>
        /// Gets the blue value.
        /// </summary>
        /// <value>
        /// The blue value. [Read-only]
        /// </value>
        public static BasicColor Blue {
            get { return new BasicColor(System.Drawing.Color.Blue); }
        }

        /// <summary>
        /// Gets the yellow value.
        /// </summary>
        /// <value>
        /// The yellow value. [Read-only]
        /// </value>
        public static BasicColor Yellow {
            get { return new BasicColor(System.Drawing.Color.Yellow); }
        }

        /// <summary>
        /// Gets the magenta value.
        /// </summary>
        /// <value>
        /// The magenta value. [Read-only]
        /// </value>
        public static BasicColor Magenta {
            get { return new BasicColor(System.Drawing.Color.Magenta); }
        }

        /// <summary>
        /// Gets the cyan value.
        /// </summary>
        /// <value>
        /// The cyan value. [Read-only]
        /// </value>
        public static BasicColor Cyan {
            get { return new BasicColor(System.Drawing.Color.Cyan); }
        }

        /// <summary>
        /// Gets the gray value.
        /// </summary>
        /// <value>
        /// The gray value. [Read-only]
        /// </value>
        public static BasicColor Gray {
            get { return new BasicColor(System.Drawing.Color.Gray); }
        }
    }
}
