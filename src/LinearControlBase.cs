/*
 * Holds the shared scale logic for linear value controls. It maps between values and positions
 * inside the subclass-supplied IndicatorRectangle, picks a colour for each value, and paints ticks
 * and labels. Values grow rightward when horizontal and upward when vertical, and PointToValue and
 * ValueToPoint share that convention. Draw calls the base drawing, then DrawBar, DrawScale and
 * DrawSlider, so the slider paints over the scale, which paints over the bar. Most appearance
 * setters store the new value and call Invalidate only when it differs; Labels repaints on every
 * assignment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace JalveVex.Win.Widgets {
  /// <summary>
  /// Side of the scale that ticks or labels are drawn on
  /// </summary>
  public enum SliderElementsPosition { None, TopLeft, BottomRight, Both, Internal }

  /// <summary>
  /// Colouring of the scale: one colour, or normal, warning and danger sections
  /// </summary>
  public enum ScaleColorMode { SingleColor, Sections }

  /// <summary>
  /// Base class for horizontal and vertical controls.
  /// Showing linear scale from minimum to maximum
  /// allowed value of Value property
  /// </summary>
  [DefaultEvent("ValueChanged")]
  [DefaultProperty("Value")]
  public abstract class LinearControlBase : ValuePresenter {
    /// <summary>
    /// When true, Editable reports false and the control stops being selectable.
    /// </summary>
    private bool indicatorOnly = false;
    private Orientation orientation = Orientation.Horizontal;
    private SliderElementsPosition ticksPosition = SliderElementsPosition.Both;
    private int ticksCount = 10;
    private int ticksSubDivisionsCount = 5;
    private int ticksLength = 8;
    /// <summary>
    /// An empty array means the labels are numbers generated from labelsCount and FormatValue; a
    /// null array is treated the same way by DrawScale.
    /// </summary>
    private string[] labels = new string[0];
    private SliderElementsPosition labelsPosition = SliderElementsPosition.Both;
    private int labelsCount = 5;
    private Color scaleColor = Color.Black;
    private Color warningColor = Color.SaddleBrown;
    private Color dangerColor = Color.Red;
    /// <summary>
    /// Both thresholds are in value units, not percent, and are compared with tick and label values
    /// in GetValueColor.
    /// </summary>
    private int warningValue = 50;
    private int dangerValue = 80;

    private ScaleColorMode scaleColorMode = ScaleColorMode.Sections;

    /// <summary>
    /// Creates the LinearControlBase instance
    /// </summary>
    public LinearControlBase() {
      // Selectable from the start, matching IndicatorOnly's default of false.
      SetStyle(ControlStyles.Selectable, true); 
    }
    /// <summary>
    /// Returns true if control editable
    /// </summary>
    protected override bool Editable 
    {
      // Tied to IndicatorOnly, so an indicator-only control reports itself as not editable.
      get { return !indicatorOnly; }
    }

    /// <summary>
    /// Convert value to part between 0 and 1
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected double GetPercent(int value) {
      // Example: Minimum 0, Maximum 200 and value 50 give 0.25. Values outside the range give
      // results below 0 or above 1.
      return ((double)value - Minimum) / (Maximum - Minimum);
    }
    /// <summary>
    /// Convert point location in control to value
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    protected override int PointToValue(Point p) {
      // Points beyond either end clamp to Minimum or Maximum. Points in between are scaled
      // linearly and truncated toward Minimum by the int cast.
      Rectangle indRect = IndicatorRectangle;
      double percent;
      if (Orientation == Orientation.Vertical) {
        // In vertical mode the bottom edge is Minimum and the top edge is Maximum.
        if (p.Y >= indRect.Bottom) return Minimum;
        if (p.Y <= indRect.Top) return Maximum;
        // This is the distance up from the bottom edge as a fraction of the height. Example: Y=10,
        // Height=180 and p.Y=145 give 45/180=0.25.
        percent = (double)(indRect.Y + indRect.Height - p.Y) / indRect.Height;
      } else {
        if (p.X <= indRect.Left) return Minimum;
        if (p.X >= indRect.Right) return Maximum;
        percent = (float)(p.X - indRect.X) / indRect.Width;
      }
      // Example: percent 0.25 with Minimum 0 and Maximum 100 gives 25.
      return (int)(percent * (Maximum - Minimum)) + Minimum;
    }
  
    /// <summary>
    /// Convert value to point to draw indicator
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected virtual Point ValueToPoint(int value) {
      // This is the inverse of PointToValue. It returns a point on the centre line of the
      // rectangle's thickness. Example: vertical, Y=10, Height=180, range 0..100 and value 25 give
      // heightV 45 and y=145.
      Rectangle indRect = IndicatorRectangle;

      int heightV;
      if (Orientation == Orientation.Vertical) {
        heightV = (int)(GetPercent(value) * indRect.Height);
        return new Point(indRect.X + indRect.Width / 2, indRect.Y + indRect.Height - heightV);
      } else {
        int widthV = (int)(GetPercent(value) * indRect.Width);
        return new Point(indRect.X + widthV, indRect.Y + indRect.Height / 2);
      }
    }
    /// <summary>
    /// Gain and return color for the sepecified value.
    /// Using scale colors config
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    protected Color GetValueColor(int v) {
      // Danger is checked before warning, so danger wins when the thresholds overlap. Example:
      // warning 50 and danger 80 map 85 to danger, 60 to warning and 10 to the scale colour.
      switch (scaleColorMode) {
        case ScaleColorMode.SingleColor:
          return scaleColor;
        case ScaleColorMode.Sections:
          if (v >= dangerValue) return dangerColor;
          if (v >= warningValue) return warningColor;
          return scaleColor;
      }
      // Reached only for enum values outside the two named modes.
      return scaleColor;
    }
    /// <summary>
    /// Draw the control scale ticks and values.
    /// Using options
    /// </summary>
    /// <param name="g"></param>
    protected virtual void DrawScale(Graphics g) {
      // Each branch draws ticksCount+1 major ticks, including both ends, then minor ticks between
      // them, then the labels. Each mark gets its own pen or brush, coloured by the value at its
      // position and disposed right after use.
      Rectangle indRect = IndicatorRectangle;
      if (Orientation == Orientation.Horizontal) {
        for (int i = 0; i <= ticksCount; i++) {
          // Example: range 0..100 and ticksCount 10 put tick i=3 at value 30 and at 30 percent of
          // the rectangle's width.
          double d = Minimum + (Maximum - Minimum) * ((double)i / ticksCount);
          int x = indRect.X + (int)((i / (double)ticksCount) * indRect.Width);

          Color c = GetValueColor((int)d);
          Pen pen = new Pen(c);
          // Outside ticks start at the rectangle edge and point away from it. Internal ticks cross
          // the full thickness.
          if (ticksPosition == SliderElementsPosition.TopLeft || ticksPosition == SliderElementsPosition.Both)
            g.DrawLine(pen, x, indRect.Y, x, indRect.Y - TicksLength);
          if (ticksPosition == SliderElementsPosition.BottomRight || ticksPosition == SliderElementsPosition.Both)
            g.DrawLine(pen, x, indRect.Y + indRect.Height, x, indRect.Y + indRect.Height + TicksLength);
          if (ticksPosition == SliderElementsPosition.Internal)
            g.DrawLine(pen, x, indRect.Y + indRect.Height, x, indRect.Y);
          pen.Dispose();

          // No minor ticks follow the last major tick, so nothing is drawn past the end of the
          // scale.
          if (i != ticksCount)
            for (int j = 1; j < ticksSubDivisionsCount; j++) {
              // This draws ticksSubDivisionsCount-1 minor ticks per division. Example: width 200,
              // ticksCount 10 and 5 subdivisions put major ticks every 20 px and minor ticks 4, 8,
              // 12 and 16 px after each.
              double dd = d + (Maximum - Minimum) * ((double)j / ticksCount / ticksSubDivisionsCount);
              int xx = x + (int)(j * (double)indRect.Width / ticksCount / ticksSubDivisionsCount);

              c = GetValueColor((int)dd);
              pen = new Pen(c);
              if (ticksPosition == SliderElementsPosition.TopLeft || ticksPosition == SliderElementsPosition.Both)
                g.DrawLine(pen, xx, indRect.Y, xx, indRect.Y - TicksLength / 2);
              if (ticksPosition == SliderElementsPosition.BottomRight || ticksPosition == SliderElementsPosition.Both)
                g.DrawLine(pen, xx, indRect.Y + indRect.Height, xx, indRect.Y + indRect.Height + TicksLength / 2);
              if (ticksPosition == SliderElementsPosition.Internal)
                g.DrawLine(pen, xx, indRect.Y + indRect.Height / 4, xx, indRect.Y + indRect.Height - indRect.Height / 4);
              pen.Dispose();
            }
        }
        if (labelsPosition != SliderElementsPosition.None) {
          bool customVal = labels != null && labels.Length > 0;
          // Custom labels are spread over Length-1 intervals, so the first lands at Minimum and
          // the last at Maximum. Example: three labels sit at 0, 0.5 and 1. Generated labels use
          // labelsCount intervals, which gives labelsCount+1 numbers.
          int count = customVal ? labels.Length - 1 : labelsCount;

          // Labels above end at the tips of the top ticks, or 2 px above the rectangle when there
          // are none. Labels below start past the bottom ticks on the same rule.
          int yTT = indRect.Y - (ticksPosition == SliderElementsPosition.TopLeft || ticksPosition == SliderElementsPosition.Both ? TicksLength : 2);
          int yB = indRect.Y + indRect.Height + (ticksPosition == SliderElementsPosition.BottomRight || ticksPosition == SliderElementsPosition.Both ? TicksLength : 2);

          for (int i = 0; i <= count; i++) {
            // The value is still computed for custom labels, so their colour follows the warning
            // and danger sections even though their text replaces FormatValue's.
            int v = (int)(Minimum + (Maximum - Minimum) * ((double)i / count));
            int x = indRect.X + (int)(i / (double)count * indRect.Width);

            Color c = GetValueColor(v);
            Brush brush = new SolidBrush(c);

            string s = FormatValue(v);
            if (customVal) s = labels[i];
            // The measured size centres each label on its tick position.
            Size l = g.MeasureString(s, Font).ToSize();

            if (labelsPosition == SliderElementsPosition.TopLeft || labelsPosition == SliderElementsPosition.Both)
              g.DrawString(s, Font, brush, x - l.Width / 2, yTT - l.Height);
            if (labelsPosition == SliderElementsPosition.BottomRight || labelsPosition == SliderElementsPosition.Both)
              g.DrawString(s, Font, brush, x - l.Width / 2, yB);
            if (labelsPosition == SliderElementsPosition.Internal)
              g.DrawString(s, Font, brush, x - l.Width / 2, CenterLine - l.Height / 2);
            brush.Dispose();
          }
        }

      } else {
        for (int i = 0; i <= ticksCount; i++) {
          double d = Minimum + (Maximum - Minimum) * ((double)i / ticksCount);
          // The y position is measured up from the bottom edge, so tick 0 at Minimum sits at the
          // bottom.
          int y = indRect.Height + indRect.Y - (int)((i / (double)ticksCount) * indRect.Height);

          Color c = GetValueColor((int)d);
          Pen pen = new Pen(c);
          if (ticksPosition == SliderElementsPosition.TopLeft || ticksPosition == SliderElementsPosition.Both)
            g.DrawLine(pen, indRect.X, y, indRect.X - TicksLength, y);
          if (ticksPosition == SliderElementsPosition.BottomRight || ticksPosition == SliderElementsPosition.Both)
            g.DrawLine(pen, indRect.X + indRect.Width, y, indRect.X + indRect.Width + TicksLength, y);
          if (ticksPosition == SliderElementsPosition.Internal)
            g.DrawLine(pen, indRect.X + indRect.Width, y, indRect.X, y);
          pen.Dispose();

          if (i != ticksCount)
            for (int j = 1; j < ticksSubDivisionsCount; j++) {
              double dd = d + (Maximum - Minimum) * ((double)j / ticksCount / ticksSubDivisionsCount);
              // Minor ticks step upward from their major tick, toward larger values.
              int yy = y - (int)(j * (double)indRect.Height / ticksCount / ticksSubDivisionsCount);

              c = GetValueColor((int)dd);
              pen = new Pen(c);
              if (ticksPosition == SliderElementsPosition.TopLeft || ticksPosition == SliderElementsPosition.Both)
                g.DrawLine(pen, indRect.X, yy, indRect.X - TicksLength / 2, yy);
              if (ticksPosition == SliderElementsPosition.BottomRight || ticksPosition == SliderElementsPosition.Both)
                g.DrawLine(pen, indRect.X + indRect.Width, yy, indRect.X + indRect.Width + TicksLength / 2, yy);
              if (ticksPosition == SliderElementsPosition.Internal)
                g.DrawLine(pen, indRect.X + indRect.Width / 4, yy, indRect.X + indRect.Width - indRect.Width / 4, yy);
              pen.Dispose();
            }
        }
        if (labelsPosition != SliderElementsPosition.None) {
          bool customVal = labels != null && labels.Length > 0;
          int count = customVal ? labels.Length - 1 : labelsCount;

          // Left labels are right-aligned to xTT by subtracting their width, and right labels
          // start at xB; both are centred vertically on their position.
          int xTT = indRect.X - (ticksPosition == SliderElementsPosition.TopLeft || ticksPosition == SliderElementsPosition.Both ? TicksLength : 2);
          int xB = indRect.X + indRect.Width + (ticksPosition == SliderElementsPosition.BottomRight || ticksPosition == SliderElementsPosition.Both ? TicksLength : 2);

          for (int i = 0; i <= count; i++) {
            int v = (int)(Minimum + (Maximum - Minimum) * ((double)i / count));
            int y = indRect.Y + indRect.Height - (int)(i / (double)count * indRect.Height);

            Color c = GetValueColor(v);
            Brush brush = new SolidBrush(c);

            string s = FormatValue(v);
            if (customVal) s = labels[i];
            Size l = g.MeasureString(s, Font).ToSize();

            if (labelsPosition == SliderElementsPosition.TopLeft || labelsPosition == SliderElementsPosition.Both)
              g.DrawString(s, Font, brush, xTT - l.Width, y - l.Height / 2);
            if (labelsPosition == SliderElementsPosition.BottomRight || labelsPosition == SliderElementsPosition.Both)
              g.DrawString(s, Font, brush, xB, y - l.Height / 2);
            if (labelsPosition == SliderElementsPosition.Internal)
              g.DrawString(s, Font, brush, indRect.X + indRect.Width / 2 - l.Width / 2, y - l.Height / 2);
            brush.Dispose();
          }
        }
      }
    }
    /// <summary>
    /// Should draw bar
    /// </summary>
    /// <param name="g"></param>
    protected virtual void DrawBar(Graphics g) {
    }
    /// <summary>
    /// Should draw slider
    /// </summary>
    /// <param name="g"></param>
    protected virtual void DrawSlider(Graphics g) {
    }
    /// <summary>
    /// Control draw part.
    /// Draw base part, bar, scale, slider
    /// </summary>
    /// <param name="g"></param>
    /// <param name="r"></param>
    protected override void Draw(Graphics g, Rectangle r) {
      // Later calls paint over earlier ones, so the scale overlays the bar and the slider overlays
      // the scale.
      base.Draw(g, r);
      DrawBar(g);
      DrawScale(g);
      DrawSlider(g);
    }

    /// <summary>
    /// Central line of the control.
    /// The scale bar is detetmined using this point
    /// </summary>
    protected abstract int CenterLine { get; }

    /// <summary>
    /// Rectangle the indicator estimates in
    /// </summary>
    protected abstract Rectangle IndicatorRectangle { get; }
    /// <summary>
    /// Indicator only mode
    /// </summary>
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Control should act only as indicator")]
    public bool IndicatorOnly {
      get { return indicatorOnly; }
      // This toggles only selectability and does not repaint, because nothing in this class's
      // drawing depends on the flag.
      set {
        if (indicatorOnly != value) {
          indicatorOnly = value;
          if (value)
            this.SetStyle(ControlStyles.Selectable, false);
          else
            this.SetStyle(ControlStyles.Selectable, true);
        }
      }
    }
    /// <summary>
    /// Orientation of the control: Horizontal or Vertical
    /// </summary>
    [Category("Appearance"), Description("Control orientation"),
    DefaultValue(Orientation.Horizontal)]
    public virtual Orientation Orientation {
      // Virtual so subclasses can react to orientation changes. Every layout calculation here
      // branches on it.
      get { return orientation; }
      set {
        if (orientation != value) {
          orientation = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Position of the ticks on the scale
    /// </summary>
    [Category("Appearance"), Description("Position of the ticks on the scale"),
    DefaultValue(SliderElementsPosition.Both)]
    public SliderElementsPosition TicksPosition {
      get { return ticksPosition; }
      set {
        if (ticksPosition != value) {
          ticksPosition = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Number of divisions of the scale
    /// </summary>
    [Category("Appearance"), Description("Number of divisions on the scale"),
    DefaultValue(10)]
    public int TicksCount {
      get { return ticksCount; }
      set {
        if (value != ticksCount) {
          ticksCount = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Number of subdivisions of each of the scale division
    /// </summary>
    [Category("Appearance"), Description("Number of subdivisions in each division on the scale"),
    DefaultValue(5)]
    public int TicksSubDivisionsCount {
      get { return ticksSubDivisionsCount; }
      set {
        if (value != ticksSubDivisionsCount) {
          ticksSubDivisionsCount = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Length of the main ticks of the scale in pixels
    /// </summary>
    [Category("Appearance"), Description("Length of the scale ticks"),
     DefaultValue(8)]
    public int TicksLength {
      get { return ticksLength; }
      set {
        if (value != ticksLength) {
          ticksLength = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// List of labels for auto lables positions.
    /// If o lables - generate numbers for labels
    /// </summary>
    [Category("Appearance"), Description("Labels text")]
    public string[] Labels {
      // There is no equality check, so assigning the same array again still repaints.
      get { return labels; }
      set {
        labels = value;
        Invalidate();
      }
    }
    /// <summary>
    /// Position of the labels on the scale
    /// </summary>
    [Category("Appearance"), Description("Position of the text  labels on the scale"),
     DefaultValue(SliderElementsPosition.Both)]
    public SliderElementsPosition LabelsPosition {
      get { return labelsPosition; }
      set {
        if (labelsPosition != value) {
          labelsPosition = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Number of the text labels on the scale
    /// </summary>
    [Category("Appearance"), Description("Number of the text  labels on the scale"),
    DefaultValue(5)]
    public int LabelsCount {
      get { return labelsCount; }
      set {
        if (value != labelsCount) {
          labelsCount = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Single color of the scale
    /// </summary>
    [Category("Appearance"), Description("Color of the scale ticks and numbers"),
    DefaultValue(typeof(Color), "Black")]
    public Color ScaleColor {
      get { return scaleColor; }
      set {
        if (value != scaleColor) { 
          scaleColor = value; 
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Color of the warning section in the scale
    /// </summary>
    [Category("Appearance"), Description("Color of the scale ticks and numbers in the warning section"),
    DefaultValue(typeof(Color), "SaddleBrown")]
    public Color WarningColor {
      get { return warningColor; }
      set {
        if (value != warningColor) {
          warningColor = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Color of the danger section of the scale
    /// </summary>
    [Category("Appearance"), Description("Color of the scale ticks and numbers in the danger section"),
    DefaultValue(typeof(Color), "Red")]
    public Color DangerColor {
      get { return dangerColor; }
      set {
        if (value != dangerColor) {
          dangerColor = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// First value of the warning section in the scale
    /// </summary>
    [Category("Appearance"), Description("Start value of the warning section"),
     DefaultValue(50), Editor(typeof(ValueEditor), typeof(UITypeEditor))]
    public int WarningValue {
      // The value is in scale units. Values at or above it, but below DangerValue, are drawn in
      // WarningColor in Sections mode.
      get { return warningValue; }
      set {
        if (value != warningValue) {
          warningValue = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// First value of the danger section in the scale
    /// </summary>
    [Category("Appearance"), Description("Start value of the danger section"),
    DefaultValue(80), Editor(typeof(ValueEditor), typeof(UITypeEditor))]
    public int DangerValue {
      // Values at or above this threshold are drawn in DangerColor in Sections mode, even if they
      // are also above WarningValue.
      get { return dangerValue; }
      set {
        if (value != dangerValue) {
          dangerValue = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Scale color mode.
    /// Single, three-section scale
    /// </summary>
    [Category("Appearance"), Description("Scale appearance mode"),
    DefaultValue(ScaleColorMode.Sections)]
    public ScaleColorMode ScaleColorMode {
      // In SingleColor mode, WarningValue, DangerValue and their colours are ignored.
      get { return scaleColorMode; }
      set {
        if (value != scaleColorMode) {
          scaleColorMode = value;
          Invalidate();
        }
      }
    }

  }
}
