/*
 * Holds a surface material's lighting colours, shininess, optional texture, name and shading flag,
 * all exposed as plain read/write properties. The constructors differ in which fields they set.
 * Any field a constructor leaves alone keeps its initializer or its type default; _shading, for
 * example, starts true. The static presets each build a new, untextured instance on every read, so
 * changing a returned preset does not affect later reads.
 */
using System.Drawing;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// A surface material. 
    /// </summary>
    public class Material : IMaterial
    {
        private Color    _ambient;
        private Color    _diffuse;
        private Color    _specular;
        private Color    _emission;
        private float    _shininess;
        private ITexture _texture;
        private string   _name;
        /// <summary>
        /// Only the single-colour constructor turns this off.
        /// </summary>
        private bool     _shading = true;

        public Material()
        {
            // Every channel is built with alpha 255 and a texture of null; Billboard3d creates
            // materials this way and then assigns the texture.
            _ambient   = Color.FromArgb( 255, 2,2,1 );
            _diffuse   = Color.FromArgb( 255, 8,8,1 );
            _specular  = Color.FromArgb( 255, 0,0,1 );
            _emission  = Color.FromArgb( 255, 1,1,1 );
            _shininess = 0;
            _texture   = null;
            _name      = "Material";
        }

        /// <summary>
        /// A flat material: all four colours are the same, and shading is switched off.
        /// </summary>
        public Material(Color color)
        {
            _ambient   = color;
            _diffuse   = color;
            _specular  = color;
            _emission  = color;
            _shininess = 1;
            _texture   = null;
            _name      = "Unknown Material";
            _shading   = false;
        }

        /// <summary>
        /// Leaves _shading at its initializer, so this material is shaded.
        /// </summary>
        public Material(Color ambient, Color diffuse, Color specular, Color emission, float shininess)
        {
            _ambient   = ambient;
            _diffuse   = diffuse;
            _specular  = specular;
            _emission  = emission;
            _shininess = shininess;
            _texture   = null;
            _name      = "Unknown Material";
        }

        public Material(Color ambient, Color diffuse, Color specular, Color emission, float shininess, ITexture texture, string name)
        {
            _ambient   = ambient;
            _diffuse   = diffuse;
            _specular  = specular;
            _emission  = emission;
            _shininess = shininess;
            _texture   = texture;
            _name      = name;
        }

        /// <summary>
        /// Sets only the texture; the colours stay at their default values, shininess stays 0, the
        /// name stays null and shading stays true.
        /// </summary>
        public Material(ITexture texture)
        {
            _texture = texture;
        }

        public Color Ambient
        {
            get
            {
                return _ambient;
            }
            set
            {
                _ambient = value;
            }
        }

        public Color CalculateLighting(ILight light, float angle)
        {
            // Ignores the light and the angle and returns red on every call.
            return Color.Red;
        }

        public Color Diffuse
        {
            get
            {
                return _diffuse;
            }
            set
            {
                _diffuse = value;
            }
        }

        public Color Emission
        {
            get
            {
                return _emission;
            }
            set
            {
                _emission = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public float Shininess
        {
            get
            {
                return _shininess;
            }
            set
            {
                _shininess = value;
            }
        }

        public Color Specular
        {
            get
            {
                return _specular;
            }
            set
            {
                _specular = value;
            }
        }

        /// <summary>
        /// Billboard3d replaces this each time its bitmap is recached.
        /// </summary>
        public ITexture Texture
        {
            get
            {
                return _texture;
            }
            set
            {
                _texture = value;
            }
        }

        public bool Shading
        {
            get
            {
                return _shading;
            }
            set
            {
                _shading = value;
            }
        }

        /// <summary>
        /// Some of the more common values used for nice looking surface materials.
        /// </summary>
        public static Material BlackPlastic
        {
            // Three-argument FromArgb makes every preset colour opaque, and every preset uses a
            // black emission colour.
            get
            {
                return new Material( Color.FromArgb( 0, 0, 0 ), Color.FromArgb( 3, 3, 3 ), Color.FromArgb( 128, 128, 128 ), Color.FromArgb( 0, 0, 0 ), 32, null, "Black plastic" );
            }
        }

        public static Material Brass
        {
            get
            {
                return new Material( Color.FromArgb( 84, 57, 7 ), Color.FromArgb( 199, 145, 29 ), Color.FromArgb( 253, 240, 206 ), Color.FromArgb( 0, 0, 0 ), 27.8974f, null, "Brass" );
            }
        }

        public static Material Bronze
        {
            get
            {
                return new Material( Color.FromArgb( 54, 33, 14 ), Color.FromArgb( 182,109, 46 ), Color.FromArgb( 100, 69, 43 ), Color.FromArgb( 0, 0, 0 ), 25.60f, null, "Bronze" );
            }
        }

        public static Material Chrome
        {
            get
            {
                return new Material( Color.FromArgb( 64, 64, 64 ), Color.FromArgb( 102,102,102 ), Color.FromArgb( 198, 198, 198 ), Color.FromArgb( 0, 0, 0 ), 76.80f, null, "Chrome" );
            }
        }

        public static Material Copper
        {
            get
            {
                return new Material( Color.FromArgb( 49, 19, 6 ), Color.FromArgb( 179, 69, 21 ), Color.FromArgb( 65, 35, 22 ), Color.FromArgb( 0, 0, 0 ), 12.8f, null, "Copper" );
            }
        }

        public static Material  Gold
        {
            get
            {
                return new Material( Color.FromArgb( 70, 51, 19 ), Color.FromArgb( 192, 155, 58 ), Color.FromArgb( 160, 142, 93 ), Color.FromArgb( 0, 0, 0 ), 51.2f, null, "Gold" );
            }
        }

        public static Material Pewter
        {
            get
            {
                return new Material( Color.FromArgb( 27, 15, 29 ), Color.FromArgb( 109, 120, 138 ), Color.FromArgb( 85, 85, 133 ), Color.FromArgb( 0, 0, 0 ), 9.84615f, null, "Pewter" );
            }
        }

        public static Material Silver
        {
            get
            {
                return new Material( Color.FromArgb( 49, 49, 49 ), Color.FromArgb( 129, 129, 129 ), Color.FromArgb( 130, 130, 130 ), Color.FromArgb( 0, 0, 0 ), 51.2f, null, "Silver" );
            }
        }

        public static Material PolishedSilver
        {
            get
            {
                return new Material( Color.FromArgb( 59, 59, 59 ), Color.FromArgb( 71, 71, 71), Color.FromArgb( 197, 197, 197 ), Color.FromArgb( 0, 0, 0 ), 89.6f, null, "Polished silver" );
            }
        }

    }
}
