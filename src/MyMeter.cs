using System;
using System.Drawing;
using System.ComponentModel;

namespace JalveVex.Win.Widgets
{
	/// <summary>
	/// Control that allows to show an integer value in the range
	/// using rotating arrow.
	/// </summary>
	[ToolboxBitmap(typeof(MyMeter))]
	public class MyMeter : ValuePresenter
	{
		private bool showNumbers = true;
		private bool showTicks = true;
		private int largeTicks = 6;
		private int smallTicks = 1;
		private Color pointerColor = Color.Red;
		private Color dangerColor = Color.Red;
		private Color warningColor = Color.SaddleBrown;
		private int highDangerValue = 1000;
		private int highWarningValue = 1000;
		private int lowWarningValue = -1000;
		private int lowDangerValue = -1000;
		private bool showGradient = false;
		private int totalAngle = 130;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MyMeter()
		{
		}
		/// <summary>
		/// Updates the control when the text is changed
		/// </summary>
		/// <param name="e"></param>
		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged (e);
		}
		/// <summary>
		/// The dial's pivot sits at the horizontal middle of the bottom edge of the work area, so
		/// the scale opens upward as a half-disc.
		/// </summary>
		private Point Center
		{
			get
			{
				Rectangle r=WorkRectangle;
				return new Point((r.Left+r.Right)/2, r.Bottom);
			}
		}
		
		/// <summary>
		/// The radius is limited by whichever fits first: half the width, or the full height,
		/// because only the upper half of the circle is drawn.
		/// </summary>
		private int Radius
		{
			get
			{
				Rectangle r=WorkRectangle;
				if(r.Height >= r.Width/2)
					return r.Width/2;
				else
					return r.Height;
			}
		}

		private void DrawPointer(Graphics g, Point p, float angle, float rad)
		{
			// Angles are measured from straight up. Half of TotalAngle minus the needle angle maps
			// 0 to the far left and TotalAngle to the far right; with 130 degrees the ends are at
			// -65 and +65.
			float angl=totalAngle/2f-angle;
			// The offset is subtracted from the centre on both axes. Because screen Y grows
			// downward, a positive cosine moves the point up.
			double x=p.X-Math.Sin((angl)/180*Math.PI)*rad;
			double y=p.Y-Math.Cos((angl)/180*Math.PI)*rad;

			Point p2=new Point((int)x, (int)y);

			Pen pen=new Pen(pointerColor);
			g.DrawLine(pen, p, p2);
			pen.Dispose();
		}
		/// <summary>
		/// Draw the meter content
		/// Reimplemented from the Control
		/// </summary>
		/// <param name="g">Graphic context</param>
		/// <param name="r">Control rectangle</param>
		protected override void Draw(Graphics g, Rectangle r)
		{
			base.Draw (g, r);

			Rectangle work=WorkRectangle;
			Pen foreground=new Pen(ForeColor);
			Pen warningPen=new Pen(warningColor);
			Pen dangerPen=new Pen(dangerColor);

			if(ShowGradient)
			{
				Brush brush=new System.Drawing.Drawing2D.LinearGradientBrush(
						work, GraphicsUtils.ScaleColor(BackColor, 0.5f), 
						BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical );

				g.FillRectangle(brush, work);

				brush.Dispose();
			}
			Brush fontBrush = new SolidBrush(ForeColor);
			Point c=Center;
			int radius=(int)(Radius*0.8f);

			// This gives the reading's fraction of the range, from 0 at Minimum to 1 at Maximum.
			// If Maximum equals Minimum the divisor is zero and the float result is infinite or
			// NaN.
			float value=(Value-Minimum)/((float)Maximum-Minimum);
			float angle=value*totalAngle;

			if(Text != "")
				g.DrawString( Text, Font, fontBrush, new Point(
					(int)(c.X-g.MeasureString(Text, Font).Width/2),
					c.Y-15-Font.Height/2));
			// The needle is 0.8 of the tick radius, and the tick radius is already 0.8 of the
			// available radius, so it ends short of the ticks.
			DrawPointer(g, c, angle, radius*0.8f);
			int rad1=(int)(radius*0.7f);
			int rad2=rad1+3;
			int rad3=rad2+6;
			// Total tick count, counting the shared end ticks once. With the defaults of 6 large
			// and 1 small tick, this is 5*2+1 = 11 ticks.
			int ticks=(largeTicks-1)*(smallTicks+1)+1;
			for(int i=0;i<ticks;i++)
			{
				// Here value is reused as the tick's 0..1 position on the scale, not the reading.
				// The labels and colour thresholds below use this position.
				value=i/(float)(ticks-1);
				angle=value*totalAngle;

				float angl=totalAngle/2f-angle;
				double x1=c.X-Math.Sin((angl)/180*Math.PI)*rad1;
				double y1=c.Y-Math.Cos((angl)/180*Math.PI)*rad1;

				double rad=rad2;

				// Every (SmallTicks+1)-th tick is a large tick. Large ticks are longer, reaching
				// rad3 instead of rad2, and only they get a number.
				if( i % ( smallTicks + 1 ) == 0 )
				{
					rad = rad3;
					if( showNumbers )
					{
						// Labels sit one font height beyond the outer end of the large ticks.
						int rad4 = rad3+Font.Height;

						double x2 = c.X-Math.Sin((angl)/180*Math.PI)*rad4;
						double y2 = c.Y-Math.Cos((angl)/180*Math.PI)*rad4;

						// The label is formatted from the 0..1 fraction, not from a value in
						// Minimum..Maximum units.
						string s = FormatValue( value );
						SizeF sz = g.MeasureString( s, Font );
						x2 -= sz.Width/2;
						y2 -= sz.Height/2;

						g.DrawString( s,  Font, fontBrush, new Point( (int)x2, (int)y2 ) );
					}
				}
				if(showTicks)
				{
					double x2=c.X-Math.Sin((angl)/180*Math.PI)*rad;
					double y2=c.Y-Math.Cos((angl)/180*Math.PI)*rad;

					PointF p1=new PointF((float)x1, (float)y1);
					PointF p2=new PointF((float)x2, (float)y2);

					// Tick Color
					if((value*100<highWarningValue) && (value*100<highDangerValue) && (value*100>lowWarningValue) && (value*100>lowDangerValue))
						g.DrawLine(foreground, p1, p2);

						// Warning Tick Color
					else if((value*100>=highWarningValue) && (value*100<highDangerValue) || ((value*100<=lowWarningValue) && (value*100>lowDangerValue)))
						g.DrawLine(warningPen, p1,p2);

						// Danger Tick Color
					else
						g.DrawLine(dangerPen, p1, p2);
				}
			}

			// The text is drawn a second time below the pivot, even when it is empty. This is
			// separate from the copy drawn above the pivot.
			g.DrawString( Text, Font, fontBrush, new Point(
				(int)(c.X-g.MeasureString(Text, Font).Width/2),
				c.Y+rad3+Font.Height/2));

			fontBrush.Dispose();
			foreground.Dispose();
			warningPen.Dispose();
			dangerPen.Dispose();
			// Flush only asks GDI+ to run pending operations.
			g.Flush();
		}
		/// <summary>
		/// Control's standart size
		/// </summary>
		protected override Size DefaultSize{ get{ return new Size( 168, 96 ); } }


