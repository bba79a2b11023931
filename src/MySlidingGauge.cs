using System.Drawing;
using System.ComponentModel;

namespace JalveVex.Win.Widgets
{
	/// <summary>
	/// Control that displays value as a sliding range.
	/// </summary>
	[ToolboxBitmap(typeof(MySlidingGauge))]
	public class MySlidingGauge : ValuePresenter
	{
		private bool showGradient = false;
		private int largeTicks = 11;
		private int smallTicks = 9;
		private Color pointerColor = Color.Red;
		private Color dangerColor = Color.Red;
		private Color warningColor = Color.SaddleBrown;
		private int highDangerValue = 1000;
		private int highWarningValue = 1000;
		private int lowWarningValue = -1000;
		private int lowDangerValue = -1000;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MySlidingGauge()
		{}
		/// <summary>
		/// Draw the gauge.
		/// Reimplemented from the Control
		/// </summary>
		/// <param name="g">Graphic context.</param>
		/// <param name="r">Control rectangle</param>
		protected override void Draw(Graphics g, Rectangle r)
		{
			base.Draw (g, r);
			Rectangle work=WorkRectangle;
			System.Drawing.Drawing2D.GraphicsContainer gc=g.BeginContainer();
			// Clipping to the work area lets tick rows and labels that scroll past the edges be
			// cut off. EndContainer at the end restores the previous clip.
			g.IntersectClip(work);

			if(showGradient)
			{
				Color c = GraphicsUtils.ScaleColor( BackColor, 0.5f);
				// The gradient is mirrored: dark to BackColor in the top half, then BackColor to
				// dark in the bottom half. Using Height - Height/2 for the second half covers an
				// odd pixel row.
				Rectangle t=new Rectangle(work.X, work.Y, work.Width, work.Height/2);
				Brush brush=new System.Drawing.Drawing2D.LinearGradientBrush(t, 
						c, BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical );
				g.FillRectangle(brush, t);
				brush.Dispose();

				t=new Rectangle(work.X, work.Y+work.Height/2, work.Width, work.Height-work.Height/2);
				brush=new System.Drawing.Drawing2D.LinearGradientBrush(t,	
						BackColor, c, System.Drawing.Drawing2D.LinearGradientMode.Vertical );
				g.FillRectangle(brush, t);
				brush.Dispose();
			}

			int middle=work.Y+work.Height/2;

			int itemHeight=20;
			// This is the number of 20-pixel rows needed to fill the height, rounded up to an even
			// count so the visible window can be split equally above and below the centre.
			int rows=( work.Height / itemHeight ) + 1;
			if( rows % 2 != 0 )
				rows++;
			// These are integer steps. With Maximum 1000 and 11 large ticks, each step is 100. For
			// Value 437, current = 4 and lowerTick = 400, which is the large tick at or below the
			// value.
			int current=Value*(largeTicks-1)/Maximum;
			int lowerTick=current*Maximum/(largeTicks-1);
			// The loop runs from rows/2 steps below lowerTick to rows/2 steps above it. If Maximum
			// is smaller than LargeTicks-1, the step is held at 1 so that the loop still advances.
			int step=System.Math.Max(1, Maximum/(largeTicks-1));
			int firstTick=lowerTick-step*(rows/2);
			int lastTick=firstTick+step*rows;

			Pen tickPen;
			Brush foreground = new SolidBrush(ForeColor );

			Pen foregroundPen=new Pen(ForeColor);
			Pen warningPen=new Pen(warningColor);
			Pen dangerPen=new Pen(dangerColor);

			int ticks=(largeTicks-1)*(smallTicks+1)+1;

			for( int i=firstTick; i<=lastTick; i+=step)
			{
				// Each large tick is placed relative to the centre line by its distance from
				// Value, at 20 pixels per step (more where the step is held at 1). Higher values
				// go upward because Value-i is negative.
				int tickY = middle+(int)(((double)(Value-i)/Maximum)*(largeTicks-1)*itemHeight);

				float value = (float)i / Maximum;

				// Tick Color

				if(((value*100)<(highWarningValue)) && ((value*100)<(highDangerValue)) && ((value*100)>(lowWarningValue)) && ((value*100)>(lowDangerValue)))
				{
					tickPen = foregroundPen;
				}

					// Warning Tick Color
				else if((value*100>=(highWarningValue)) && (value*100<(highDangerValue)) || ((value*100<=(lowWarningValue))&&(value*100>(lowDangerValue))))
				{
					tickPen= warningPen;
				}

					// Danger Tick Color
				else
				{
					tickPen= dangerPen;
				}

				g.DrawLine(tickPen, work.Left + 6, tickY, work.Left+12, tickY);
				g.DrawLine(tickPen, work.Right - 6, tickY, work.Right- 12, tickY);

				for( int j = 1; j < smallTicks + 1; j++ )
				{
					// Small ticks split one 20-pixel row above each large tick into SmallTicks+1
					// equal gaps.
					int smallTickY = tickY - (int)((float)itemHeight / (smallTicks + 1)* j);
					// This is the small tick's position as a fraction of Maximum, used only for
					// the threshold colour check. Integer division in j*Maximum/ticks drops the
					// remainder.
					value = ((float)i + (float)(j * Maximum / ticks)) / Maximum;

					// Tick Color
					if(((value*100)<(highWarningValue)) && ((value*100)<(highDangerValue)) && ((value*100)>(lowWarningValue)) && ((value*100)>(lowDangerValue)))
					{
						tickPen = foregroundPen;
					}
						// Warning Tick Color
					else if((value*100>=(highWarningValue)) && (value*100<(highDangerValue)) || ((value*100<=(lowWarningValue))&&(value*100>(lowDangerValue))))
					{
						tickPen = warningPen;
					}
						// Danger Tick Color
					else
					{
						tickPen = dangerPen;
					}

					g.DrawLine(tickPen, work.Left + 9, smallTickY, work.Left+12, smallTickY);
					g.DrawLine(tickPen, work.Right - 9, smallTickY, work.Right- 12, smallTickY);
				}

				float x=work.X+work.Width/2;
				float y=tickY;
				// Each large tick is labelled with its own value.
				string s = FormatValue( i );
				SizeF sz = g.MeasureString( s, Font );
				x -= sz.Width/2;
				y -= sz.Height/2;

				g.DrawString( s,  Font, foreground, new Point( (int)x, (int)y ) );
			}

			foreground.Dispose();
			foregroundPen.Dispose();
			warningPen.Dispose();
			dangerPen.Dispose();

			// The pointer is a fixed horizontal line across the middle; the scale moves behind it.
			// It is drawn after the ticks so it stays on top.
			Pen pointerPen = new Pen(pointerColor);
			g.DrawLine( pointerPen, work.Left, middle, work.Right, middle);
			pointerPen.Dispose();
			g.EndContainer( gc );
		}

		/// <summary>
		/// Control's standart size
		/// </summary>
		protected override Size DefaultSize{ get{ return new Size( 64, 96 ); } }

		#region Public properties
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
		/// Gets or sets number of large ticks in the scale
		/// </summary>
		[DefaultValue(11)]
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
		/// Gets or sets number of small ticks in the scale
		/// </summary>
		[DefaultValue(9)]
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
		[Description("Danger color")]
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
		/// Gets or sets warning ticks color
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
		/// Gets or sets value when danger ticks should be shown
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
		/// Gets or sets value when warning ticks should be displayed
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
		/// Gets or sets value below which low warning ticks should be displayed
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
		/// Gets or sets value below which low danger ticks should be displayed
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
		#endregion
	}
}
