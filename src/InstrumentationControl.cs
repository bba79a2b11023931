using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using JalveVex.Win.Widgets;

namespace JalveVex.Win.Forms
{
	/// <summary>
	/// The base class for the controls that paint themselves inside a Bevel.
	/// </summary>
	public class InstrumentationControl : Control {
		Bevel bevel = new Bevel(BevelStyle.None,false,false);
		public InstrumentationControl(){
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw,true);
		}
		protected override void OnPaint(PaintEventArgs e){
			Draw(e.Graphics,ClientRectangle);
			base.OnPaint(e);
		}
		/// <summary>
		/// Paints the background and the bevel; derived controls draw on top of it.
		/// </summary>
		protected virtual void Draw(Graphics g,Rectangle r){
			using(Brush b = new SolidBrush(BackColor)){
				g.FillRectangle(b,r);
			}
			// Bevel.Draw puts its right and bottom lines one pixel past the rectangle, as
			// DrawRectangle does, so the last pixel row and column are left out here.
			bevel.Draw(g,new Rectangle(0,0,ClientSize.Width-1,ClientSize.Height-1));
		}
		/// <summary>
		/// The client area less the bevel's margin on each side; controls draw and hit-test in it.
		/// </summary>
		protected Rectangle WorkRectangle{
			get{
				Rectangle r = ClientRectangle;
				int m = bevel.GetMargin();
				r.Inflate(-m,-m);
				return r;
			}
		}
		/// <summary>
		/// The border around the control
		/// </summary>
		[Category("Appearance")]
		[Description("The border around the control")]
		public Bevel Bevel{
			set{
				bevel = value;
				Invalidate();
			}
			get{
				return bevel;
			}
		}
		/// <summary>
		/// Opens the about dialog from the property grid; it holds no value.
		/// </summary>
		[Description("About the library")]
		[Editor(typeof(AboutEditor),typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string About{
			set{
			}
			get{
				return "";
			}
		}
	}
}
