/*
 * Works out where a slider sits across its work rectangle and builds the indicator and bar
 * rectangles from that position. CenterLine gives the cross-axis centre. IndicatorRectangle and
 * BarRectangle are centred on it and span the length of the work rectangle less BarIndent at each
 * end. When labels sit on one side only, the centre shifts toward the other edge so labels have
 * room there. Changing any of the three sizes repaints the control.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace JalveVex.Win.Widgets {
  /// <summary>
  /// Base class for advanced sliders.
  /// </summary>
  public abstract class AdvancedSliderBase : LinearControlBase {
    /// <summary>
    /// Defaults match the DefaultValue attributes on BarIndent, BarWidth and IndicatorWidth, so the
    /// designer treats them as unchanged.
    /// </summary>
    private int barIndent = 10;
    private int barWidth = 10;
    private int indicatorWidth = 20;
    /// <summary>
    /// The slider line
    /// </summary>
    protected override int CenterLine {
      get {
        Rectangle r = WorkRectangle;
        int width, start;
        // Vertical sliders place their bar across the X axis, so the X extent is used; horizontal
        // sliders use the Y extent.
        if (Orientation == Orientation.Vertical) {
          start = r.X;
          width = r.Width;
        } else {
          start = r.Y;
          width = r.Height;
        }
        int center = start + width / 2;
        switch(LabelsPosition) {
          case SliderElementsPosition.BottomRight:
            // Labels below or right push the indicator to the top or left edge. Example: Y=0,
            // Height=60, indicator 20, ticks Both with length 8 gives 0+10+8+2=20, which leaves
            // room for the ticks above.
            center = start + indicatorWidth / 2 + ((TicksPosition == SliderElementsPosition.TopLeft || TicksPosition == SliderElementsPosition.Both) ? TicksLength + 2 : 0);
            break;
          case SliderElementsPosition.TopLeft:
            // This is the mirror case. With the same numbers, 0+60-10-10 gives 40, so the
            // indicator and lower ticks sit at the bottom and the labels go above.
            center = start + width - indicatorWidth /2 - ((TicksPosition == SliderElementsPosition.BottomRight || TicksPosition == SliderElementsPosition.Both) ? TicksLength + 2 : 0);
            break;
        }
        return center;
      }
    }
    /// <summary>
    /// Slider lineation rectengle
    /// </summary>
    protected override Rectangle IndicatorRectangle {
      get {
        Rectangle r = WorkRectangle;

        if (this.Orientation == Orientation.Horizontal) {
          // Example: X=0, Width=200 and BarIndent 10 give a rectangle from 10 that is 180 long and
          // indicatorWidth thick, centred on CenterLine.
          return new Rectangle(r.X + BarIndent, CenterLine - indicatorWidth / 2, r.Width - BarIndent * 2, indicatorWidth);
        } else {
          return new Rectangle(CenterLine - indicatorWidth / 2, r.Y + BarIndent, indicatorWidth, r.Height - BarIndent * 2);
        }
      }
    }
    /// <summary>
    /// Slider bar rectengle
    /// </summary>
    protected Rectangle BarRectangle {
      get {
        Rectangle r = WorkRectangle;

        if (this.Orientation == Orientation.Horizontal) {
          // This has the same span as IndicatorRectangle but is barWidth thick. With the defaults
          // of 10 and 20, the bar is half the indicator's thickness and shares its centre.
          return new Rectangle(r.X + BarIndent, CenterLine - barWidth / 2, r.Width - BarIndent * 2, barWidth);
        } else {
          return new Rectangle(CenterLine - barWidth / 2, r.Y + BarIndent, barWidth, r.Height - BarIndent * 2);
        }
      }
    }
    /// <summary>
    /// Number of pixels between bar end and control edge
    /// </summary>
    [DefaultValue(10), Category("Appearance"), Description("Left and right indents")]
    public int BarIndent {
      get { return barIndent; }
      set {
        // Repaints only on a real change; the other size setters follow the same rule.
        if (barIndent != value) {
          barIndent = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Width of the bar
    /// </summary>
    [Category("Appearance"), DefaultValue(10), Description("Bar Width")]
    public int BarWidth {
      get { return barWidth; }
      set {
        if (barWidth != value) {
          barWidth = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Slider width
    /// </summary>
    [Category("Appearance"), DefaultValue(20), Description("Bar Width")]
    public int IndicatorWidth {
      get { return indicatorWidth; }
      set {
        if (indicatorWidth != value) {
          indicatorWidth = value;
          Invalidate();
        }
      }
    }
  }
}
