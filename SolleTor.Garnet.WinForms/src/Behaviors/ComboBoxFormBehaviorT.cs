using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using SolleTor.Garnet.Data;
using SolleTor.Garnet.Data.Exceptions;
using log4net;

namespace SolleTor.Garnet.WinForms.Behaviors
{
    /// <summary>
    /// Represents the behavior for the main form when you have a business object with a 
    /// single BindingList and the user need to edit, create and delete the objects.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public partial class ComboBoxFormBehavior<T> where T : EditableEntity
    {
        /// <summary>
        /// Log
        /// </summary>
        private static readonly ILog g_log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #region Delegates

        /// <summary>
        /// The current entity should be inserted or updated in the storage.
        /// </summary>
        public delegate Boolean SaveDelegate(T current);
        /// <summary>
        /// The current entity should be deleted from the store.
        /// </summary>
        public delegate Boolean DeleteDelegate(T current);
        /// <summary>
        /// The collection with all the entities should be retreived
        /// from the storage. Note that the EditableEntity.BeginEdit()
        /// should not be called.
        /// </summary>
        public delegate BindingList<T> FullListDelegate();
        /// <summary>
        /// This method is called to validate the current entity
        /// </summary>
        public delegate Boolean IsValidDelegate(T current);

        #endregion
        #region Constructor and Destructor

        /// <summary>
        /// Creates a ComboBoxFormBehavior instance suitable for writing business
        /// objects into a WinForms.
        /// </summary>
        public ComboBoxFormBehavior(
            FullListDelegate fullList,
            IsValidDelegate isValid,
            SaveDelegate save,
            DeleteDelegate delete,
            Form fForm,
            BindingSource bsBindingSource,
            ErrorProvider epErrors,
            Control cFocusedControl,
            ToolStripItem tsiNew,
            ToolStripItem tsiOpen,
            ToolStripItem tsiSave,
            ToolStripItem tsiCancel,
            ToolStripItem tsiDelete)
        {
            // Every argument is required because each is dereferenced or invoked later without
            // further null checks.
            if (fullList == null) { throw new ArgumentNullException("fullList"); }
            if (isValid == null) { throw new ArgumentNullException("isValid"); }
            if (save == null) { throw new ArgumentNullException("save"); }
            if (delete == null) { throw new ArgumentNullException("delete"); }
            if (fForm == null) { throw new ArgumentNullException("fForm"); }
            if (bsBindingSource == null) { throw new ArgumentNullException("bsBindingSource"); }
            if (epErrors == null) { throw new ArgumentNullException("epErrors"); }
            if (cFocusedControl == null) { throw new ArgumentNullException("cFocusedControl"); }
            if (tsiNew == null) { throw new ArgumentNullException("tsiNew"); }
            if (tsiOpen == null) { throw new ArgumentNullException("tsiOpen"); }
            if (tsiSave == null) { throw new ArgumentNullException("tsiSave"); }
            if (tsiCancel == null) { throw new ArgumentNullException("tsiCancel"); }
            if (tsiDelete == null) { throw new ArgumentNullException("tsiDelete"); }

            FullList = fullList;
            IsValid = isValid;
            Save = save;
            Delete = delete;
            m_fForm = fForm;
            // Handlers are attached here and never detached, so this instance lives as long as the
            // form and the toolbar items.
            m_fForm.Load += new EventHandler(this.m_form_Load);
            m_bsBindingSource = bsBindingSource;
            m_epErrors = epErrors;
            m_cFocusedControl = cFocusedControl;
            m_tsiNew = tsiNew;
            m_tsiNew.Click += new EventHandler(this.m_tsiNew_Click);
            m_tsiOpen = tsiOpen;
            m_tsiOpen.Click += new EventHandler(this.m_tsiOpen_Click);
            m_tsiSave = tsiSave;
            m_tsiSave.Click += new EventHandler(this.m_tsiSave_Click);
            m_tsiCancel = tsiCancel;
            m_tsiCancel.Click += new EventHandler(this.m_tsiCancel_Click);
            m_tsiDelete = tsiDelete;
            m_tsiDelete.Click += new EventHandler(this.m_tsiDelete_Click);
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Adds a ComboBox that contain a readonly relationship like country in a employee.
        /// Note that m_bsBindingSource must be already set to be able to bind the
        /// ComboBox.
        /// </summary>
        /// <param name="comboBox">The ComboBox to bind</param>
        /// <param name="displayMember">The property name of the T entity to displayMember in the control.</param>
        public void AddReadOnlyComboBox(ComboBox comboBox, String displayMember)
        {
            if (comboBox == null) { throw new ArgumentNullException("comboBox"); }
            if (String.IsNullOrEmpty(displayMember)) { throw new ArgumentNullException("displayMember"); }
            // GetProperty returns null for an unknown name, and the failure only shows when Save
            // calls SetValue on it.
            m_readOnlyComboControls[comboBox] = typeof(T).GetProperty(displayMember);
            // The same handler can be attached more than once if a ComboBox is registered twice,
            // while the dictionary keeps one entry per ComboBox.
            comboBox.KeyDown += comboBox_KeyDown;
        }

        /// <summary>
        /// Adds a ComboBox that contain a read/write relationship like country in a employee.
        /// When the user edits the item in the form it will edit the employee.
        /// </summary>
        /// <param name="comboBox">The ComboBox to bind</param>
        /// <param name="displayMember">The property name of the T entity to displayMember in the control.</param>
        public void AddComboBox(ComboBox comboBox, String displayMember)
        {
            if (comboBox == null) { throw new ArgumentNullException("comboBox"); }
            if (String.IsNullOrEmpty(displayMember)) { throw new ArgumentNullException("displayMember"); }
            // A ComboBox added here and also with AddReadOnlyComboBox ends up in both dictionaries
            // and is written twice on save.
            m_comboControls[comboBox] = typeof(T).GetProperty(displayMember);
            comboBox.KeyDown += comboBox_KeyDown;
        }

        /// <summary>
        /// Adds a control that must be specified and validated by the user in the form before
        /// the edits are saved.
        /// </summary>
        /// <param name="control">The control</param>
        public void AddValidatedControl(Control control)
        {
            if (control == null) { throw new ArgumentNullException("control"); }
            m_validatedControls.Add(control);
        }

        /// <summary>
        /// Adds a control that won't be validated before saving.
        /// </summary>
        /// <param name="control">The control</param>
        public void AddOptionalControl(Control control)
        {
            if (control == null) { throw new ArgumentNullException("control"); }
            m_optionalControls.Add(control);
        }

        /// <summary>
        /// Reloads the data and sets the form in ReadOnly mode.
        /// This method is useful for implementing a Reload button or for call
        /// it when the form is shown to reload the data.
        /// </summary>
        public void UpdateList()
        {
            // Workarround to restore the button state.
            m_tsiSave.Enabled = true;
            // Save and Cancel are turned on before the reload so they are available again if
            // FullList throws, because the final states are set only on success.
            m_tsiCancel.Enabled = true;

            foreach (ComboBox comboBox in m_readOnlyComboControls.Keys)
            {
                // Clearing errors before the reload keeps earlier validation marks from being
                // shown against the new data.
                m_epErrors.SetError(comboBox, "");
            }

            foreach (ComboBox comboBox in m_comboControls.Keys)
            {
                m_epErrors.SetError(comboBox, "");
            }

            foreach (Control control in m_validatedControls)
            {
                m_epErrors.SetError(control, "");
            }

            // Suspends the data binding otherwise you will not get the OnCurrentChanged
            // event when you change the data.
            int currentIndex = m_bsBindingSource.Position;
            // SuspendBinding must be paired with the ResumeBinding in the finally block, or the
            // controls stay detached from the data.
            m_bsBindingSource.SuspendBinding();
            try
            {
                // Load the binding list and sets the controls in ReadOnly mode.
                m_bsBindingSource.DataSource = FullList();

                foreach (ComboBox comboBox in m_readOnlyComboControls.Keys)
                {
                    comboBox.Enabled = true; 
                    // DropDownList means the user can only pick an item and cannot type, which
                    // fits view mode.
                    comboBox.DropDownStyle = ComboBoxStyle.DropDownList; // Forms KryptonComboBox problem.
                }

                foreach (ComboBox comboBox in m_comboControls.Keys)
                {
                    comboBox.Enabled = true; 
                    comboBox.DropDownStyle = ComboBoxStyle.DropDownList; // Bug en Forms KryptonComboBox.
                }

                // Moving focus away from the combo boxes commits or drops any text typed into
                // them.
                m_cFocusedControl.Focus(); // Windows Forms comboBox.Text workaround.

                foreach (Control control in m_validatedControls)
                {
                    if (control is TextBoxBase)
                        ((TextBoxBase)control).ReadOnly = true;
                    else if (control is NumericUpDown)
                    {
                        NumericUpDown numericUpDown = control as NumericUpDown;
                        numericUpDown.ReadOnly = true;
                        // An Increment of 0 keeps the spin buttons from changing the value even
                        // though the control stays enabled.
                        numericUpDown.Increment = 0;
                    }
                    else
                        control.Enabled = false;
                }

                foreach (Control control in m_optionalControls)
                {
                    if (control is TextBoxBase)
                        ((TextBoxBase)control).ReadOnly = true;
                    else if (control is NumericUpDown)
                    {
                        NumericUpDown numericUpDown = control as NumericUpDown;
                        numericUpDown.ReadOnly = true;
                        numericUpDown.Increment = 0;
                    }
                    else
                        control.Enabled = false;
                }

                // If there's no item there's nothing to open and delete
                if (m_bsBindingSource.Count > 0)
                {
                    m_tsiOpen.Enabled = true;
                    m_tsiDelete.Enabled = true;
                }
                else
                {
                    m_tsiOpen.Enabled = false;
                    m_tsiDelete.Enabled = false;
                }

                m_tsiNew.Enabled = true;
                m_tsiSave.Enabled = false;
                m_tsiCancel.Enabled = false;

            }
            catch (SecurityException ex)
            {
                // On a failure the controls keep whatever state they had, and only the error is
                // shown.
                g_log.Error(ex.Message, ex);
                MessageBox.Show(m_fForm, "El usuario no tiene suficientes permisos para realizar la operación requerida.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (StorageException ex)
            {
                g_log.Error(ex.Message, ex);
                MessageBox.Show(m_fForm, "Error contactando la base de datos.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Binding is resumed even when loading fails.
                m_bsBindingSource.ResumeBinding();
            }
            // Clamps the earlier position to the new list, e.g. index 5 with 3 items becomes 2; an
            // empty list gives -1.
            m_bsBindingSource.Position = currentIndex < m_bsBindingSource.Count ? currentIndex : m_bsBindingSource.Count - 1;
        }

        /// <summary>
        /// Handles the form Load event (attached in the constructor) and reloads the data.
        /// </summary>
        private void m_form_Load(object sender, EventArgs e)
        {
            g_log.DebugFormat("m_form_Load({0}, {1})", sender, e);
            UpdateList();
        }

        /// <summary>
        /// Allow the user to create a new entity.
        /// </summary>
        private void m_tsiNew_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("m_tsiNew_Click({0}, {1})", sender, e);

            m_tsiNew.Enabled = false;
            m_tsiOpen.Enabled = false;
            m_tsiDelete.Enabled = false;

            // AddNew appends the new entity and makes it the current one, so the Save handler
            // writes that entity. Mono's BindingSource leaves the position where it was, so it is
            // moved to the new entity here.
            m_bsBindingSource.Position = m_bsBindingSource.IndexOf(m_bsBindingSource.AddNew()); // Specifies that you are going to add a new entity.

            foreach (ComboBox comboBox in m_readOnlyComboControls.Keys)
            {
                comboBox.Enabled = true;
                // Simple style lets the user type free text, which Save later copies into the
                // mapped property.
                comboBox.DropDownStyle = ComboBoxStyle.Simple; // Bug en Forms KryptonComboBox.
            }

            foreach (ComboBox comboBox in m_comboControls.Keys)
            {
                comboBox.Enabled = true;
                comboBox.DropDownStyle = ComboBoxStyle.Simple; // Bug en Forms KryptonComboBox.
            }

            foreach (Control control in m_validatedControls)
            {
                if (control is TextBoxBase)
                    ((TextBoxBase)control).ReadOnly = false;
                else if (control is NumericUpDown)
                {
                    NumericUpDown numericUpDown = control as NumericUpDown;
                    numericUpDown.ReadOnly = false;
                    numericUpDown.Increment = 1;
                }
                else
                    control.Enabled = true;
            }

            foreach (Control control in m_optionalControls)
            {
                if (control is TextBoxBase)
                    ((TextBoxBase)control).ReadOnly = false;
                else if (control is NumericUpDown)
                {
                    NumericUpDown numericUpDown = control as NumericUpDown;
                    numericUpDown.ReadOnly = false;
                    numericUpDown.Increment = 1;
                }
                else
                    control.Enabled = true;
            }

            m_cFocusedControl.Focus();

            m_tsiSave.Enabled = true;
            m_tsiCancel.Enabled = true;
        }

        /// <summary>
        /// Allow the user to modify the current entity.
        /// </summary>
        private void m_tsiOpen_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("m_tsiOpen_Click({0}, {1})", sender, e);

            m_tsiNew.Enabled = false;
            m_tsiOpen.Enabled = false;
            m_tsiDelete.Enabled = false;

            // Read Only for compound controls.
            foreach (ComboBox comboBox in m_readOnlyComboControls.Keys)
            {
                // Read-only relations can be chosen only while creating, so they are locked while
                // an existing entity is edited.
                comboBox.Enabled = false;
            }

            foreach (ComboBox comboBox in m_comboControls.Keys)
            {
                comboBox.Enabled = true;
                comboBox.DropDownStyle = ComboBoxStyle.Simple; // Bug en Forms KryptonComboBox.
            }

            foreach (Control control in m_validatedControls)
            {
                if (control is TextBoxBase)
                    ((TextBoxBase)control).ReadOnly = false;
                else if (control is NumericUpDown)
                {
                    NumericUpDown numericUpDown = control as NumericUpDown;
                    numericUpDown.ReadOnly = false;
                    numericUpDown.Increment = 1;
                }
                else
                    control.Enabled = true;
            }

            foreach (Control control in m_optionalControls)
            {
                if (control is TextBoxBase)
                    ((TextBoxBase)control).ReadOnly = false;
                else if (control is NumericUpDown)
                {
                    NumericUpDown numericUpDown = control as NumericUpDown;
                    numericUpDown.ReadOnly = false;
                    numericUpDown.Increment = 1;
                }
                else
                    control.Enabled = true;
            }

            m_cFocusedControl.Focus();

            T current = this.Current;
            // BeginEdit is called only in edit mode; new entities come from AddNew instead.
            current.BeginEdit();// Indicates that we are going to edit this entity.

            m_tsiSave.Enabled = true;
            m_tsiCancel.Enabled = true;
        }

        /// <summary>
        /// Save the current entity and lock it.
        /// </summary>
        private void m_tsiSave_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("m_tsiSave_Click({0}, {1})", sender, e);

            // Workaround to fix the form handle the modified drop down combo.
            m_fForm.Focus();
            // EndEdit pushes the bound control values into the entity before the combo texts are
            // copied in and validation runs.
            m_bsBindingSource.EndEdit();

            T current = this.Current;

            foreach (ComboBox comboBox in m_readOnlyComboControls.Keys)
            {
                // The property receives the combo text as a string, so it must be a writable
                // String property or SetValue throws.
                m_readOnlyComboControls[comboBox].SetValue(current, comboBox.Text, null);
            }

            foreach (ComboBox comboBox in m_comboControls.Keys)
            {
                m_comboControls[comboBox].SetValue(current, comboBox.Text, null);
            }

            // When validation fails the form stays in edit mode so the user can fix the values.
            if (IsValid(current))
            {
                try
                {
                    // A false result from Save leaves the form in edit mode without any message.
                    if (Save(current))
                    {
                        g_log.Info(String.Format("{0} was saved.", current));
                        // Reloading after a successful save returns the form to view mode.
                        UpdateList();
                    }
                }
                catch (UniqueKeyViolationException ex)
                {
                    g_log.Error(ex.Message, ex);
                    MessageBox.Show(m_fForm, "Ya existe otro elemento con la misma clave en la base de datos.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ForeingKeyViolationException ex)
                {
                    g_log.Error(ex.Message, ex);
                    MessageBox.Show(m_fForm, "El elemento que está guardando hace referencia a un registro que no existe en la base de datos.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (FieldOverflowException ex)
                {
                    g_log.Error(ex.Message, ex);
                    MessageBox.Show(m_fForm, "Uno de los valores que está guardando excede el tamaño especificado en la base de datos.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (SecurityException ex)
                {
                    g_log.Error(ex.Message, ex);
                    MessageBox.Show(m_fForm, "El usuario no tiene suficientes permisos para realizar la operación requerida.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (StorageException ex)
                {
                    g_log.Error(ex.Message, ex);
                    MessageBox.Show(m_fForm, "Error contactando la base de datos.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Cancel the add/edit operation.
        /// </summary>
        private void m_tsiCancel_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("m_tsiCancel_Click({0}, {1})", sender, e);

            // CancelEdit discards the pending AddNew entry or the edit changes before the reload.
            m_bsBindingSource.CancelEdit();
            UpdateList();
        }

        #endregion

        #region Private methods

        void comboBox_KeyDown(object sender, KeyEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                if (comboBox.DropDownStyle == ComboBoxStyle.Simple)
                {
                    // In Simple style the arrow keys would scroll through items and change the
                    // value, so they are swallowed.
                    e.Handled = e.KeyCode == Keys.Up || e.KeyCode == Keys.Down;
                }
            }
        }

        /// <summary>
        /// Allow the user to delete the current entity.
        /// </summary>
        private void m_tsiDelete_Click(object sender, EventArgs e)
        {
            g_log.DebugFormat("m_tsiDelete_Click({0}, {1})", sender, e);

            // Entities marked as system ones can never be deleted from this form.
            ISystemEditableEntity systemEntity = m_bsBindingSource.Current as ISystemEditableEntity;
            if (systemEntity != null && systemEntity.IsSystem)
            {
                MessageBox.Show(m_fForm, "Este elemento es requerido por el sistema y no puede ser eliminado.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The default button is No, so pressing Enter does not delete the record.
            DialogResult result = MessageBox.Show(m_fForm, "¿Está seguro que desea eliminar este elemento?", m_fForm.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (DialogResult.Yes == result)
            {
                try
                {
                    T current = this.Current;
                    // When Delete returns false nothing is reloaded and no message is shown.
                    if (Delete(current))
                    {
                        g_log.Info(String.Format("{0} was deleted.", current));
                        UpdateList();
                    }
                }
                catch (ForeingKeyViolationException ex)
                {
                    g_log.Error(ex.Message, ex);
                    MessageBox.Show(m_fForm, "El elemento no puede ser eliminado hasta que todas sus relaciones sean eliminadas.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (SecurityException ex)
                {
                    g_log.Error(ex.Message, ex);
                    MessageBox.Show(m_fForm, "El usuario no tiene suficientes permisos para realizar la operación requerida.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (StorageException ex)
                {
                    g_log.Error(ex.Message, ex);
                    MessageBox.Show(m_fForm, "Error contactando la base de datos.", m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion

        #region Enclosed variables
        /// <summary>
        /// Each map links a ComboBox to the entity property its text is written to on save.
        /// </summary>
        private readonly Dictionary<ComboBox, PropertyInfo> m_readOnlyComboControls = new Dictionary<ComboBox, PropertyInfo>();
        private readonly Dictionary<ComboBox, PropertyInfo> m_comboControls = new Dictionary<ComboBox, PropertyInfo>();
        private readonly List<Control> m_validatedControls = new List<Control>();
        private readonly List<Control> m_optionalControls = new List<Control>();
        #endregion

        #region Readonly variables

        private readonly FullListDelegate FullList;
        private readonly IsValidDelegate IsValid;
        private readonly SaveDelegate Save;
        private readonly DeleteDelegate Delete;
        private readonly Control m_cFocusedControl;
        private readonly Form m_fForm;
        private readonly BindingSource m_bsBindingSource;
        private readonly ErrorProvider m_epErrors;
        private readonly ToolStripItem m_tsiNew;
        private readonly ToolStripItem m_tsiOpen;
        private readonly ToolStripItem m_tsiSave;
        private readonly ToolStripItem m_tsiCancel;
        private readonly ToolStripItem m_tsiDelete;
        #endregion
    }
}
