using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System;

namespace JalveVex.Win.Widgets {
    public class ValueEditor : UITypeEditor {
        public ValueEditor() {
        }

        /// <summary>
        /// Drops down a trackbar from the control's Minimum to its Maximum and returns the value
        /// chosen. Without a value presenter and the designer's editor service the value comes
        /// back unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
            ValuePresenter presenter = (context != null) ? context.Instance as ValuePresenter : null;
            if ((presenter != null) && (provider != null)) {
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null) {
                    TrackBar trackBar = new TrackBar();
                    trackBar.Minimum = presenter.Minimum;
                    trackBar.Maximum = presenter.Maximum;
                    // The trackbar throws on a value outside its range, as a warning value may be.
                    trackBar.Value = Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, (int)value));
                    edSvc.DropDownControl(trackBar);
                    value = trackBar.Value;
                    trackBar.Dispose();
                }
            }

            return value;
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            // DropDown makes the property grid show an arrow that calls EditValue.
            if ((context != null) && (context.Instance != null)) {
                return UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle(context);
        }
    }
}
