/*
 * Paints text as seven-segment LED digits. Each character maps through a static table to a set of
 * lit segments; PaintString builds the seven segment outlines on first use, then for each
 * character fills every segment in the active or inactive colour and shifts the drawing origin
 * right. The outlines are cached in segmentPaths and discarded by the setter of any property that
 * changes their shape, so the next PaintString rebuilds them. DigitsDisplayConverter shows a
 * display as width-by-height text and lets the property grid edit and rebuild it from its
 * properties.
 */
using System; 
using System.ComponentModel; 
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design; 


namespace JalveVex.Win.Widgets {
    [ TypeConverter( typeof( DigitsDisplayConverter ) ) ]
    public class DigitsDisplay {
        public DigitsDisplay() {
        }

        [ Category( "Appearance" ) ]
        [ Description( "Width of partial digit" ) ]
        [ DefaultValue( 12 ) ]
        public int DigitWidth { 
            get { return digitWidth; } 
            set { 
                // Width, height, segment thickness and segment spacing shape the cached outlines,
                // so their setters discard them; setting the same value keeps the cache.
                if ( digitWidth != value ) {
                    digitWidth = value; 
                    ClearRegions(); 
                }
            }
        }

        [ Category( "Appearance" ) ]
        [ Description( "Height of partial digit" ) ]
        [ DefaultValue( 24 ) ]
        public int DigitHeight { 
            get { return digitHeight; } 
            set { 
                if ( digitHeight != value ) {
                    digitHeight = value; 
                    ClearRegions(); 
                }
            }
        }

        [ Category( "Appearance" ) ]
        [ Description( "Space behind neightbours digits" ) ]
        [ DefaultValue( 3 ) ]
        public int DigitSpace { 
            get { return digitSpace; } 
            set { 
                // Only the horizontal step between characters uses this, so the cached outlines
                // stay valid.
                if ( digitSpace != value ) {
                    digitSpace = value; 
                }
            }
        }

        [ Category( "Appearance" ) ]
        [ Description( "Led segment thickness" ) ]
        [ DefaultValue( 2 ) ]
        public int SegmentThickness { 
            get { return segmentThickness; } 
            set { 
                if ( segmentThickness != value ) {
                    segmentThickness = value; 
                    ClearRegions(); 
                }
            }
        }

        [ Category( "Appearance" ) ]
        [ Description( "Space behind led segments" ) ]
        [ DefaultValue( 1 ) ]
        public int SegmentSpace { 
            get { return segmentSpace; } 
            set { 
                if ( segmentSpace != value ) {
                    segmentSpace = value; 
                    ClearRegions(); 
                }
            }
        }

        [ Category( "Appearance" ) ]
        [ Description( "Switch antialiasing mode for drawing digits" ) ]
        [ DefaultValue( false ) ]
        public bool AntiAlias { 
            get { return antiAlias; } 
            set { 
                // Read on each PaintString to set the smoothing mode; no cache depends on it.
                if ( antiAlias != value ) {
                    antiAlias = value; 
                }
            }
        }

        [ Category( "Appearance" ) ]
        [ Description( "Active led color" ) ]
        [ DefaultValue( typeof( Color ), "Lime" ) ]
        public Color ActiveColor { 
            get { return activeColor; } 
            set { 
                // Brushes are made from the colours on every paint, so nothing cached needs
                // clearing.
                if ( activeColor != value ) {
                    activeColor = value; 
                }
            }
        }

        [ Category( "Appearance" ) ]
        [ Description( "Ininactive led color" ) ]
        [ DefaultValue( typeof( Color ), "DarkGreen" ) ]
        public Color InactiveColor { 
            get { return inactiveColor; } 
            set { 
                if ( inactiveColor != value ) {
                    inactiveColor = value; 
                }
            }
        }

        /// <summary>
        /// These match the DefaultValue attributes above, so the designer treats an untouched
        /// display as unchanged.
        /// </summary>
        int digitWidth = 12; 
        int digitHeight = 24;
        int digitSpace = 3; 
        int segmentThickness = 2; 
        int segmentSpace = 1;
        bool antiAlias = false; 

        Color activeColor = Color.Lime;
        Color inactiveColor = Color.DarkGreen;

        // led segments
        [Flags]
        enum Segments { 
            /// <summary>
            /// Bit order matters: PaintDigit reads the lowest bit first and pairs bit n with
            /// segmentPaths[n], so Top through Middle must stay in the order CalculateRegions
            /// builds the outlines.
            /// </summary>
            Top = 0x01, 
            Bottom = 0x02, 
            LeftTop = 0x04, 
            RightTop = 0x08, 
            LeftBottom = 0x10, 
            RightBottom = 0x20, 
            Middle = 0x40, 

