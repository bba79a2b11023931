/*
 * Describes and paints a control border of up to four nested one-pixel rings: an optional black
 * outer rectangle, one or two shaded rings chosen by BevelStyle, and an optional black inner
 * rectangle. GetMargin counts those rings so a control can inset its content by the pixels Draw
 * uses. BevelConverter shows a bevel as text such as "Raised+OutterBorder", parses that text back,
 * and lets the property grid expand and rebuild it from its three properties.
 */
using System; 
using System.ComponentModel; 
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design; 

namespace JalveVex.Win.Widgets {
    /// <summary>
    /// Border styles that a Bevel can draw.
    /// </summary>
    public enum BevelStyle { None, Flat, Single, Raised, Lowered, Double, DoubleRaised, DoubleLowered, FrameRaised, FrameLowered }

    /// <summary>
    /// GetCreateInstanceSupported returning true in the converter tells the grid to build a new
    /// Bevel through CreateInstance when a sub-property changes.
    /// </summary>
    [ TypeConverter( typeof( BevelConverter ) ) ]
    public class Bevel {
        BevelStyle style;
        bool outterBorder = false;
        bool innerBorder = false;

        public Bevel( BevelStyle style, bool outterBorder, bool innerBorder ) {
            this.style = style; 
            this.innerBorder = innerBorder;
            this.outterBorder = outterBorder;
        }

        [ Category( "Appearance" ) ]
        [ Description( "Style of control's bevel" ) ]
        [ NotifyParentProperty( true ) ]
        public BevelStyle Style { get { return style;} set { style = value; } }
        
        [ Category( "Appearance" ) ]
        [ Description( "Indicate whether the outter border should be drawn" ) ]
        [ NotifyParentProperty( true ) ]
        [ DefaultValue( false ) ]
        public bool OutterBorder { get { return outterBorder;} set { outterBorder = value; } }

        [ Category( "Appearance" ) ]
        [ Description( "Indicate whether the inner border should be drawn" ) ]
        [ NotifyParentProperty( true ) ]
        [ DefaultValue( false ) ]
        public bool InnerBorder { get { return innerBorder;} set { innerBorder = value; } }

        /// <summary>
        /// One pixel per ring Draw paints: 0 for None, 1 for Flat, Single, Raised and Lowered, 2
        /// for the double and frame styles, plus 1 each for the outer and inner borders, so
        /// DoubleRaised with both borders gives 2 + 1 + 1 = 4.
        /// </summary>
        public int GetMargin() {
            int m = 0; 
            if ( style == BevelStyle.None ) {
                m = 0; 
            } else if ( ( style == BevelStyle.Flat ) || ( style == BevelStyle.Single ) || ( style == BevelStyle.Raised ) || ( style == BevelStyle.Lowered ) ) {
                m = 1;
            } else {
                m = 2; 
            }
            if ( outterBorder ) {
                m++;
            }
            if ( innerBorder ) {
                m++;
            }
            return m;
        }

        /// <summary>
        /// p1 and p2 are the current ring's top-left and bottom-right corners; each ring drawn
        /// moves both one pixel inward, so rings nest in the order GetMargin counts them.
        /// </summary>
        public void Draw( Graphics g, Rectangle r ) {
            if ( style != BevelStyle.None ) {
                Point p1 = r.Location;
                // Point plus Size gives the far corner: for r = (0,0,10,10), p2 is (10,10), the
                // same right and bottom edges DrawRectangle uses for r.
                Point p2 = r.Location + r.Size; 
                if ( outterBorder ) {
                    g.DrawRectangle( Pens.Black, r ); 
                    p1.X += 1;
                    p1.Y += 1;
                    p2.X -= 1;
                    p2.Y -= 1;
                }
                // lc colours the top and left edges, rc the bottom and right. Raised styles put
                // the light colour top-left and the dark one bottom-right, Lowered styles the
                // reverse; Flat uses the dark colour everywhere.
                Pen c1 = SystemPens.ControlLightLight;
                Pen c2 = SystemPens.ControlDark;
                Pen lc = Pens.Black;
                Pen rc = Pens.Black; 
                switch ( style ) {
                    case BevelStyle.Flat:
                        lc = c2;
                        rc = c2;
                        break;
                    case BevelStyle.Single:
                        lc = Pens.Black;
                        rc = Pens.Black;
                        break;
                    case BevelStyle.Double:
                        lc = Pens.Black;
                        rc = Pens.Black;
                        break;
                    case BevelStyle.Lowered:
                        lc = c2;
                        rc = c1;
                        break;
                    case BevelStyle.Raised:
                        lc = c1;
                        rc = c2;
                        break;
                    case BevelStyle.DoubleLowered:
                        lc = c2;
                        rc = c1;
                        break;
                    case BevelStyle.DoubleRaised:
                        lc = c1;
                        rc = c2;
                        break;
                    case BevelStyle.FrameLowered:
                        lc = c2;
                        rc = c1;
                        break;
                    case BevelStyle.FrameRaised:
                        lc = c1;
                        rc = c2;
                        break;
                }
                
                g.DrawLine( lc, p1.X, p1.Y, p1.X, p2.Y ); 
                g.DrawLine( lc, p1.X, p1.Y, p2.X, p1.Y ); 
                g.DrawLine( rc, p1.X, p2.Y, p2.X, p2.Y ); 
                g.DrawLine( rc, p2.X, p1.Y, p2.X, p2.Y ); 
                // Only two-ring styles draw a second ring one pixel further in. Frame styles swap
                // the colours first, so the inner ring's light and dark sides are opposite to the
                // outer ring's; Double styles repeat the same colours.
                if ( ( style == BevelStyle.Double ) || ( style == BevelStyle.DoubleRaised ) || ( style == BevelStyle.DoubleLowered ) || ( style == BevelStyle.FrameLowered ) || ( style == BevelStyle.FrameRaised ) ) {
                    if ( ( style == BevelStyle.FrameLowered ) || ( style == BevelStyle.FrameRaised ) ) {
                        Pen t = lc;
                        lc = rc;
                        rc = t;
                    }
                    p1.X += 1;
                    p1.Y += 1;
                    p2.X -= 1;
                    p2.Y -= 1;

                    g.DrawLine( lc, p1.X, p1.Y, p1.X, p2.Y ); 
                    g.DrawLine( lc, p1.X, p1.Y, p2.X, p1.Y ); 
                    g.DrawLine( rc, p1.X, p2.Y, p2.X, p2.Y ); 
                    g.DrawLine( rc, p2.X, p1.Y, p2.X, p2.Y ); 
                }

                if ( innerBorder ) {
                    // One pixel inside the last ring: with r = (0,0,10,10), OutterBorder on and
                    // style Single, the ring spans (1,1) to (9,9) and this rectangle is (2,2,6,6),
                    // reaching 8.
                    Rectangle ri = new Rectangle( p1.X + 1, p1.Y + 1, p2.X - p1.X - 2, p2.Y - p1.Y - 2 );
                    g.DrawRectangle( Pens.Black, ri ); 
                }

            }
        }
    }

