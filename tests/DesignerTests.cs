/*
 * xUnit tests for the design-time side of the library: bevel drawing and margins, the Bevel and
 * DigitsDisplay converters, digit painting, and the Value and About editors. Host plays the
 * property grid's part. It is the context whose Instance is edited, and it is the provider that
 * serves itself as the editor service. It records the trackbar it is given and answers with
 * Chosen, and it clicks a dialog's accept button as soon as the dialog is shown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JalveVex.Win.Widgets;
using Xunit;

public class DesignerTests {
    /// <summary>
    /// What a property grid hands an editor: the edited control and the editor service.
    /// </summary>
    class Host : ITypeDescriptorContext, IWindowsFormsEditorService {
        public object Instance { get; set; }
        public int Chosen;
        public int[] TrackBar;
        public string DialogText = "";
        public DialogResult Result;

        /// <summary>
        /// Only the editor service is served; any other type gets null. This lets a test tell the
        /// editor's fallbacks apart.
        /// </summary>
        public object GetService(Type type) { return type == typeof(IWindowsFormsEditorService) ? this : null; }
        public void DropDownControl(Control control) {
            TrackBar t = (TrackBar)control;
            // Minimum, Maximum and Value are recorded before Chosen is set, so a test sees the
            // trackbar as the editor prepared it. The value set here is the one the editor reads
            // back.
            TrackBar = new[] { t.Minimum, t.Maximum, t.Value };
            t.Value = Chosen;
        }
        public void CloseDropDown() { }
        public DialogResult ShowDialog(Form dialog) {
            // Clicking the accept button from Shown closes the modal dialog without a user, so
            // ShowDialog returns.
            dialog.Shown += delegate { ((Button)dialog.AcceptButton).PerformClick(); };
            Result = dialog.ShowDialog();
            // The control texts are collected after the dialog closes, for the name and version
            // checks.
            foreach (Control c in dialog.Controls) DialogText += c.Text + "\n";
            return Result;
        }
        public IContainer Container { get { return null; } }
        public PropertyDescriptor PropertyDescriptor { get { return null; } }
        public void OnComponentChanged() { }
        public bool OnComponentChanging() { return true; }
    }

    [Fact]
    public void BevelIsDrawnAroundEveryControlAndShrinksTheWorkArea() {
        foreach (Control c in new Control[] { new MyKnob(), new MyMeter(), new MySlidingGauge() }) {
            ((JalveVex.Win.Forms.InstrumentationControl)c).Bevel = new Bevel(BevelStyle.Single, false, false);
            using (Bitmap bmp = Pixels.Render(c)) {
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(c.Width - 1, c.Height - 1).ToArgb());
            }
        }
        // A margin of 4 makes the indicator span X 14 to 206.
        ScaleTests.Slider slider = new ScaleTests.Slider();
        slider.Size = new Size(220, 60);
        slider.Bevel = new Bevel(BevelStyle.DoubleRaised, true, true);
        using (Bitmap bmp = Pixels.Render(slider)) {
            // Column 0 is the outer border and column 1 the raised bevel's light edge. Column 218,
            // one in from the last column 219, holds its dark edge.
            Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(0, 30).ToArgb());
            Assert.Equal(SystemColors.ControlLightLight.ToArgb(), bmp.GetPixel(1, 30).ToArgb());
            Assert.Equal(SystemColors.ControlDark.ToArgb(), bmp.GetPixel(218, 30).ToArgb());
        }
        // Without a bevel the ends would be X 10 and 210. With a margin of 4 on each side they
        // move to 14 and 206, which must map to exactly 100 and 0.
        slider.Press(206, 30);
        Assert.Equal(100, slider.Value);
        slider.Drag(14, 30);
        Assert.Equal(0, slider.Value);
    }

    [Fact]
    public void BevelMargins() {
        Assert.Equal(0, new Bevel(BevelStyle.None, false, false).GetMargin());
        Assert.Equal(1, new Bevel(BevelStyle.Raised, false, false).GetMargin());
        Assert.Equal(2, new Bevel(BevelStyle.FrameLowered, false, false).GetMargin());
        // With both borders on, a DoubleRaised bevel needs a margin of 4.
        Assert.Equal(4, new Bevel(BevelStyle.DoubleRaised, true, true).GetMargin());
    }

    [Fact]
    public void BevelConverterShowsAndBuildsBevels() {
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(Bevel));
        // The text is the style, then "+" and the name of each border that is on. Parsing that
        // text gives back a bevel with the same text.
        Assert.Equal("DoubleRaised+OutterBorder", converter.ConvertToString(new Bevel(BevelStyle.DoubleRaised, true, false)));
        // The grid expands a Bevel into three sub-properties.
        Assert.Equal(3, converter.GetProperties(new Bevel(BevelStyle.None, false, false)).Count);
        Bevel parsed = (Bevel)converter.ConvertFromString("Lowered+InnerBorder");
        Assert.Equal("Lowered+InnerBorder", converter.ConvertToString(parsed));

        Hashtable values = new Hashtable();
        values["Style"] = BevelStyle.Lowered;
        values["InnerBorder"] = true;
        Bevel b = (Bevel)converter.CreateInstance(values);
        Assert.Equal(BevelStyle.Lowered, b.Style);
        Assert.False(b.OutterBorder);
        Assert.True(b.InnerBorder);
        // An empty table falls back to style None with no borders.
        b = (Bevel)converter.CreateInstance(new Hashtable());
        Assert.Equal("None", converter.ConvertToString(b));
    }

    [Fact]
    public void DigitsDisplayPaintsSevenSegmentShapes() {
        DigitsDisplay digits = new DigitsDisplay();
        int on = digits.ActiveColor.ToArgb(), off = digits.InactiveColor.ToArgb();
        using (Bitmap bmp = new Bitmap(60, 30)) {
            using (Graphics g = Graphics.FromImage(bmp)) {
                g.Clear(Color.Black);
                digits.PaintString(g, new PointF(0, 0), "1-:. ");
            }
            // '1' at X 0, '-' at 15, ':' at 30, '.' at 35 and ' ' at 40.
            Assert.Equal(off, bmp.GetPixel(6, 1).ToArgb());
            // In the 1 the top segment at (6, 1) is off and the upper right one at (11, 6) is on.
            // The minus lights only its middle bar. Off segments are painted in InactiveColor, not
            // left black, so the space at X 40 shows that colour at both (46, 1) and (46, 12).
            Assert.Equal(on, bmp.GetPixel(11, 6).ToArgb());
            Assert.Equal(on, bmp.GetPixel(21, 12).ToArgb());
            Assert.Equal(off, bmp.GetPixel(21, 1).ToArgb());
            Assert.Equal(on, bmp.GetPixel(31, 8).ToArgb());
            Assert.Equal(on, bmp.GetPixel(31, 17).ToArgb());
            Assert.Equal(on, bmp.GetPixel(36, 25).ToArgb());
            Assert.Equal(off, bmp.GetPixel(46, 1).ToArgb());
            Assert.Equal(off, bmp.GetPixel(46, 12).ToArgb());
        }
    }

    [Fact]
    public void DigitsDisplayConverterShowsAndBuildsDisplays() {
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(DigitsDisplay));
        // The text is width x height, so DigitHeight 30 below turns it into "12x30".
        Assert.Equal("12x24", converter.ConvertToString(new DigitsDisplay()));
        Assert.Equal("10x20", converter.ConvertToString(converter.ConvertFromString("10x20")));
        Hashtable values = new Hashtable();
        values["DigitHeight"] = 30;
        values["ActiveColor"] = Color.Red;
        DigitsDisplay d = (DigitsDisplay)converter.CreateInstance(values);
        Assert.Equal("12x30", converter.ConvertToString(d));
        Assert.Equal(Color.Red, d.ActiveColor);
        // InactiveColor is not in the table, so it keeps its default.
        Assert.Equal(Color.DarkGreen, d.InactiveColor);
    }

    [Fact]
    public void ValueEditorDropsDownATrackBarOverTheRange() {
        MyKnob knob = new MyKnob();
        knob.Minimum = 10;
        knob.Maximum = 110;
        knob.Value = 60;
        // The editor is looked up from the Value property's descriptor, as a property grid would
        // look it up.
        UITypeEditor editor = (UITypeEditor)TypeDescriptor.GetProperties(knob)["Value"].GetEditor(typeof(UITypeEditor));
        Host host = new Host();
        host.Instance = knob;
        host.Chosen = 90;
        Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(host));
        Assert.Equal(90, editor.EditValue(host, host, 60));
        // The trackbar got the range 10 to 110 and the current 60, and the editor returned Host's
        // choice of 90.
        Assert.Equal(new[] { 10, 110, 60 }, host.TrackBar);

        host.TrackBar = null;
        // An instance that is not a ValuePresenter gets no dropdown, and the value comes back
        // unchanged.
        host.Instance = new object();
        Assert.Equal(60, editor.EditValue(host, host, 60));
        host.Instance = knob;
        Assert.Equal(60, editor.EditValue(host, new System.ComponentModel.Design.ServiceContainer(), 60));
        // Neither fallback case above dropped down a trackbar.
        Assert.Null(host.TrackBar);
    }

    [Fact]
    public void AboutOpensTheAboutFormAndChangesNothing() {
        MyKnob knob = new MyKnob();
        knob.Value = 30;
        PropertyDescriptor about = TypeDescriptor.GetProperties(knob)["About"];
        // Hidden keeps the designer from writing About into generated code.
        Assert.Equal(DesignerSerializationVisibility.Hidden, about.SerializationVisibility);
        UITypeEditor editor = (UITypeEditor)about.GetEditor(typeof(UITypeEditor));
        Host host = new Host();
        host.Instance = knob;
        Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(host));
        // The editor's result is written back as a grid would write it. The property ignores it,
        // so Value stays 30.
        about.SetValue(knob, editor.EditValue(host, host, about.GetValue(knob)));

        Assert.Equal(DialogResult.OK, host.Result);
        Assert.Contains("JalveVex.Win.Widgets", host.DialogText);
        Assert.Contains(typeof(MyKnob).Assembly.GetName().Version.ToString(), host.DialogText);
        Assert.Equal(30, knob.Value);
    }
}
