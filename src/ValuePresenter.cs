using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Win.Forms;
using System.Drawing.Drawing2D;

namespace JalveVex.Win.Widgets
{
	/// <summary>
	/// The base class for all the value presenters.
	/// </summary>
	public abstract class ValuePresenter : InstrumentationControl {
		bool dragging = false;
		int maximum = 100;
		int minimum = 0;
		int increment = 10;
		int numberScale = 1;
		int value = 0;
		public ValuePresenter(){
		}
		/// <summary>
		/// Receives the old and new reading so an override can repaint only what changed; this
		/// default repaints everything.
		/// </summary>
		protected virtual void OptimizedInvalidate(int oldValue,int newValue){
			Invalidate();
		}
		protected string FormatValue(int value){
			// Scale 1 skips the division so whole readings show without decimals; otherwise 250 at
			// scale 100 shows as 2.5.
			if(numberScale == 1)
				return value.ToString();
			else return ((double)value/(double)numberScale).ToString();
		}
		/// <summary>
		/// The text of the value at a 0..1 position on the scale, rounded to the nearest whole
		/// value. With limits 0 to 200, position 0.2 gives "40".
		/// </summary>
		protected string FormatValue(float position){
			return FormatValue((int)Math.Round(Minimum + position*((double)Maximum - Minimum)));
		}
		/// <summary>
		/// Derived classes limit where a press may start a drag; any point is allowed here.
		/// </summary>
		protected virtual bool PointOnDial(Point p){
			return true;
		}
		/// <summary>
		/// Derived classes map a pointer position to a reading; the result still passes through the
		/// Value clamp.
		/// </summary>
		protected virtual int PointToValue(Point p){
			return 0;
		}
		#region Mouse events
		protected override void OnMouseDown(MouseEventArgs e){
			base.OnMouseDown(e);
			if(Editable && Enabled && e.Button == MouseButtons.Left && PointOnDial(new Point(e.X,e.Y))){
				// Capturing the mouse keeps move and up events coming while the pointer is outside
				// the control, so a drag can continue past its edges.
				Capture = true;
				dragging = true;
				Value = PointToValue(new Point(e.X,e.Y));
				if(TabStop){
					Focus();
				}
				Invalidate();
			}
		}
		protected override void OnMouseMove(MouseEventArgs e){
			base.OnMouseMove(e);
			if(Editable && dragging){
				Value = PointToValue(new Point(e.X,e.Y));
			}
		}
		protected override void OnMouseUp(MouseEventArgs e){
			base.OnMouseUp(e);
			if(Editable && dragging && e.Button == MouseButtons.Left){
				Capture = false;
				dragging = false;
				Invalidate();
			}
		}
		#endregion
		#region ValueChanged event
		/// <summary>
		/// Occurs when Value of the control changed
		/// </summary>
		[Category("Action")]
		[Description("Occurs when Value of the control changed")]
		public event EventHandler ValueChanged;
		/// <summary>
		/// Occurs when ScaledValue property of the control changed
		/// </summary>
		[Category("Action")]
		[Description("Occurs when ScaledValue property of the control changed")]
		public event EventHandler ScaledValueChanged; 
		/// <summary>
		/// Is called when the Value has changed by calling OnValueChanged method.
		/// </summary>
		/// <param name="e">Standard event args</param>
		protected virtual void OnValueChanged(EventArgs e){
			// Both events fire on every change because ScaledValue is derived from Value.
			if(ValueChanged != null)
				ValueChanged(this,e);
			if(ScaledValueChanged != null)
				ScaledValueChanged(this,e);
		}
		#endregion
		#region Keys pressed behavior
		private void IncrementValue(){
			Value += increment;
		}
		private void DecrementValue(){
			Value -= increment;
		}
		/// <summary>
		/// Arrow keys normally move focus between controls; claiming them here routes them to
		/// OnKeyDown, but only while the control is editable and enabled.
		/// </summary>
		protected override bool IsInputKey(Keys keyData){
			if(Editable && Enabled)
				switch(keyData){
					case Keys.Up:
					case Keys.Down:
					case Keys.Left:
					case Keys.Right:
						return true;
					default:
						return false;
				}
			return false;
		}
		protected override void OnKeyDown(KeyEventArgs e){
			base.OnKeyDown(e);
			if(Editable && Enabled)
				switch(e.KeyCode){
					case Keys.Up:
						IncrementValue();
						e.Handled = true;
						break;
					case Keys.Down:
						DecrementValue();
						e.Handled = true;
						break;
					case Keys.Right:
						IncrementValue();
						e.Handled = true;
						break;
					case Keys.Left:
						DecrementValue();
						e.Handled = true;
						break;
				}
		}
		protected override void OnEnter(EventArgs e)
		{
			Invalidate();
			base.OnEnter(e);
		}
		protected override void OnLeave(EventArgs e)
		{
			Invalidate();
			base.OnLeave(e);
		}
	
