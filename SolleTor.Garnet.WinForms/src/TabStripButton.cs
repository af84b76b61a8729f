namespace SolleTor.Garnet.WinForms
{
	using System.Drawing;
	using System.Windows.Forms;
	
	/// <summary>
	/// Tool strip button drawn as a tab: as the selected tab when it is its TabStrip's SelectedTab,
	/// as an unselected tab otherwise.
	/// </summary>
	public class TabStripButton : ToolStripButton {
		public TabStripButton() : base() {
		}
		
		public TabStripButton(string text) : base(text) {
		}
		
		/// <summary>
		/// True when the owning TabStrip has this button as its selected tab.
		/// </summary>
		public bool IsSelected {
			get {
				TabStrip owner = this.Owner as TabStrip;
				return owner != null && ReferenceEquals(owner.SelectedTab, this);
			}
		}
		
		protected override void OnPaint(PaintEventArgs e) {
			Graphics graphics = e.Graphics;
			Rectangle bounds = new Rectangle(Point.Empty, this.Size);
			// The selected tab is light and open at the bottom, the others sit back in the
			// control colour with a line under them.
			graphics.FillRectangle(this.IsSelected ? SystemBrushes.ControlLightLight : SystemBrushes.Control, bounds);
			int right = bounds.Right - 1, bottom = bounds.Bottom - 1;
			graphics.DrawLine(SystemPens.ControlDark, 0, bottom, 0, 0);
			graphics.DrawLine(SystemPens.ControlDark, 0, 0, right, 0);
			graphics.DrawLine(SystemPens.ControlDark, right, 0, right, bottom);
			if (!this.IsSelected) {
				graphics.DrawLine(SystemPens.ControlDark, 0, bottom, right, bottom);
			}
			TextRenderer.DrawText(graphics, this.Text, this.Font, bounds, this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}
