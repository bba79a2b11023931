/*
 * Design-time property editor that, when the grid asks to edit a value, gets the Windows Forms
 * editor service from the provider and shows an AboutForm through it as a modal dialog.
 * GetEditStyle reports Modal under the same context-and-instance test that EditValue applies, so
 * the grid offers the dialog button only where EditValue acts.
 */
using System.Windows.Forms; 
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System;

namespace JalveVex.Win.Widgets {
    class AboutEditor : UITypeEditor {
        IWindowsFormsEditorService edSvc = null;

        public AboutEditor() {
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
            if ((context != null) && (context.Instance != null)  && (provider != null)) {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null) {
                    AboutForm aboutForm = new AboutForm();
                    edSvc.ShowDialog(aboutForm);
                    // ShowDialog blocks until the user closes the form, so it is disposed only
                    // after being dismissed.
                    aboutForm.Dispose();
                }
            }

            return null;
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            if ((context != null) && (context.Instance != null)) {
                return UITypeEditorEditStyle.Modal;
            }
            
            return base.GetEditStyle(context);
        }
    }
}