		#endregion
		
		#region Properties
		/// <summary>
		/// Always false here, so mouse and key editing stay off unless a derived class overrides
		/// this.
		/// </summary>
		virtual protected bool Editable{
			get{
				return false;
			}
		}
		/// <summary>
		///  The upper bound of the value property
		/// </summary>
		[DefaultValue(100)]
		[Category("Behavior")]
		[Description("The upper bound of the value property")]
		public virtual int Maximum{
			set{
				if(maximum != value){
					maximum = value;
					Invalidate();
				}
			}
			get{
				return maximum;
			}
		}
		/// <summary>
		///  The lower bound of the value property
		/// </summary>
		[DefaultValue(0)]
		[Category("Behavior")]
		[Description("The lower bound of the value property")]
		public virtual int Minimum{
			set{
				if(minimum != value){
					minimum = value;
					Invalidate();
				}
			}
			get{
				return minimum;
			}
		}
		/// <summary>
		///  The increment interval for keyboard controlling
		/// </summary>
		[DefaultValue(10)]
		[Category("Behavior")]
		[Description("The increment interval for keyboard controlling")]
		public virtual int Increment{
			set{
				if(increment != value){
					increment = value;
					Invalidate();
				}
			}
			get{
				return increment;
			}
		}	
		/// <summary>
		/// The scale of the value. The value is scaled down by NumberScale
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(1)]
		public int NumberScale{
			set{
				if(numberScale != value){
					numberScale = value;
					Invalidate();
				}
			}
			get{
				return numberScale;
			}
		}
		/// <summary>
		/// The position of the marker
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(0)]
		[Description("The position of the marker")]
		[Bindable(true)]
		[Editor(typeof(ValueEditor),typeof(System.Drawing.Design.UITypeEditor))]
		public int Value{
			set{
				// Clamps to Maximum first and then Minimum, so if Minimum exceeds Maximum the
				// stored reading is Minimum. With limits 0 to 100, setting 150 stores 100.
				if(value > maximum)
					value = maximum;
				if(value < minimum)
					value = minimum;
				// Events and the repaint happen only when the clamped reading differs from the
				// current one.
				if(value != this.value){
					int old = this.value;
					this.value = value;
					OnValueChanged(EventArgs.Empty);
					OptimizedInvalidate(old,this.value);
				}
			}
			get{
				return value;
			}
		}
		/// <summary>
		/// The position of the marker with scaling
		/// </summary>
		[Category("Behavior")]
		[Description("The position of the marker with scaling")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(true)]
		public double ScaledValue{
			set{
				// The cast truncates toward zero: with NumberScale 10, setting 2.57 stores 25,
				// which reads back as 2.5.
				Value = (int)(value * numberScale);
			}
			get{
				return (double)Value/(double)numberScale;
			}
		}
		#endregion
	}
}