            None = 0x00, 
            All = Top|Bottom|LeftTop|RightTop|LeftBottom|RightBottom|Middle // 127 = 0x7F
        };
        
        GraphicsPath[] segmentPaths;

        static Hashtable CharSegments; // hash of digit char / digit segments mnemonica

        /// <summary>
        /// Subtracting a flag that All contains clears that bit: '0' is 127 − 64 = 63, every
        /// segment but the middle. A space lights nothing yet still paints all segments inactive
        /// and takes a digit's width; ':', '.' and ',' are handled by PaintString itself.
        /// </summary>
        static DigitsDisplay() {
            CharSegments = new Hashtable();
            CharSegments.Add( '0', Segments.All - Segments.Middle );
            CharSegments.Add( '1', Segments.RightTop | Segments.RightBottom );
            CharSegments.Add( '2', Segments.All - Segments.LeftTop - Segments.RightBottom );
            CharSegments.Add( '3', Segments.All - Segments.LeftBottom - Segments.LeftTop );
            CharSegments.Add( '4', Segments.All - Segments.Top - Segments.Bottom - Segments.LeftBottom );
            CharSegments.Add( '5', Segments.All - Segments.RightTop - Segments.LeftBottom );
            CharSegments.Add( '6', Segments.All - Segments.RightTop );
            CharSegments.Add( '7', Segments.Top | Segments.RightTop | Segments.RightBottom  );
            CharSegments.Add( '8', Segments.All  );
            CharSegments.Add( '9', Segments.All - Segments.LeftBottom );
            CharSegments.Add( ' ', Segments.None );
            CharSegments.Add( '-', Segments.Middle );
        }

        /// <summary>
        /// Disposes each cached outline before dropping the array, releasing its GDI+ path;
        /// CalculateRegions rebuilds on the next paint.
        /// </summary>
        void ClearRegions() {
            if ( segmentPaths != null ) {
                foreach ( GraphicsPath p in segmentPaths ) {
                    if ( p != null ) {
                        p.Dispose(); 
                    }
                }
            }
            segmentPaths = null; 
        }

        /// <summary>
        /// Closing the figure makes FillPath fill the polygon bounded by the listed points, stored
        /// in slot num.
        /// </summary>
        void AddSegmentRegion( int num, PointF[] path ) {
            GraphicsPath p = new GraphicsPath(); 
            p.StartFigure(); 
            p.AddLines( path );
            p.CloseFigure(); 
            segmentPaths[ num ] = p; 
        }

