/*
 * Pixel tests for the meter, the sliding gauge and a bare AdvancedSliderBase. OnArc turns a
 * fraction of the meter's sweep and a radius into a pixel, and the meter tests check needle and
 * tick colours there. The Slider subclass calls the protected mouse and key handlers directly.
 * Other tests check press, drag and key mapping, tick and label placement, and the warning and
 * danger colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using JalveVex.Win.Widgets;
using Xunit;

public class ScaleTests {
    // A 168x96 meter turns about (84, 96) through 130 degrees: the needle is 53 long, the ticks
    // run from radius 46 to 49 (small) or 55 (large).
    static Point OnArc(float position, int radius) {
        // Position 0 is 65 degrees left of straight up and 1 is 65 degrees right. At position 0
        // and radius 40: x = 84 - sin 65° × 40 ≈ 48 and y = 96 - cos 65° × 40 ≈ 79. At 0.5 the
        // point is (84, 56).
        double a = (65 - position * 130) / 180 * Math.PI;
        return new Point((int)Math.Round(84 - Math.Sin(a) * radius), (int)Math.Round(96 - Math.Cos(a) * radius));
    }

    [Fact]
    public void MeterNeedlePointsAtValue() {
        MyMeter meter = new MyMeter();
        meter.ShowTicks = false;
        meter.ShowNumbers = false;
        foreach (int value in new[] { 0, 50, 100 }) {
            meter.Value = value;
            using (Bitmap bmp = Pixels.Render(meter)) {
                Point p = OnArc(value / 100f, 40);
                Assert.True(Pixels.Near(bmp, p.X, p.Y, Color.Red), "needle at " + value);
                p = OnArc(1 - value / 100f, 40);
                // The mirrored point is red only at 50, where it is the needle's own point.
                Assert.Equal(value == 50, Pixels.Near(bmp, p.X, p.Y, Color.Red));
            }
        }
    }

    [Fact]
    public void MeterTicksTakeWarningAndDangerColours() {
        MyMeter meter = new MyMeter();
        meter.ShowNumbers = false;
        meter.PointerColor = Color.Blue;
        meter.Value = 50;
        meter.HighWarningValue = 60;
        meter.HighDangerValue = 80;
        using (Bitmap bmp = Pixels.Render(meter)) {
            // Radius 48 lies within both small and large ticks. At 0.3 (value 30) the tick is
            // below the warning of 60 and takes ForeColor. At 0.6 it takes WarningColor, and at
            // 0.8 DangerColor.
            Point p = OnArc(0.3f, 48);
            Assert.True(Pixels.Near(bmp, p.X, p.Y, meter.ForeColor));
            p = OnArc(0.6f, 48);
            Assert.True(Pixels.Near(bmp, p.X, p.Y, meter.WarningColor));
            p = OnArc(0.8f, 48);
            Assert.True(Pixels.Near(bmp, p.X, p.Y, meter.DangerColor));
        }
    }

    [Fact]
    public void MeterLabelsTheValuesOfItsLargeTicks() {
        MyMeter meter = new MyMeter();
        // Setting Maximum first keeps Minimum at or below Maximum at every step. Large ticks every
        // 40 over 100 to 300 give labels 100, 140 and so on up to 300.
        meter.Maximum = 300;
        meter.Minimum = 100;
        using (Bitmap bmp = Pixels.Render(meter))
            foreach (string s in new[] { "100", "140", "260", "300" })
                Assert.NotNull(Pixels.Find(bmp, meter, s));
        meter.NumberScale = 10;
        using (Bitmap bmp = Pixels.Render(meter)) {
            // NumberScale 10 divides the labels, so 140 is shown as 14.
            Assert.NotNull(Pixels.Find(bmp, meter, "14"));
            Assert.NotNull(Pixels.Find(bmp, meter, "30"));
            Assert.Null(Pixels.Find(bmp, meter, "140"));
        }
    }

    [Fact]
    public void GaugeScaleMovesSoThatValueStandsAtTheMiddle() {
        // 64x96: the pointer line is row 48, and a step of 10 is 20 rows.
        MySlidingGauge gauge = new MySlidingGauge();
        // Value 45 sits at row 48 and 2 rows stand for each unit. The large ticks 60, 50, 40 and
        // 30 therefore fall on rows 18, 38, 58 and 78.
        gauge.Value = 45;
        using (Bitmap bmp = Pixels.Render(gauge)) {
            List<int> rows = new List<int>();
            for (int y = 0; y < bmp.Height; y++)
                if (bmp.GetPixel(7, y).ToArgb() == gauge.ForeColor.ToArgb()) rows.Add(y);
            Assert.Equal(new[] { 18, 38, 58, 78 }, rows);
            Assert.Equal(gauge.PointerColor.ToArgb(), bmp.GetPixel(7, 48).ToArgb());
            // Each large tick is labelled with its own value.
            Assert.InRange(Pixels.Find(bmp, gauge, "40").Value.Y, 56, 60);
            Assert.InRange(Pixels.Find(bmp, gauge, "50").Value.Y, 36, 40);
        }
        // A range smaller than LargeTicks - 1 steps by 1: the 3 stands 40 rows above the 2.
        gauge.Maximum = 5;
        gauge.Value = 2;
        Bitmap small = null;
        // Painting runs on a background thread with a 10 second join, so a paint that does not end
        // fails the test instead of hanging it.
        Thread paint = new Thread(delegate() { small = Pixels.Render(gauge); });
        paint.IsBackground = true;
        paint.Start();
        Assert.True(paint.Join(10000), "painting did not end");
        // The 3 is 1 unit above the 2 at row 48, so it stands at row 8.
        Assert.InRange(Pixels.Find(small, gauge, "3").Value.Y, 6, 10);
    }

    internal class Slider : AdvancedSliderBase {
        public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        public void Drag(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
        public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
    }

    // A 220x60 slider maps X 10 to 210 onto the range; a 60x220 one maps Y 210 up to 10.

    [Fact]
    public void SliderMapsPressAndDragAlongTheIndicator() {
        Slider slider = new Slider();
        slider.Size = new Size(220, 60);
        // X 60 maps to (60 - 10) / 200 × 100 = 25. Drags past either end clamp to 100 or 0.
        slider.Press(60, 30);
        Assert.Equal(25, slider.Value);
        slider.Drag(300, 30);
        Assert.Equal(100, slider.Value);
        slider.Drag(-5, 30);
        Assert.Equal(0, slider.Value);
        slider.Release(-5, 30);

        slider.Orientation = Orientation.Vertical;
        slider.Size = new Size(60, 220);
        // Vertically Y 160 maps to (210 - 160) / 200 × 100 = 25, and Y 0 is past the top, so it
        // gives 100.
        slider.Press(30, 160);
        Assert.Equal(25, slider.Value);
        slider.Drag(30, 0);
        Assert.Equal(100, slider.Value);
        slider.Drag(30, 300);
        Assert.Equal(0, slider.Value);
    }

    [Fact]
    public void SliderStepsByIncrementUnlessIndicatorOnly() {
        Slider slider = new Slider();
        slider.Size = new Size(220, 60);
        slider.Increment = 5;
        slider.Value = 50;
        slider.Key(Keys.Right);
        // With Increment 5, Right and Up each add 5: 50 to 60.
        slider.Key(Keys.Up);
        Assert.Equal(60, slider.Value);
        slider.Key(Keys.Left);
        slider.Key(Keys.Down);
        Assert.Equal(50, slider.Value);

        slider.IndicatorOnly = true;
        // With IndicatorOnly set, the value stays 50 through both the press at X 200 and the key.
        slider.Press(200, 30);
        slider.Key(Keys.Up);
        Assert.Equal(50, slider.Value);
    }

    [Fact]
    public void SliderScaleDrawsTicksAndLabelsOnTheChosenSides() {
        // Ticks above and labels below put the indicator at Y 10 to 30.
        Slider slider = new Slider();
        slider.Size = new Size(220, 60);
        slider.TicksPosition = SliderElementsPosition.TopLeft;
        slider.LabelsPosition = SliderElementsPosition.BottomRight;
        using (Bitmap bmp = Pixels.Render(slider)) {
            // X 30 is value 10, X 110 is 50 and X 210 is 100. Their ticks above the indicator, at
            // Y 5, take ScaleColor, WarningColor and DangerColor. Y 34, just below the indicator,
            // is background.
            Assert.Equal(slider.ScaleColor.ToArgb(), bmp.GetPixel(30, 5).ToArgb());
            Assert.Equal(slider.BackColor.ToArgb(), bmp.GetPixel(30, 34).ToArgb());
            Assert.Equal(slider.WarningColor.ToArgb(), bmp.GetPixel(110, 5).ToArgb());
            Assert.Equal(slider.DangerColor.ToArgb(), bmp.GetPixel(210, 5).ToArgb());
            Assert.True(Pixels.Find(bmp, slider, "0").Value.Y > 30);
            Assert.Null(Pixels.Find(bmp, slider, "100"));
        }
        slider.ScaleColorMode = ScaleColorMode.SingleColor;
        // SingleColor keeps the end tick in ScaleColor. The text labels replace the numbers, with
        // "lo" near the minimum end at X 10.
        slider.Labels = new[] { "lo", "hi" };
        using (Bitmap bmp = Pixels.Render(slider)) {
            Assert.Equal(slider.ScaleColor.ToArgb(), bmp.GetPixel(210, 5).ToArgb());
            Assert.InRange(Pixels.Find(bmp, slider, "lo").Value.X, 5, 15);
            Assert.NotNull(Pixels.Find(bmp, slider, "hi"));
            Assert.Null(Pixels.Find(bmp, slider, "20"));
        }
    }

    [Fact]
    public void DangerComesBeforeWarning() {
        Slider slider = new Slider();
        slider.Size = new Size(220, 60);
        slider.TicksPosition = SliderElementsPosition.TopLeft;
        slider.WarningValue = 90;
        slider.DangerValue = 50;
        using (Bitmap bmp = Pixels.Render(slider)) {
            // With the danger value at 50 and the warning value at 90, danger starts first. X 90
            // (value 40) keeps ScaleColor, and from X 110 (value 50) the ticks are DangerColor up
            // to the end, with no warning colour.
            Assert.Equal(slider.ScaleColor.ToArgb(), bmp.GetPixel(90, 15).ToArgb());
            Assert.Equal(slider.DangerColor.ToArgb(), bmp.GetPixel(110, 15).ToArgb());
            Assert.Equal(slider.DangerColor.ToArgb(), bmp.GetPixel(210, 15).ToArgb());
        }
    }
}
