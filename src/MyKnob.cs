namespace JalveVex.Win.Widgets
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Drawing;

	/// <summary>
	///    Knob control.
	/// </summary>
	[ DefaultEvent( "ValueChanged" ), DefaultProperty( "Value" ),  ToolboxBitmap( typeof( MyKnob ) ) ]
	public class MyKnob : ValuePresenter
	{
		/// <value>
		///    The angle between current mouse position and zero knob position on mouse down
		/// </value>
		double startBeta;

		/// <value>
		///    The knob value on mouse down
		/// </value>
		int startValue;

		/// <value>
		///    Indicate if the control paints dial numbers
		/// </value>
		bool showNumbers = true;

		/// <value>
		///    Indicate if the control paints dial ticks
		/// </value>
		bool showTicks = true;

		/// <value>
		///    Indicate if the control paints current value
		/// </value>
		bool showValue = false;

		/// <value>
		///    Number of large ticks
		/// </value>
		int largeTicks = 11;

		/// <value>
		///    Number of small ticks
		/// </value>
		int smallTicks = 4;

		/// <value>
		///    Angle behind maximum and minimum positions
		/// </value>
		int totalAngle = 270;

		/// <value>
		///    Radius of allowable mouse position
		/// </value>
		int dialRadius = 30;

		/// <value>
		///    Color of the dial
		/// </value>
		Color dialColor = Color.White;

		/// <value>
		///    Active led color
		/// </value>
		Color activeLedColor = Color.LightGreen;

		/// <value>
		///    Inactive led color
		/// </value>
		Color inactiveLedColor = Color.Green;

		/// <value>
		///    old led color
		/// </value>
		Color oldLedColor = Color.Yellow;

		/// <value>
		///     The old position of the marker
		/// </value>
		int oldValue = 0;

		/// <value>
		///     Indicates if the old led is shown
		/// </value>
		bool showOldLed = false;

		/// <summary>
		///    Construct a knob
		/// </summary>
		public MyKnob()
		{
			// Lets the knob take focus.
			SetStyle( ControlStyles.Selectable, true );
		}

		/// <summary>
		///    Calculate start angle and start value
		/// </summary>
		/// <param name="e">
		///    Event arg
		/// </param>
		protected override void OnMouseDown( MouseEventArgs e )
		{
			if ( e.Button == MouseButtons.Left )
			{
				startValue = this.Value;
				Point center = Center;
				float d1 = center.X - e.X;
				float d2 = center.Y - e.Y;
				// Same angle convention as PointToValue: 0 is straight up, positive to the left,
				// range (-180, 180]. The value and angle saved here are the anchor for incremental
				// dragging.
				if ( d2 == 0 )
				{
					startBeta = ( d1 > 0 ) ? 90 : -90;
				}
				else
				{
					double startAlpha = Math.Atan( d1 / d2 ) * 180.0 / Math.PI;
					if ( d2 > 0 )
					{
						startBeta = startAlpha;
					}
					else
					{
						startBeta = ( d1 > 0 ) ? startAlpha + 180 : startAlpha - 180;
					}				
				}
			}
			base.OnMouseDown( e );
		}

		/// <summary>
		///    Check if point p is knob dial.
		/// </summary>
		/// <param name="p">
		///    The point that should be checked.
		/// </param>
		protected override bool PointOnDial( Point p )
		{
			Point center = Center;
			float d1 = center.X - p.X;
			float d2 = center.Y - p.Y;
			// Compares squared distances to avoid a square root. The radius grows with the control
			// through SizeScale.
			return d1*d1 + d2*d2 < dialRadius*SizeScale*dialRadius*SizeScale;
		}

		/// <summary>
		///    Calculate the value corresponding to a given point.
		///    Instead of just calculating the value using angle incremental behavior is used.
		/// </summary>
		/// <param name="p">
		///    The point from which the value will be calculated
		/// </param>
		protected override int PointToValue( Point p )
		{
			Point center = Center;
			float d1 = center.X - p.X;
			float d2 = center.Y - p.Y;
			double alpha;
			// Pointer level with the centre: take +-90 directly to avoid dividing by zero.
			if ( d2 == 0 )
			{
				alpha = ( d1 > 0 ) ? 90 : -90;
			}
			else
			{
				// Atan only covers -90..90 degrees. Points below the centre (d2 < 0) are moved
				// into the other half, so alpha spans (-180, 180], measured from straight up, with
				// positive to the left.
				double alpha1 = Math.Atan( d1 / d2 ) * 180.0 / Math.PI;
				if ( d2 > 0 )
				{
					alpha = alpha1;
				}
				else
				{
					alpha = ( d1 > 0 ) ? alpha1 + 180 : alpha1 - 180;
				}				
			}
			// Wrap the difference into (-180, 180] so a drag across the bottom of the dial, where
			// alpha jumps between +180 and -180, counts as a small turn and not as nearly a full
			// circle.
			double beta = startBeta - alpha;
			if ( beta > 180 )
			{
				beta -= 360;
			}
			if ( beta <= -180 )
			{
				beta += 360;
			}
			// Clockwise drags give positive beta. Example: range 0..100 with a 270 degree sweep, a
			// 27 degree clockwise drag adds (int)(100*27/270) = 10 to startValue. TotalAngle must
			// be non-zero.
			double relativePosition = beta/this.totalAngle;
			int currentValue = startValue + (int)( ( (double)Maximum - Minimum )*relativePosition );

			// At a limit, re-anchor on the current point so that turning back moves off the limit
			// at once, instead of first having to undo the overshoot.
			if ( currentValue <= Minimum )
			{
				startBeta = alpha;
				startValue = Minimum;
				return Minimum;
			}
			if ( currentValue >= Maximum )
			{
				startBeta = alpha;
				startValue = Maximum;
				return Maximum;
			}
			// After more than 30 degrees of turn, re-anchor at the current point so the next move
			// is again measured from a small angle and the wrap above never misreads it.
			if ( beta > 30 || beta < -30 )
			{
				startBeta = alpha;
				startValue = currentValue;
			}
			return currentValue;
		}

		/// <summary>
		///    Invalidate the whole control
		/// </summary>
		/// <param name="e">
		///    The event arg.
		/// </param>
		protected override void OnTextChanged( EventArgs e )
		{
			// The caption is drawn from Text in Draw, so a text change needs a repaint.
			Invalidate();
			base.OnTextChanged( e );
		}

		/// <summary>
		///    Draw the knob dial
		/// </summary>
		/// <param name="g">
		///    The destination graphics
		/// </param>
		/// <param name="p">
		///    The circle center
		/// </param>
		/// <param name="angle">
		///    The position corresponding to current value
		/// </param>
		private void DrawDial( Graphics g, Point p, float angle, float oldangle )
		{
			float scale = SizeScale;
			Rectangle r = new Rectangle( p.X - (int)( dialRadius*scale ), p.Y - (int)( dialRadius*scale ), (int)( dialRadius*scale*2 ), (int)( dialRadius*scale*2 ) );
			// The gradient ellipse is larger than the dial and shifted up and left, so the light
			// centre colour lands toward the upper left and the dial darkens toward 0.4 of its
			// colour at the lower right.
			float centerDeltaX = p.X - dialRadius*0.6f*scale;
			float centerDeltaY = p.Y - dialRadius*0.6f*scale;
			float ellipseRadius = dialRadius*1.85f*scale;
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse( centerDeltaX - ellipseRadius, centerDeltaY - ellipseRadius, ellipseRadius*2, ellipseRadius*2 );
			PathGradientBrush b = new PathGradientBrush( path );
			b.CenterColor = dialColor;
			b.SurroundColors = new Color[]{GraphicsUtils.ScaleColor( dialColor, 0.4f )};
			// The container keeps the anti-alias setting local to the dial drawing; EndContainer
			// restores the caller's mode.
			GraphicsContainer state = g.BeginContainer();
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.FillEllipse( b, r );
			b.Dispose();
			path.Dispose();

			int ledRadius = dialRadius - 6;
			if ( showOldLed )
			{
				float oldfi = totalAngle/2f - oldangle;
				double ox1 = p.X - Math.Sin( oldfi / 180f * Math.PI ) * ledRadius * scale;
				double oy1 = p.Y - Math.Cos( oldfi / 180f * Math.PI ) * ledRadius * scale;
								
				Rectangle oe = new Rectangle( (int)ox1 - 2, (int)oy1 - 2, (int)( 5*scale ), (int)( 5*scale ) );
				SolidBrush ob = new SolidBrush( this.oldLedColor );
				g.FillEllipse( ob, oe );
				ob.Dispose();
			}

			// The value angle counts from the minimum end. Subtracting it from half the sweep
			// gives the angle from the top. With 270 degrees, the minimum sits at 135 (lower left)
			// and the maximum at -135 (lower right).
			float fi = totalAngle/2f - angle;
			double x1 = p.X - Math.Sin( fi / 180f * Math.PI ) * ledRadius * scale;
			double y1 = p.Y - Math.Cos( fi / 180f * Math.PI ) * ledRadius * scale;
			Rectangle e = new Rectangle( (int)x1 - 2, (int)y1 - 2, (int)( 5*scale ), (int)( 5*scale ) );
			SolidBrush sb;
			// The led uses the active colour only while the mouse is captured, that is during a
			// drag.
			if ( Capture )
			{
				sb = new SolidBrush( this.activeLedColor );
			}
			else
			{
				sb = new SolidBrush( this.inactiveLedColor );
			}
			g.FillEllipse( sb, e );
			sb.Dispose();

			if ( showValue )
			{
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				SolidBrush vb = new SolidBrush( this.ForeColor );
				g.DrawString( 
					this.FormatValue( ((float)this.Value - Minimum)/(Maximum-Minimum) ),
					this.Font,
					vb,
					r,
					format
					);
				vb.Dispose();
				format.Dispose();
			}			

			g.EndContainer( state );
		}

		/// <summary>
		///    Draw control
		/// </summary>
		/// <param name="g">
		///    The destination graphics
		/// </param>
		/// <param name="r">
		///    The repaint rectangle.
		/// </param>
		protected override void Draw( Graphics g, Rectangle r )
		{
			base.Draw( g, r );
			Pen p = new Pen( this.ForeColor );
			Brush b = new SolidBrush( this.ForeColor );
			Point center = Center;
			float scale = SizeScale;
			// Relative position 0..1 of the value within Minimum..Maximum, turned into degrees
			// from the minimum end.
			float relativeValue = ( this.Value - Minimum )/( (float)Maximum - Minimum );
			float valueAngle = relativeValue*totalAngle;
			relativeValue = ( this.OldValue - Minimum )/( (float)Maximum - Minimum );
			float oldangle = relativeValue*totalAngle;


			DrawDial( g, center, valueAngle, oldangle );
			// Tick radii in unscaled units: ticks start just outside the dial, small ticks are 3
			// long and large ticks 8.
			int t1 = dialRadius + 2;
			int t2 = t1 + 3;
			int tt = t2 + 5;
			// Each large tick, except the last, is followed by smallTicks small ones. Example: 11
			// large and 4 small give 10*5+1 = 51 ticks, and every 5th one is large. At least two
			// large ticks are needed, or total - 1 is zero.
			int total = ( largeTicks - 1 )*( smallTicks + 1 ) + 1;
			for ( int i = 0; i < total; ++i )
			{
				float v1 = (float)i/( total - 1 );
				float fi = v1*totalAngle;
				float angle = totalAngle/2f - fi;
				double x1 = center.X - Math.Sin( angle / 180f * Math.PI ) * t1 * scale;
				double y1 = center.Y - Math.Cos( angle / 180f * Math.PI ) * t1 * scale;
				double tickEnd = t2;
				if ( i%( smallTicks + 1 ) == 0 )
				{
					tickEnd = tt;
					if ( showNumbers )
					{
						int numbersRadius = tt + Font.Height;
						double x0 = center.X - Math.Sin( angle / 180f * Math.PI ) * numbersRadius * scale;
						double y0 = center.Y - Math.Cos( angle / 180f * Math.PI ) * numbersRadius * scale;
						// FormatValue gets the relative position 0..1 of the tick, not a value in
						// Minimum..Maximum.
						string val = FormatValue( v1 );
						SizeF size1 = g.MeasureString( val, Font );
						x0 -= size1.Width/2;
						y0 -= size1.Height/2;
						g.DrawString( val, Font, b, new Point( (int)x0, (int)y0 ) );
					}
				}
				if ( showTicks )
				{
					double x3 = center.X - Math.Sin( angle / 180f * Math.PI ) * tickEnd * scale;
					double y3 = center.Y - Math.Cos( angle / 180f * Math.PI ) * tickEnd * scale;
					g.DrawLine( p, (int)x1, (int)y1, (int)x3, (int)y3 );
				}
			}
			// The caption is centred horizontally under the dial, below the large tick ends.
			g.DrawString( this.Text, this.Font, b, new Point( (int)( center.X - g.MeasureString( this.Text, this.Font ).Width/2 ), (int)( center.Y + tt*scale + Font.Height/2 ) ) );
			b.Dispose();
			p.Dispose();
		}

		/// <summary>
		///    Indicate that value editing is possible
		/// </summary>
		protected override bool Editable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		///    Get the center of a dial
		/// </summary>
		private Point Center
		{
			get
			{
				Rectangle r = WorkRectangle;
				// Integer midpoint of the work area; all drawing and hit testing use this same
				// point.
				return new Point( ( r.Left + r.Right )/2, ( r.Top + r.Bottom )/2 );
			}
		}

		/// <summary>
		///    Get scaling multiplayer that allow control resizing.
		/// </summary>
		private float SizeScale
		{
			get
			{
				Rectangle r = WorkRectangle;
				// A 128x128 work area gives 1.0, so dialRadius and the tick radii are in pixels of
				// a 128 pixel control. The smaller side sets the scale, so the dial stays round.
				return Math.Min( r.Height/2, r.Width/2 )/64f;
			}
		}

		/// <summary>
		///    Get default size for this control.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				return new Size( 128, 128 );
			}
		}

		/// <summary>
		///    Indicate if the control paints dial numbers
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( true ),
		Description( "Indicate if the control paints dial numbers" )
		]
		public bool ShowNumbers
		{
			get
			{
				return showNumbers;
			}
			set
			{
				if ( showNumbers != value )
				{
					showNumbers = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Indicate if the control paints dial ticks
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( true ),
		Description( "Indicate if the control paints dial ticks" )
		]
		public bool ShowTicks
		{
			get
			{
				return showTicks;
			}
			set
			{
				if ( showTicks != value )
				{
					showTicks = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Indicate if the control paints value in the middle
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( false ),
		Description( "Indicate if the control paints current value" )
		]
		public bool ShowValue
		{
			get
			{
				return showValue;
			}
			set
			{
				if ( showValue != value )
				{
					showValue = value;
					Invalidate();
				}
			}
		}
		

		/// <summary>
		///    Number of large ticks (ticks that have a number written below)
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( 11 ),
		Description( "Define number of large ticks" )
		]
		public int LargeTicks
		{
			get
			{
				return largeTicks;
			}
			set
			{
				if ( largeTicks != value )
				{
					largeTicks = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Number of small ticks between two consecutive large ticks
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( 4 ),
		Description( "Define number of small ticks" )
		]
		public int SmallTicks
		{
			get
			{
				return smallTicks;
			}
			set
			{
				if ( smallTicks != value )
				{
					smallTicks = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Get or set total angle between minimum and maximum value of the control
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( 270 ),
		Description( "Angle behind minimum and maximum positions" )
		]
		public int TotalAngle
		{
			get
			{
				return totalAngle;
			}
			set
			{
				if ( totalAngle != value )
				{
					totalAngle = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Get or set circle radius of the control
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( 30 ),
		Description( "Radius of dial" )
		]
		public int DialRadius
		{
			get
			{
				return dialRadius;
			}
			set
			{
				if ( dialRadius != value )
				{
					dialRadius = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Get or set the color of the dial
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( typeof( Color ), "White" ),
		Description( "Color of the dial" )
		]
		public Color DialColor
		{
			get
			{
				return dialColor;
			}
			set
			{
				if ( dialColor != value )
				{
					dialColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Get or set the color of the active (current) led
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( typeof( Color ), "LightGreen" ),
		Description( "Active led color" )
		]
		public Color ActiveLedColor
		{
			get
			{
				return activeLedColor;
			}
			set
			{
				if ( value != activeLedColor )
				{
					activeLedColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Get or set the inactive led color
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( typeof( Color ), "Green" ),
		Description( "Inactive led color" )
		]
		public Color InactiveLedColor
		{
			get
			{
				return inactiveLedColor;
			}
			set
			{
				if ( value != inactiveLedColor )
				{
					inactiveLedColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		///    Get or set the old led color
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( typeof( Color ), "Yellow" ),
		Description( "Old led color" )
		]
		public Color OldLedColor
		{
			get
			{
				return oldLedColor;
			}
			set
			{
				if ( value != oldLedColor )
				{
					oldLedColor = value;
					Invalidate();
				}
			}
		}


		/// <summary>
		///    The old position of the marker.
		/// </summary>
		[Bindable( true ),
		DefaultValue( 0 ),
		Category( "Behavior" ),
		Editor( typeof( JalveVex.Win.Widgets.ValueEditor ), typeof( System.Drawing.Design.UITypeEditor ) ),
		Description("The old position of the marker")
		]
		public int OldValue
		{
			get
			{
				return oldValue;
			}
			set
			{
				// Clamped into Minimum..Maximum; the control only repaints on a real change.
				if ( value > Maximum )
				{
					value = Maximum;
				}
				if ( value < Minimum )
				{
					value = Minimum;
				}
				if ( value != this.oldValue )
				{
					this.oldValue = value;
					Invalidate();
				}
			}
		}


		/// <summary>
		///    Indicate if the control paints show old led value
		/// </summary>
		[Category( "Appearance" ),
		DefaultValue( false ),
		Description( "Indicates if the old led is shown" )
		]
		public bool ShowOldLed
		{
			get
			{
				return showOldLed;
			}
			set
			{
				if ( showOldLed != value )
				{
					showOldLed = value;
					Invalidate();
				}
			}
		}

	}
}
