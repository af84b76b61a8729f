/*
 * Turns a ToolStrip into a row of tabs that tracks one selected item and its index and raises
 * SelectedIndexChanged when the selection moves. Selection changes through the SelectedTab setter,
 * which clicks, SelectedIndex and the first added item all go through. The setter and
 * OnItemClicked call each other, and reference equality stops the loop after one round. Adds and
 * removes recompute the stored index. In design mode, reading Site adds Add Tab and Remove Tab
 * verbs that create or delete TabStripButton components in the design container.
 */
namespace SolleTor.Garnet.WinForms
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	
	public class TabStrip : ToolStrip {
		private IContainer components;
		private readonly DesignerVerb m_dvAddTab;
		private readonly DesignerVerb m_dvRemoveTab;
		private ToolStripItem m_selectedTab;
		/// <summary>
		/// Holds Items.IndexOf(m_selectedTab), so it is -1 while no tab is selected or the selected
		/// item is not in Items.
		/// </summary>
		private int m_selectedIndex;
		
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// TabStrip
			// 
			this.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Both constructors do the same setup and create this instance's own pair of designer
		/// verbs.
		/// </summary>
		public TabStrip() : base() {
			this.InitializeComponent();
			
	    	this.m_dvAddTab = new DesignerVerb("Add Tab", m_dvAddTab_Click);
	        this.m_dvRemoveTab = new DesignerVerb("Remove Tab", m_dvRemoveTab_Click);
		}
		
		public TabStrip(params TabStripButton[] buttons) : base(buttons) {
			this.InitializeComponent();
			
	    	this.m_dvAddTab = new DesignerVerb("Add Tab", m_dvAddTab_Click);
	        this.m_dvRemoveTab = new DesignerVerb("Remove Tab", m_dvRemoveTab_Click);
		}
		
		/// <summary>
		/// The verbs are added when Site is read rather than set; the Contains checks stop repeated
		/// reads from adding them twice.
		/// </summary>
		public override ISite Site {
			get {
				ISite site = base.Site;
				// If we're sited and in design mode, add these to the Designer
				// Verb list, if they're not there.
				if (site != null && site.DesignMode) {
					IDesignerHost host = site.Container as IDesignerHost;
					if (host != null) {
						IDesigner designer = host.GetDesigner(site.Component);
						if (designer != null) {
							if (!designer.Verbs.Contains(m_dvAddTab)) {
								designer.Verbs.Add(m_dvAddTab);
							}
							if (!designer.Verbs.Contains(m_dvRemoveTab)) {
								designer.Verbs.Add(m_dvRemoveTab);
							}
						}
					}
				}
				return site;
			}
			set {
				base.Site = value;
			}
		}
		
	    private void m_dvAddTab_Click(object sender, EventArgs e) {
			ISite site = base.Site;
			if (site != null && site.DesignMode) {
				IContainer container = site.Container;
				if (container != null) {
					TabStripButton tabStripButton = new TabStripButton();
					container.Add(tabStripButton);
					// Text is copied from Name only after the container has sited the new button.
					tabStripButton.Text = tabStripButton.Name;
					this.Items.Add(tabStripButton);
				}
			}
		}
	    
	    private void m_dvRemoveTab_Click(object sender, EventArgs e) {
			ISite site = base.Site;
			if (site != null && site.DesignMode && this.SelectedTab != null) {
				IContainer container = site.Container;
				if (container != null) {
					container.Remove(this.SelectedTab);
					this.Items.Remove(this.SelectedTab);
					// Items.Remove has already run OnItemRemoved; the first remaining item is then
					// selected, or null, which gives index -1 and an ItemClicked with a null item.
					this.SelectedTab = this.Items.Count > 0 ? this.Items[0] : null;
				}
			}
		}	

		/// <summary>
		/// No padding around the items by default.
		/// </summary>
		protected override Padding DefaultPadding {
			get {
				return Padding.Empty;
			}
		}
		
		public event EventHandler SelectedIndexChanged;
		
		public ToolStripItem SelectedTab {
			get { return m_selectedTab; }
			set {
				if (!ReferenceEquals(m_selectedTab, value)) {
					m_selectedIndex = Items.IndexOf(value);
					m_selectedTab = value;
					OnSelectedIndexChanged();
					// The click path raises ItemClicked. OnItemClicked sets SelectedTab again, but
					// the equality check stops that from recursing.
					OnItemClicked(new ToolStripItemClickedEventArgs(value));
				}
			}
		}
		
		protected void OnSelectedIndexChanged() {
			// Repaints the strip so the new selection is drawn.
			Invalidate();
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, EventArgs.Empty);
		}
		
		public int SelectedIndex {
			get { return m_selectedIndex; }
			set {
				// An index outside Items throws from the collection indexer before the selection
				// changes.
				this.SelectedTab = this.Items[value];
			}
		}		
	    
		protected override void OnItemAdded(ToolStripItemEventArgs e) {
			base.OnItemAdded(e);
			
			// The first item added becomes selected through the setter, which raises
			// SelectedIndexChanged and ItemClicked.
			if (m_selectedTab == null)
				this.SelectedTab = e.Item;
			// An item inserted before the selected tab moves it.
			m_selectedIndex = Items.IndexOf(m_selectedTab);
		}
		
		protected override void OnItemRemoved(ToolStripItemEventArgs e) {
			base.OnItemRemoved(e);
			m_selectedIndex = Items.IndexOf(m_selectedTab);
		}
		
		protected override void OnItemClicked(ToolStripItemClickedEventArgs e) {
			if (!ReferenceEquals(m_selectedTab, e.ClickedItem)) {
				// Selecting another tab comes back here through the SelectedTab setter, and that
				// call raises the events, once. A click on the selected tab raises ItemClicked only.
				SuspendLayout();
				try {
					this.SelectedTab = e.ClickedItem;
				} finally {
					ResumeLayout();
				}
				return;
			}
			
			base.OnItemClicked(e);
		}
	}
}
