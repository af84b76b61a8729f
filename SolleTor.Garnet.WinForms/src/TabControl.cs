/*
 * Replaces the stock tab control's drawing so that themed tab headers also look right when tabs
 * sit on the bottom, left or right edge. OnPaint lets the base class paint first, then, only while
 * visual styles are active, draws the pane and each fully visible tab header, using the pressed
 * tab element for the selected tab and the normal element for the others. Bottom tabs, and side
 * tabs with SideAligned on, are rendered into an off-screen bitmap that is rotated or flipped
 * before being copied onto the control; other tabs are drawn directly. SideAligned also switches
 * the size mode, and the shared centered StringFormat is released in Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace SolleTor.Garnet.WinForms 
{
	public class TabControl : System.Windows.Forms.TabControl 
	{
		private System.ComponentModel.IContainer components = null;

        readonly StringFormat m_middleCenter;
        bool m_sideAligned;
        
        public TabControl() 
		{
            // User painting routes all drawing through OnPaint, double buffering avoids flicker,
            // and ResizeRedraw repaints on resize because every tab rectangle depends on the
            // control size.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.UserPaint, true);
            // One StringFormat is reused for every caption, centering text both ways inside the
            // tab; the control owns it and disposes it in Dispose.
            m_middleCenter = new StringFormat();
            m_middleCenter.Alignment = StringAlignment.Center;
            m_middleCenter.LineAlignment = StringAlignment.Center;
        }


	    [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(true)]
		public bool SideAligned
        {
            get
            {
                return m_sideAligned;
            }
            set
            {
                m_sideAligned = value;
                // Side-aligned tabs use fixed sizing so every header gets the same rectangle;
                // clearing the flag returns to normal sizing, where the width follows the caption
                // text.
                this.SizeMode = m_sideAligned ?  TabSizeMode.Fixed :  TabSizeMode.Normal;
            }
        }

        protected override void OnPaint(PaintEventArgs e) 
		{
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            // With visual styles off, only the base painting remains.
            if (Application.RenderWithVisualStyles) 
			{
                // The display rectangle is grown by the 3D border size plus one pixel so the pane
                // background also covers the border around the page area.
                Rectangle rect = this.DisplayRectangle;
                rect.Inflate(SystemInformation.Border3DSize);
                rect.Width += 1;
                rect.Height += 1;
                VisualStyleRenderer pane = new VisualStyleRenderer(VisualStyleElement.Tab.Pane.Normal);
                pane.DrawBackground(graphics, rect);
                VisualStyleRenderer selected = new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Pressed);
                VisualStyleRenderer unselected = new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Normal);

                for (int i = 0; i < this.TabPages.Count; i++) 
				{
                    Rectangle itemRect = this.GetTabRect(i);
                    // Headers not wholly inside the client area, such as tabs scrolled out of
                    // view, are skipped.
                    if (this.ClientRectangle.Contains(itemRect)) 
					{
                        TabPage page = this.TabPages[i];
                        VisualStyleRenderer render = i == this.SelectedIndex ? selected : unselected;
                        // The caption rectangle is taken before itemRect and borderRect are
                        // adjusted, so the text stays centered on the tab's real position.
                        RectangleF fRect = new RectangleF(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height);
                        switch (this.Alignment) 
						{
                            case TabAlignment.Right:
                                Rectangle borderRect = itemRect;
                                // On the right edge the selected tab is widened by 2 px and its
                                // clip area reaches 2 px left into the pane edge; unselected tabs
                                // are narrowed by 4 px.
                                if (i == this.SelectedIndex) 
								{
                                    itemRect.Width += 2;
                                    borderRect.X -= 2;
                                    borderRect.Width += 2;
                                }
                                else 
								{
                                    itemRect.Width -= 4;
                                }
                                if (this.SideAligned) 
								{
                                    // Width and height are swapped so the tab is drawn upright and
                                    // then rotated to fit the vertical slot; a tab 20 wide and 80
                                    // tall gets an 80x20 bitmap, which becomes 20x80 after
                                    // rotation.
                                    using (Bitmap itemImage = new Bitmap(itemRect.Height, itemRect.Width, graphics))
									using (Graphics imageGraphics = Graphics.FromImage(itemImage)) 
									{
                                        render.DrawBackground(imageGraphics, new Rectangle(0, 0, itemImage.Width, itemImage.Height));
                                        itemImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                        // The source X offset is itemRect.X - borderRect.X, which
                                        // is 2 for the selected tab and 0 otherwise, so the copied
                                        // strip lines up with the shifted border rectangle.
                                        graphics.DrawImage(itemImage, borderRect.X, borderRect.Y, new Rectangle(itemRect.X - borderRect.X, 0, borderRect.Width, borderRect.Height), GraphicsUnit.Pixel);
                                    }
                                }
                                else 
								{
                                    // The third argument is a clip, so the theme part is laid out
                                    // in itemRect but painted only inside borderRect.
                                    render.DrawBackground(graphics, itemRect, borderRect);
                                }
                                graphics.DrawString(page.Text, this.Font, SystemBrushes.ControlText, fRect, m_middleCenter);
                                break;
                            case TabAlignment.Bottom:
                                borderRect = itemRect;
                                if (i == this.SelectedIndex) 
								{
                                    itemRect.Height += 4;
                                    borderRect.Y -= 2;
                                    borderRect.Height += 2;
                                }
                                using(Bitmap itemImage = new Bitmap(itemRect.Width, itemRect.Height, graphics))
								using(Graphics imageGraphics = Graphics.FromImage(itemImage)) 
								{
                                    render.DrawBackground(imageGraphics, new Rectangle(0, 0, itemImage.Width, itemImage.Height));
                                    // Rotate180FlipX is a vertical flip, which turns the tab's
                                    // open side upward toward the pane.
                                    itemImage.RotateFlip(RotateFlipType.Rotate180FlipX);
                                    // The source Y offset is 2 for the selected tab, because its
                                    // borderRect was moved up by 2, and 0 for the others.
                                    graphics.DrawImage(itemImage, borderRect.X, borderRect.Y, new Rectangle(0, itemRect.Y - borderRect.Y, borderRect.Width, borderRect.Height), GraphicsUnit.Pixel);
                                }
                                
                                graphics.DrawString(page.Text, this.Font, SystemBrushes.ControlText, fRect, m_middleCenter);
                                
								break;
                            case TabAlignment.Left:
                                borderRect = itemRect;
                                if (i == this.SelectedIndex) 
								{
                                    itemRect.Width += 2;
                                    borderRect.Width += 1;
                                }
                                else 
								{
                                    // Unselected left tabs start 2 px further right, so they sit
                                    // back from the pane compared with the selected one.
                                    borderRect.X += 2;
                                    borderRect.Width -= 2;
                                }
                                if (this.SideAligned) 
								{
                                    using (Bitmap itemImage = new Bitmap(itemRect.Height, itemRect.Width, graphics))
									using(Graphics imageGraphics = Graphics.FromImage(itemImage)) 
									{
                                        render.DrawBackground(imageGraphics, new Rectangle(0, 0, itemRect.Height, itemRect.Width));
                                        // Left tabs rotate the opposite way to right tabs, so the
                                        // open side faces the pane on the right.
                                        itemImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                        graphics.DrawImage(itemImage, borderRect.X, borderRect.Y, new Rectangle(0, 0, borderRect.Width, borderRect.Height), GraphicsUnit.Pixel);
                                    }
                                    
                                }
                                else 
								{
                                    render.DrawBackground(graphics, itemRect, borderRect);
                                }
                                
                                graphics.DrawString(page.Text, this.Font, SystemBrushes.ControlText, fRect, m_middleCenter);
                                break;
                            default:
                                // This branch handles top tabs. The overlap rectangle is the clip:
                                // the selected tab extends 1 px into the pane, and unselected tabs
                                // are pushed down 2 px so they look lower.
                                Rectangle overlap = itemRect;

                                itemRect.Height += 2;
                                if (i == this.SelectedIndex)
                                    overlap.Height += 1;
                                else
                                    itemRect.Y += 2;

                                render.DrawBackground(graphics, itemRect, overlap);
                                
                                graphics.DrawString(page.Text, this.Font, SystemBrushes.ControlText, fRect, m_middleCenter);
                                break;
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) 
			{
                components.Dispose();
            }
            // The StringFormat is released only when disposing is true, because the finalizer path
            // must not touch other managed objects.
            if (disposing)
            {
                m_middleCenter.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // TabControl
            //
            this.ResumeLayout(false);

        }
	}
}
