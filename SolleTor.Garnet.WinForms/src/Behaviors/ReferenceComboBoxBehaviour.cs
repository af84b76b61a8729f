/*
 * Loads a list from a delegate into the binding source behind a combo box and sets the initial
 * selection, reloading after any registered launcher control opens a modal admin form. The
 * constructor calls UpdateList, so the list delegate must already work when the behaviour is
 * built. Each reload replaces the data source, then selects the first item or clears the
 * selection. A SecurityException or StorageException while loading is logged and shown in a
 * message box, and the previous data source is kept because the assignment never happened.
 */
namespace SolleTor.Garnet.WinForms.Behaviors {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using SolleTor.Garnet.Data;
	using SolleTor.Garnet.Data.Exceptions;
	
	public class ReferenceComboBoxBehaviour<T> where T : EditableEntity {
    	public delegate BindingList<T> FullListDelegate();
		public delegate Form CreateAdminFormDelegate();
		private static readonly log4net.ILog g_log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    	
    	private readonly FullListDelegate FullList;
    	private readonly Form m_fForm;
    	private readonly BindingSource m_bsBindingSource;
    	private readonly ComboBox m_cbComboBox;
    	private readonly Dictionary<Control, CreateAdminFormDelegate> m_adminFormLaunchers = new Dictionary<Control, CreateAdminFormDelegate>();
    	/// <summary>
    	/// Assigned only in the constructor, so the selection rule stays fixed for this instance.
    	/// </summary>
    	private bool m_selectFirst;
    	
    	/// <summary>
    	/// Defaults to selecting the first item.
    	/// </summary>
    	public ReferenceComboBoxBehaviour(FullListDelegate fullList, Form fForm, BindingSource bsBindingSource, ComboBox cbComboBox) : this(fullList, fForm, bsBindingSource, cbComboBox, true) {}
    	
    	public ReferenceComboBoxBehaviour(FullListDelegate fullList, Form fForm, BindingSource bsBindingSource, ComboBox cbComboBox, bool selectFirst) {
    		if (fullList == null) throw new ArgumentNullException("fullList");
    		if (fForm == null) throw new ArgumentNullException("fForm");
    		if (bsBindingSource == null) throw new ArgumentNullException("bsBindingSource");
    		if (cbComboBox == null) throw new ArgumentNullException("cbComboBox");
    		
    		this.FullList = fullList;
    		this.m_fForm = fForm;
    		this.m_bsBindingSource = bsBindingSource;
    		m_cbComboBox = cbComboBox;
    		m_selectFirst = selectFirst;
    		
    		UpdateList();
    	}
    	
    	public void AddAdminFormLauncher(Control cAdminFormLauncher, CreateAdminFormDelegate createAdminForm) {
    		if (cAdminFormLauncher == null) throw new ArgumentNullException("cAdminFormLauncher");
    		if (createAdminForm == null) throw new ArgumentNullException("createAdminForm");
    		
    		cAdminFormLauncher.Click += cAdminFormLauncher_Click;
    		// Adding the same control twice throws ArgumentException from Dictionary.Add, after
    		// the Click handler is already attached.
    		m_adminFormLaunchers.Add(cAdminFormLauncher, createAdminForm);
    	}
    	
    	public void UpdateList() {
    		try {
    			this.m_bsBindingSource.DataSource = FullList();
	    		// With three items and selectFirst true, index 0 is chosen; an empty list, or
	    		// selectFirst false, takes the else branch and index -1.
	    		if(m_selectFirst && m_bsBindingSource.Count > 0) {
		    		// Binding is suspended while the index is set, and the finally block resumes
		    		// it even if Focus or the index change throws; ResetCurrentItem then makes
		    		// bound controls reread the current item.
		    		m_bsBindingSource.SuspendBinding();
		    		try {
		    			m_cbComboBox.Focus();
		    			m_cbComboBox.SelectedIndex = 0;
		    			m_bsBindingSource.ResetCurrentItem();
		    		} finally {
		    			m_bsBindingSource.ResumeBinding();
		    		}
	    		} else {
	    			m_cbComboBox.Focus();
	    			// An index of -1 clears the selection, so with selectFirst false even a
	    			// non-empty list starts with nothing chosen.
	    			m_cbComboBox.SelectedIndex = -1;
		    		m_bsBindingSource.ResetCurrentItem();
	    		}
			} catch (SecurityException ex) {
				g_log.Error(ex.Message, ex);
				MessageBox.Show(this.m_fForm, "El usuario no tiene suficientes permisos para realizar la operación requerida.", this.m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			} catch (StorageException ex) {
				g_log.Error(ex.Message, ex);
				MessageBox.Show(this.m_fForm, "Error contactando la base de datos.", this.m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
    	}
				
		void cAdminFormLauncher_Click(object sender, EventArgs e) {
			g_log.DebugFormat("cAdminFormLauncher_Click({0}, {1})", sender, e);
			
			Control cAdminFormLauncher = sender as Control;
			if (cAdminFormLauncher != null && m_adminFormLaunchers.ContainsKey(cAdminFormLauncher)) {
				CreateAdminFormDelegate createAdminForm = m_adminFormLaunchers[cAdminFormLauncher];
				
				// The admin form is disposed once ShowDialog returns, and the list is reloaded
				// whatever the dialog result, so changes made there show up in the combo box.
				using (Form adminForm = createAdminForm()) {
					adminForm.ShowDialog(m_fForm);
				}
				
				UpdateList();
			}
		}
	}
}