        /// <summary>
        /// Builds outlines only when none are cached, in coordinates relative to a digit's own
        /// top-left corner. With the defaults (width 12, height 24, thickness 2, space 1), midY is
        /// 12 and the top segment is the trapezoid (1,0), (11,0), (9,2), (3,2).
        /// </summary>
        void CalculateRegions() {
            if ( segmentPaths == null ) {
                segmentPaths = new GraphicsPath[ 8 ];

                // Integer division happens before the float conversion: a height of 25 gives 12,
                // not 12.5. The same holds for r, the middle segment's half thickness, so
                // thickness 3 gives r = 1.
                float midY = digitHeight/2; 

                float r = segmentThickness/2;
                
                int n = 0; // top
                PointF[] path = new PointF[] { 
                    new PointF( segmentSpace, 0 ),
                    new PointF( digitWidth - segmentSpace, 0 ),
                    new PointF( digitWidth - segmentSpace - segmentThickness, segmentThickness ),
                    new PointF( segmentSpace + segmentThickness, segmentThickness )
                    };
                AddSegmentRegion( n, path ); 

                n = 1; // bottom
                path = new PointF[] { 
                    new PointF( segmentSpace, digitHeight ),
                    new PointF( digitWidth - segmentSpace, digitHeight ),
                    new PointF( digitWidth - segmentSpace - segmentThickness, digitHeight - segmentThickness ),
                    new PointF( segmentSpace + segmentThickness, digitHeight - segmentThickness )
                    };
                AddSegmentRegion( n, path ); 
                
                // Verticals taper toward the inside; with the defaults the left top runs (0,1),
                // (0,11), (2,9), (2,3), stopping segmentSpace short of the middle line.
                n = 2; // left top
                path = new PointF[] { 
                    new PointF( 0, segmentSpace  ),
                    new PointF( 0, midY-segmentSpace  ),
                    new PointF( segmentThickness, midY - segmentSpace - segmentThickness ),
                    new PointF( segmentThickness, segmentSpace + segmentThickness )
                    };
                AddSegmentRegion( n, path ); 
                
                n = 3; // right top
                path = new PointF[] { 
                    new PointF( digitWidth, segmentSpace  ),
                    new PointF( digitWidth, midY-segmentSpace  ),
                    new PointF( digitWidth - segmentThickness, midY - segmentSpace - segmentThickness ),
                    new PointF( digitWidth - segmentThickness, segmentSpace + segmentThickness )
                    };
                AddSegmentRegion( n, path ); 

                // The lower verticals mirror the upper ones about midY, measured up from the
                // bottom edge.
                n = 4; // left bottom
                path = new PointF[] { 
                    new PointF( 0, digitHeight - segmentSpace  ),
                    new PointF( 0, digitHeight - midY + segmentSpace  ),
                    new PointF( segmentThickness, digitHeight - midY + segmentSpace + segmentThickness ),
                    new PointF( segmentThickness, digitHeight - segmentSpace - segmentThickness )
                    };
                AddSegmentRegion( n, path ); 
                
                n = 5; // right bottom
                path = new PointF[] { 
                    new PointF( digitWidth, digitHeight - segmentSpace  ),
                    new PointF( digitWidth, digitHeight - midY + segmentSpace  ),
                    new PointF( digitWidth - segmentThickness, digitHeight - midY + segmentSpace + segmentThickness ),
                    new PointF( digitWidth - segmentThickness, digitHeight - segmentSpace - segmentThickness )
                    };
                AddSegmentRegion( n, path ); 

                // A hexagon pointed at both ends; with the defaults (r = 1) its points are (1,12),
                // (2,11), (10,11), (11,12), (10,13), (2,13).
                n = 6; // middle
                path = new PointF[] {
                    new PointF( segmentSpace, midY),
                    new PointF( segmentSpace + r, midY - r),
                    new PointF( digitWidth - segmentSpace - r, midY - r),
                    new PointF( digitWidth - segmentSpace, midY),
                    new PointF( digitWidth - segmentSpace - r, midY + r ),
                    new PointF( segmentSpace + r, midY + r )
                };
                AddSegmentRegion( n, path ); 
            }
        }

        /// <summary>
        /// Walks slots 0 to 6, testing the lowest bit of d and shifting right after each filled
        /// segment, so bit n decides slot n's colour. For '1', d is 0x28 = 40, so only slots 3 and
        /// 5, the right-hand segments, are active. Needs CalculateRegions to have run, as
        /// PaintString ensures.
        /// </summary>
        void PaintDigit( Graphics g, PointF pos, Segments digit ) {
            Brush activeBrush = new SolidBrush( activeColor );
            Brush inactiveBrush = new SolidBrush( inactiveColor );
            int d = ( int )digit;
            for (int n = 0; n < 7; n++ ) {
                if ( segmentPaths[ n ] != null ) {
                    Brush brush;
                    if ( ( d & 0x01 ) == 0x01 ) {
                        brush = activeBrush; 
                    } else {
                        brush = inactiveBrush; 
                    }
                    g.FillPath( brush, segmentPaths[ n ] );
                    d >>= 1;
                }
            }
            activeBrush.Dispose(); 
            inactiveBrush.Dispose(); 
        }

        /// <summary>
        /// Builds the outlines PaintDigit needs before drawing. The container confines the
        /// translation and smoothing change to this call, restoring the caller's Graphics state at
        /// EndContainer.
        /// </summary>
        public void PaintString( Graphics g, PointF pos, string text ) { 
            CalculateRegions(); 

            Brush activeBrush = new SolidBrush( activeColor );
            
            GraphicsContainer state = g.BeginContainer(); 

            g.TranslateTransform( pos.X, pos.Y ); 

            if ( antiAlias ) {
                g.SmoothingMode = SmoothingMode.AntiAlias;
            }
            Segments segments; 
            // Digits advance digitWidth + digitSpace (15 with defaults), separators
            // segmentThickness + digitSpace (5). Any other character is skipped and takes no
            // space.
            foreach( char s in text ) {
                if ( CharSegments.ContainsKey( s ) ) {
                    segments = ( Segments )CharSegments[ s ];
                    PaintDigit( g, pos, segments ); 
                    g.TranslateTransform( digitSpace + digitWidth, 0 );
                } else if ( s == ':' ) {
                    // Colon dots sit at 30% and 70% of the height, y = 7.2 and 16.8 for a height
                    // of 24.
                    g.FillRectangle( activeBrush, 0, digitHeight * 0.3f, segmentThickness, segmentThickness ); 
                    g.FillRectangle( activeBrush, 0, digitHeight * 0.7f, segmentThickness, segmentThickness ); 
                    g.TranslateTransform( digitSpace + SegmentThickness, 0 );
                } else if ( ( s == '.' ) || ( s == ',' ) ) {
                    // The decimal point starts at y = digitHeight, just below the digit cell's
                    // bottom edge.
                    g.FillRectangle( activeBrush, 0, digitHeight, segmentThickness, segmentThickness ); 
                    g.TranslateTransform( digitSpace + SegmentThickness, 0 );
                }
            }

            g.EndContainer( state );
            activeBrush.Dispose(); 
        }  
    }

