using System;
using System.Drawing;

namespace JalveVex.Win.Widgets {
    /// <summary>
    /// Colour helpers for the controls' shading.
    /// </summary>
    public static class GraphicsUtils {
        /// <summary>
        /// Multiplies R, G and B by factor, each held within 0..255; alpha is kept.
        /// </summary>
        public static Color ScaleColor( Color c, float factor ) {
            return Color.FromArgb( c.A, Scale( c.R, factor ), Scale( c.G, factor ), Scale( c.B, factor ) );
        }

        static int Scale( int component, float factor ) {
            return Math.Min( 255, Math.Max( 0, ( int )( component * factor ) ) );
        }
    }
}