		#region Public properties
		/// <summary>
		/// Gets or sets whether control should show scale numbers
		/// </summary>
		[DefaultValue(true)]
		[Category("Appearance")]
		[Description("Indicate if the control paints scale numbers")]
		public bool ShowNumbers
		{
			get{ return showNumbers; }
			set
			{
				if(showNumbers!=value)
				{
					showNumbers=value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether scale should show small and large ticks
		/// </summary>
		[DefaultValue(true)]
		[Category("Appearance")]
		[Description("Indicate if the control paints dial ticks")]
		public bool ShowTicks
		{
			get{ return showTicks; }
			set
			{
				if( showTicks!=value )
				{
					showTicks=value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets number of large ticks in the scale
		/// </summary>
		[DefaultValue(6)]
		[Category("Appearance")]
		[Description("Define number of large ticks")]
		public int LargeTicks
		{
			get{ return largeTicks; }
			set
			{
				if(largeTicks!=value)
				{
					largeTicks=value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets number of smallticks in the scale
		/// </summary>
		[DefaultValue(1)]
		[Category("Appearance")]
		[Description("Define number of small ticks")]
		public int SmallTicks
		{
			get{ return smallTicks; }
			set
			{
				if(smallTicks!=value)
				{
					smallTicks=value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets pointer color
		/// </summary>
		[DefaultValue(typeof(Color), "Red")]
		[Category("Appearance")]
		[Description("Color of the  pointer")]
		public Color PointerColor
		{
			get{ return pointerColor; }
			set
			{
				if(pointerColor != value)
				{
					pointerColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets danger ticks color
		/// </summary>
		[DefaultValue(typeof(Color), "Red")]
		[Category("Appearance")]
		[Description("Danger color.")]
		public Color DangerColor
		{
			get{ return dangerColor; }
			set
			{
				if(dangerColor != value)
				{
					dangerColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets warning tick color
		/// </summary>
		[DefaultValue(typeof(Color), "SaddleBrown")]
		[Category("Appearance")]
		[Description("Warning color")]
		public Color WarningColor
		{
			get{ return warningColor; }
			set
			{
				if(warningColor != value)
				{
					warningColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets value when danger ticks should be drawn
		/// </summary>
		[DefaultValue(1000)]
		[Category("Behavior")]
		[Description("High Danger Value (percentage of scale)")]
		public int HighDangerValue
		{
			get{ return highDangerValue; }
			set
			{
				if(highDangerValue != value)
				{
					highDangerValue = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets value when warning ticks should be painted
		/// </summary>
		[DefaultValue(1000)]
		[Category("Behavior")]
		[Description("High Warning Value (percentage of scale)")]
		public int HighWarningValue
		{
			get{ return highWarningValue; }
			set
			{
				if(highWarningValue != value)
				{
					highWarningValue = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets value below which low warning ticks should be painted
		/// </summary>
		[DefaultValue(-1000)]
		[Category("Behavior")]
		[Description("Low Warning Value (percentage of scale)")]
		public int LowWarningValue
		{
			get{ return lowWarningValue; }
			set
			{
				if(lowWarningValue != value)
				{
					lowWarningValue = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets value below which low danger ticks should be painted
		/// </summary>
		[DefaultValue(-1000)]
		[Category("Behavior")]
		[Description("Low Danger Value (percentage of scale)")]
		public int LowDangerValue
		{
			get{ return lowDangerValue; }
			set
			{
				if(lowDangerValue != value)
				{
					lowDangerValue = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets whether control should use gradient background
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance")]
		[Description("Gets or sets whether control should use gradient background")]
		public bool ShowGradient
		{
			get{ return showGradient; }
			set
			{
				if(showGradient != value)
				{
					showGradient = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets total available angle of meter
		/// </summary>
		[DefaultValue(130)]
		[Category("Behavior")]
		[Description("Angle behind minimum and maximum positions")]
		public int TotalAngle
		{
			get{ return totalAngle; }
			set
			{
				if(totalAngle != value)
				{
					totalAngle = value;
					Invalidate();
				}
			}
		}

		#endregion
	}
}
