/*
 * Keeps two list boxes, one of available child items and one of selected child items, in step with
 * the record that is current in a master binding source, and moves items between them on button
 * clicks. When the master's current item changes, UpdateLists calls the two caller-supplied
 * delegates with that record and binds their lists to the available and selected binding sources.
 * Click handlers wired through the setup methods add items to one binding source and then remove
 * them from the other.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using SolleTor.Garnet.Data;
using SolleTor.Garnet.Data.Exceptions;

namespace SolleTor.Garnet.WinForms.Behaviors
{
    public partial class ListBoxSelectionBehavior<T, TChild> where T : EditableEntity
    {
        #region Shared
        /// <summary>
        /// Static, so each constructed generic type of this class shares one logger named after its
        /// declaring type.
        /// </summary>
        private static readonly ILog g_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region public delegate
        /// <summary>
        /// Supplies the children that can still be picked for the given record; its result becomes
        /// the available binding source's data source.
        /// </summary>
        public delegate BindingList<TChild> ListAvailableDelegate(T current);

        /// <summary>
        /// Supplies the children already chosen for the given record; its result becomes the
        /// selected binding source's data source.
        /// </summary>
        public delegate BindingList<TChild> ListSelectedDelegate(T current);
        #endregion

        #region Constructor
        /// <summary>
        /// Lists load only when the master's current item changes; nothing is loaded here, so call
        /// UpdateLists for an initial fill. Both list boxes are set to extended multi-selection so
        /// several items can be moved at once.
        /// </summary>
        public ListBoxSelectionBehavior(ListAvailableDelegate listAvailable, ListSelectedDelegate listSelected, Form fForm, BindingSource bsBindingSource, BindingSource bsAvailable, BindingSource bsSelected, ListBox lbAvailable, ListBox lbSelected)
        {
            ListAvailable = listAvailable;
            ListSelected = listSelected;
            m_fForm = fForm;
            m_bsBindingSource = bsBindingSource;
            m_bsBindingSource.CurrentChanged += m_bsBindingSource_CurrentChanged;
            m_bsAvailable = bsAvailable;
            m_bsSelected = bsSelected;
            m_lbAvailable = lbAvailable;
            m_lbAvailable.SelectionMode = SelectionMode.MultiExtended;
            m_lbSelected = lbSelected;
            m_lbSelected.SelectionMode = SelectionMode.MultiExtended;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Returns null when the data source is not a BindingList of TChild, for example before any
        /// list has been loaded.
        /// </summary>
        public BindingList<TChild> AvailableChildren
        {
            get
            {
                return m_bsAvailable.DataSource as BindingList<TChild>;
            }
        }

        public BindingList<TChild> SelectedChildren
        {
            get
            {
                return m_bsSelected.DataSource as BindingList<TChild>;
            }
        }

        #endregion

        #region Private Declarations
        private readonly ListAvailableDelegate ListAvailable = null;
        private readonly ListSelectedDelegate ListSelected = null;
        private readonly Form m_fForm = null;
        private readonly BindingSource m_bsBindingSource = null;
        private readonly BindingSource m_bsAvailable = null;
        private readonly BindingSource m_bsSelected = null;
        private readonly ListBox m_lbAvailable = null;
        private readonly ListBox m_lbSelected = null;
        #endregion

        #region public methods
        /// <summary>
        /// Each call adds another Click subscription; nothing here unsubscribes them.
        /// </summary>
        public void SetupMoveSelectedButtons(Button bAddSelected, Button bRemoveSelected)
        {
            bAddSelected.Click += bAddSelected_Click;
            bRemoveSelected.Click += bRemoveSelected_Click;
        }

        public void SetupMoveAllButtons(Button bAddAll, Button bRemoveAll)
        {
            bAddAll.Click += bAddAll_Click;
            bRemoveAll.Click += bRemoveAll_Click;
        }

        public void UpdateLists()
        {
            T current = Current;
            // When there is no current record, both lists keep whatever they last showed.
            if (current != null)
            {
                // Both loads share one try block, so an exception while loading the available list
                // skips loading the selected list.
                try
                {
                    // Binding is suspended while the data source is swapped, and the finally block
                    // resumes it even when the delegate throws.
                    m_bsAvailable.SuspendBinding();
                    try
                    {
                        m_bsAvailable.DataSource = ListAvailable(current);
                    }
                    finally
                    {
                        m_bsAvailable.ResumeBinding();
                    }
                    m_bsSelected.SuspendBinding();
                    try
                    {
                        m_bsSelected.DataSource = ListSelected(current);
                    }
                    finally
                    {
                        m_bsSelected.ResumeBinding();
                    }
                }
                catch (SecurityException x)
                {
                    g_log.Error(x.Message, x);
                    MessageBox.Show(m_fForm, "El usuario no tiene suficientes permisos para realizar la operación requerida.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (StorageException x)
                {
                    g_log.Error(x.Message, x);
                    MessageBox.Show(m_fForm, "Error contactando la base de datos.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion

        #region Private methods

        void m_bsBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            g_log.DebugFormat("m_bsBindingSource_CurrentChanged({0}, {1})", sender, e);
            UpdateLists();
        }

        void bAddSelected_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("bAddSelected_Click({0}, {1})", sender, e);
            // Items are gathered first and removed afterwards so the available source is not
            // changed while its list box's SelectedItems is being enumerated. Picking A and C from
            // A, B, C leaves B available and appends A and C to the selected list.
            List<TChild> children = new List<TChild>();
            foreach (TChild child in m_lbAvailable.SelectedItems)
            {
                children.Add(child);
                m_bsSelected.Add(child);
            }
            foreach (TChild child in children)
            {
                m_bsAvailable.Remove(child);
            }
        }

        void bAddAll_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("bAddAll_Click({0}, {1})", sender, e);
            List<TChild> children = new List<TChild>();
            // Same pattern as adding the selection, but every item in the available list box
            // moves, emptying it.
            foreach (TChild child in m_lbAvailable.Items)
            {
                children.Add(child);
                m_bsSelected.Add(child);
            }
            foreach (TChild child in children)
            {
                m_bsAvailable.Remove(child);
            }
        }

        void bRemoveSelected_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("bRemoveSelected_Click({0}, {1})", sender, e);
            List<TChild> children = new List<TChild>();
            // Reverse of adding: the selected items return to the available source, appended at
            // its end rather than at their earlier positions.
            foreach (TChild child in m_lbSelected.SelectedItems)
            {
                children.Add(child);
                m_bsAvailable.Add(child);
            }
            foreach (TChild child in children)
            {
                m_bsSelected.Remove(child);
            }
        }

        void bRemoveAll_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("bRemoveAll_Click({0}, {1})", sender, e);
            List<TChild> children = new List<TChild>();
            // Moves every selected item back to the available source, emptying the selected list
            // box.
            foreach (TChild child in m_lbSelected.Items)
            {
                children.Add(child);
                m_bsAvailable.Add(child);
            }
            foreach (TChild child in children)
            {
                m_bsSelected.Remove(child);
            }
        }
        #endregion
    }
}
