/*
 * A demo WinForms program in which one value is shared by six views. The Slider class fills in
 * AdvancedSliderBase's two drawing hooks. MainForm sends the ValueChanged events of the knob and
 * of the slider to SetValue, which pushes the value into all four instruments, repaints the digits
 * panel and refreshes the property grid. A mouse press on any instrument puts it in the grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Win.Widgets;

namespace JalveVex.Win.Widgets.Example {
    /// <summary>
    /// A slider derived as a caller of the library would: a bar and a thumb over the base's scale.
    /// </summary>
    class Slider : AdvancedSliderBase {
        protected override void DrawBar(Graphics g) {
            g.FillRectangle(Brushes.Gray, BarRectangle);
        }

        protected override void DrawSlider(Graphics g) {
            Point p = ValueToPoint(Value);
            // The thumb is 10 pixels along the bar and IndicatorWidth across, centred on the point
            // for Value: for a horizontal slider with p = (60, 30) and IndicatorWidth 20 it covers
            // X 55 to 65 and Y 20 to 40.
            Rectangle thumb = (Orientation == Orientation.Horizontal)
                ? new Rectangle(p.X - 5, p.Y - IndicatorWidth / 2, 10, IndicatorWidth)
                : new Rectangle(p.X - IndicatorWidth / 2, p.Y - 5, IndicatorWidth, 10);
            g.FillRectangle(Brushes.SteelBlue, thumb);
            // The outline is drawn after the fill so it stays on top, and like any DrawRectangle
            // it reaches one pixel past the right and bottom edges.
            g.DrawRectangle(Pens.Black, thumb);
        }
    }

    /// <summary>
    /// One form: the knob and the slider set the value that the meter, the gauge and the digits
    /// show; a click on a control shows it in the property grid.
    /// </summary>
    class MainForm : Form {
        MyKnob knob = new MyKnob();
        MyMeter meter = new MyMeter();
        MySlidingGauge gauge = new MySlidingGauge();
        Slider slider = new Slider();
        Panel digits = new Panel();
        DigitsDisplay display = new DigitsDisplay();
        PropertyGrid grid = new PropertyGrid();

        public MainForm() {
            Text = "JalveVex.Win.Widgets example";
            ClientSize = new Size(760, 420);

            knob.SetBounds(10, 10, 160, 170);
            knob.Text = "Level";
            knob.Bevel = new Bevel(BevelStyle.DoubleRaised, false, false);
            meter.SetBounds(180, 10, 200, 120);
            meter.Bevel = new Bevel(BevelStyle.Lowered, false, false);
            gauge.SetBounds(390, 10, 64, 170);
            gauge.Bevel = new Bevel(BevelStyle.FrameLowered, false, false);
            // The chained assignment gives the meter and the gauge the same thresholds.
            meter.HighWarningValue = gauge.HighWarningValue = 70;
            meter.HighDangerValue = gauge.HighDangerValue = 90;
            slider.SetBounds(10, 190, 444, 60);
            slider.Bevel = new Bevel(BevelStyle.Raised, false, false);
            digits.SetBounds(180, 140, 200, 40);
            digits.BackColor = Color.Black;
            digits.Paint += delegate(object sender, PaintEventArgs e) {
                // The panel reads knob.Value when it paints, so SetValue must invalidate it.
                // PadLeft(3) keeps the digits right-aligned: 7 is drawn as "  7".
                display.PaintString(e.Graphics, new PointF(8, 6), knob.Value.ToString().PadLeft(3));
            };
            grid.SetBounds(464, 10, 286, 400);
            grid.SelectedObject = knob;

            knob.ValueChanged += delegate { SetValue(knob.Value); };
            slider.ValueChanged += delegate { SetValue(slider.Value); };
            foreach (Control c in new Control[] { knob, meter, gauge, slider }) {
                // Each handler captures its own copy, so a press selects the control that was
                // pressed.
                Control clicked = c;
                c.MouseDown += delegate { grid.SelectedObject = clicked; };
                Controls.Add(c);
            }
            Controls.Add(digits);
            Controls.Add(grid);
        }

        void SetValue(int value) {
            knob.Value = value;
            meter.Value = value;
            gauge.Value = value;
            slider.Value = value;
            digits.Invalidate();
            // Refresh makes the grid re-read the selected control's Value.
            grid.Refresh();
        }
    }

    static class Program {
        /// <summary>
        /// WinForms needs its UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.Run(new MainForm());
        }
    }
}