    public class BevelConverter : TypeConverter {
        public BevelConverter() {
        }

        /// <summary>
        /// Raised with both borders becomes "Raised+OutterBorder+InnerBorder"; with no flags it is
        /// just the style name.
        /// </summary>
        public override System.Object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType ) {
            if ( destinationType == typeof( System.String ) ) {
                Bevel b = ( Bevel )value;
                return b.Style.ToString() + ( b.OutterBorder ? "+OutterBorder" : "" ) + ( b.InnerBorder ? "+InnerBorder" : "" );
            }
            return base.ConvertTo( context, culture, value, destinationType );
        }

        /// <summary>
        /// Reads the text that ConvertTo writes. The property grid edits a bevel's entries only
        /// where the bevel itself converts from text.
        /// </summary>
        public override bool CanConvertFrom( ITypeDescriptorContext context, System.Type sourceType ) {
            return ( sourceType == typeof( System.String ) ) || base.CanConvertFrom( context, sourceType );
        }

        public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value ) {
            if ( value is System.String ) {
                // parts[0] is the style, parsed ignoring case; an unknown name makes Enum.Parse
                // throw. Flag names must match exactly, in any order, and the index must exceed 0
                // so the style itself never counts as a flag.
                string[] parts = ( ( string )value ).Split( '+' );
                BevelStyle style = ( BevelStyle )Enum.Parse( typeof( BevelStyle ), parts[ 0 ], true );
                return new Bevel( style, Array.IndexOf( parts, "OutterBorder" ) > 0, Array.IndexOf( parts, "InnerBorder" ) > 0 );
            }
            return base.ConvertFrom( context, culture, value );
        }

        public override bool GetCreateInstanceSupported( ITypeDescriptorContext context ) {
            return true;
        }

        /// <summary>
        /// The grid passes the current values by property name; a missing key falls back to None or
        /// false.
        /// </summary>
        public override object CreateInstance( ITypeDescriptorContext context, System.Collections.IDictionary propertyValues ) {
            BevelStyle style = BevelStyle.None;
            bool outterBorder = false;
            bool innerBorder = false;
            
            if ( propertyValues.Contains( "Style" ) ) {
                style = ( BevelStyle )propertyValues[ "Style" ]; 
            }

            if ( propertyValues.Contains( "OutterBorder" ) ) {
                outterBorder = ( bool )propertyValues[ "OutterBorder" ]; 
            }

            if ( propertyValues.Contains( "InnerBorder" ) ) {
                innerBorder = ( bool )propertyValues[ "InnerBorder" ]; 
            }

            return new Bevel( style, outterBorder, innerBorder );
        }

        /// <summary>
        /// Returning Bevel's own public properties, filtered by the given attributes, is what shows
        /// Style, OutterBorder and InnerBorder as child rows; GetPropertiesSupported must return
        /// true for the grid to ask.
        /// </summary>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, System.Attribute[] attributes ) {
            return TypeDescriptor.GetProperties( typeof( Bevel ), attributes );
        }

        public override bool GetPropertiesSupported( ITypeDescriptorContext context ) {
            return true;
        }
    }

}