    public class DigitsDisplayConverter : TypeConverter {
        public DigitsDisplayConverter() {
        }

        /// <summary>
        /// Only width and height appear, joined by 'x', e.g. "12x24".
        /// </summary>
        public override System.Object ConvertTo( ITypeDescriptorContext context,  System.Globalization.CultureInfo culture, object value, System.Type destinationType ) {
            if ( destinationType == typeof( System.String ) ) {
                DigitsDisplay d = ( DigitsDisplay )value;
                return d.DigitWidth.ToString() + 'x' + d.DigitHeight.ToString();
            }
            return base.ConvertTo( context, culture, value, destinationType );
        }

        // Reads the text that ConvertTo writes. The property grid edits a display's entries only
        // where the display itself converts from text.
        public override bool CanConvertFrom( ITypeDescriptorContext context, System.Type sourceType ) {
            return ( sourceType == typeof( System.String ) ) || base.CanConvertFrom( context, sourceType );
        }

        public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value ) {
            if ( value is System.String ) {
                // Width x height; the other properties keep their defaults, as in CreateInstance.
                string[] parts = ( ( string )value ).Split( 'x' );
                DigitsDisplay result = new DigitsDisplay();
                // Text without an 'x' yields one part, so parts[1] throws; int.Parse throws on a
                // non-numeric part.
                result.DigitWidth = int.Parse( parts[ 0 ] );
                result.DigitHeight = int.Parse( parts[ 1 ] );
                return result;
            }
            return base.ConvertFrom( context, culture, value );
        }

        public override bool GetCreateInstanceSupported( ITypeDescriptorContext context ) {
            return true;
        }

        /// <summary>
        /// Rebuilds a display from the grid's edited values by property name; missing keys keep the
        /// constructor defaults. Using the setters is harmless since no outlines are cached yet.
        /// </summary>
        public override object CreateInstance( ITypeDescriptorContext context, IDictionary propertyValues ) {
            DigitsDisplay result = new DigitsDisplay();

            if ( propertyValues.Contains( "DigitWidth" ) ) {
                result.DigitWidth = ( int )propertyValues[ "DigitWidth" ]; 
            }

            if ( propertyValues.Contains( "DigitHeight" ) ) {
                result.DigitHeight = ( int )propertyValues[ "DigitHeight" ]; 
            }

            if ( propertyValues.Contains( "DigitSpace" ) ) {
                result.DigitSpace = ( int )propertyValues[ "DigitSpace" ]; 
            }

            if ( propertyValues.Contains( "SegmentSpace" ) ) {
                result.SegmentSpace = ( int )propertyValues[ "SegmentSpace" ]; 
            }

            if ( propertyValues.Contains( "SegmentThickness" ) ) {
                result.SegmentThickness = ( int )propertyValues[ "SegmentThickness" ]; 
            }

            if ( propertyValues.Contains( "ActiveColor" ) ) {
                result.ActiveColor = ( Color )propertyValues[ "ActiveColor" ]; 
            }

            if ( propertyValues.Contains( "InactiveColor" ) ) {
                result.InactiveColor = ( Color )propertyValues[ "InactiveColor" ]; 
            }

            if ( propertyValues.Contains( "AntiAlias" ) ) {
                result.AntiAlias = ( bool )propertyValues[ "AntiAlias" ]; 
            }

            return result; 
        }

        /// <summary>
        /// Exposes DigitsDisplay's public properties as child rows; GetPropertiesSupported
        /// returning true makes the grid ask for them.
        /// </summary>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, System.Attribute[] attributes ) {
            return TypeDescriptor.GetProperties( typeof( DigitsDisplay ), attributes );
        }

        public override bool GetPropertiesSupported( ITypeDescriptorContext context ) {
            return true;
        }
    }
}
