/*
 * Tests MyKnob through Knob, a subclass that calls the protected mouse and key handlers directly,
 * without a window or real input. They read the pixels Pixels.Render produces, and they check
 * turning by drag, stepping by key, the limits and the change events.
 */
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Win.Widgets;
using Xunit;

public class KnobTests {
    class Knob : MyKnob {
        /// <summary>
        /// Only a derived class can reach the protected handlers.
        /// </summary>
        public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        public void Drag(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
        public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
    }

    // A 128x128 knob has its centre at (64, 64) and a dial of radius 30.

    [Fact]
    public void DrawsDialTicksNumbersCaptionAndLed() {
        Knob knob = new Knob();
        knob.Text = "Gain";
        using (Bitmap bmp = Pixels.Render(knob)) {
            // The dial is lit at the upper left and shaded toward the lower right.
            Assert.InRange(bmp.GetPixel(52, 52).R - bmp.GetPixel(82, 82).R, 60, 255);
            // A pixel straight above the centre and outside the dial's radius of 30 must be in
            // ForeColor.
            Assert.Equal(knob.ForeColor.ToArgb(), bmp.GetPixel(64, 28).ToArgb());
            foreach (string s in new[] { "Gain", "0", "50", "70", "100" })
                Assert.NotNull(Pixels.Find(bmp, knob, s));
            Assert.Null(Pixels.Find(bmp, knob, "0.5"));
            // The led stands at the minimum end, lower left.
            Assert.True(Pixels.Near(bmp, 47, 80, knob.InactiveLedColor));
        }
        // At Maximum the led moves to the lower right, roughly mirroring (47, 80) about the centre
        // X of 64.
        knob.Value = 100;
        using (Bitmap bmp = Pixels.Render(knob))
            Assert.True(Pixels.Near(bmp, 80, 80, knob.InactiveLedColor));
    }

    [Fact]
    public void ShowValuePrintsTheValueInTheCentre() {
        // A black dial is plain, so the value stands on it as on the background.
        Knob knob = new Knob();
        knob.BackColor = Color.Black;
        knob.ForeColor = Color.White;
        knob.DialColor = Color.Black;
        knob.ShowNumbers = false;
        knob.ShowValue = true;
        knob.Minimum = 10;
        knob.Maximum = 110;
        knob.Value = 60;
        using (Bitmap bmp = Pixels.Render(knob)) {
            Point? p = Pixels.Find(bmp, knob, "60");
            // Find returns the centre of the ink, which must lie within 4 pixels of the knob's
            // centre (64, 64).
            Assert.InRange(p.Value.X, 60, 68);
            Assert.InRange(p.Value.Y, 60, 68);
        }
    }

    [Fact]
    public void DragOnTheDialTurnsTheValueAndAPressOutsideDoesNothing() {
        Knob knob = new Knob();
        knob.Value = 50;
        // The press lands 20 above the centre, inside the dial. Dragging to 20 right of the centre
        // is a quarter turn clockwise and adds 33 (50 to 83). Dragging back returns to 50, so
        // turning is measured from the press.
        knob.Press(64, 44);
        knob.Drag(84, 64);
        Assert.Equal(83, knob.Value);
        knob.Drag(64, 44);
        Assert.Equal(50, knob.Value);
        knob.Release(64, 44);

        // A press 59 above the centre falls outside the dial, so the drag after it changes
        // nothing.
        knob.Press(64, 5);
        knob.Drag(123, 64);
        Assert.Equal(50, knob.Value);
    }

    [Fact]
    public void ArrowKeysStepByIncrementWithinTheLimits() {
        Knob knob = new Knob();
        knob.Value = 50;
        // Up and Right add the step of 10, Down and Left subtract it. Later, 95 + 10 is clamped to
        // 100.
        knob.Key(Keys.Up);
        Assert.Equal(60, knob.Value);
        knob.Key(Keys.Right);
        Assert.Equal(70, knob.Value);
        knob.Key(Keys.Down);
        knob.Key(Keys.Left);
        Assert.Equal(50, knob.Value);
        knob.Value = 95;
        knob.Key(Keys.Up);
        Assert.Equal(100, knob.Value);
    }

    [Fact]
    public void TurningBackFromALimitLeavesItAtOnce() {
        Knob knob = new Knob();
        knob.Value = 90;
        knob.Press(64, 44);
        knob.Drag(84, 64);
        knob.Drag(64, 84);
        Assert.Equal(100, knob.Value);
        knob.Drag(84, 64);
        // From 90 the first quarter turn would reach 123 and the second 156, but both stop at 100.
        // Turning back one quarter gives 100 - 33 = 67, so the overshoot is not kept.
        Assert.Equal(67, knob.Value);
        knob.Release(84, 64);

        knob.Value = 10;
        knob.Press(64, 44);
        knob.Drag(44, 64);
        knob.Drag(64, 84);
        Assert.Equal(0, knob.Value);
        knob.Drag(44, 64);
        // The lower limit works the same way: 10 - 33 stops at 0, and turning back gives 33.
        Assert.Equal(33, knob.Value);
    }

    [Fact]
    public void ValueIsClampedAndEventsFireOnAChangeOnly() {
        Knob knob = new Knob();
        int changed = 0, scaled = 0;
        knob.ValueChanged += delegate { changed++; };
        knob.ScaledValueChanged += delegate { scaled++; };
        // 150 is clamped to 100, one change from the start. Setting 100 again fires nothing, so
        // each event counts 1.
        knob.Value = 150;
        knob.Value = 100;
        Assert.Equal(100, knob.Value);
        Assert.Equal(1, changed);
        Assert.Equal(1, scaled);
        knob.Value = -5;
        Assert.Equal(0, knob.Value);

        // With Minimum above Maximum the value ends at Minimum.
        knob.Minimum = 60;
        knob.Maximum = 40;
        knob.Value = 50;
        Assert.Equal(60, knob.Value);

        // ScaledValue truncates toward zero.
        knob.Minimum = 0;
        knob.Maximum = 100;
        knob.NumberScale = 10;
        // With NumberScale 10, 2.57 becomes 25.7 and is cut to 25. Read back, that is 25 / 10 =
        // 2.5.
        knob.ScaledValue = 2.57;
        Assert.Equal(25, knob.Value);
        Assert.Equal(2.5, knob.ScaledValue);
    }
}
