/*
 * Binds one entity to an editing form and saves it when a registered button is clicked. The
 * constructor makes that entity the only item of a new list behind the binding source, so the
 * form's bound controls edit it in place. Each registered button runs PerformSave with either the
 * default save delegate or its own: pending edits are committed, IsValid is checked, the delegate
 * runs, and on success the form's DialogResult becomes OK. The listed storage exceptions are
 * logged and shown in a message box, and the form stays open.
 */
namespace SolleTor.Garnet.WinForms.Behaviors {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using SolleTor.Garnet.Data;
	using SolleTor.Garnet.Data.Exceptions;
	
	public class PropertiesEditorFormBehavior<T> where T : EditableEntity {
    	public delegate bool IsValidDelegate(T current);
    	public delegate bool SaveDelegate(T current);
    	private static readonly log4net.ILog g_log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    	
    	private readonly T m_current;
    	private readonly IsValidDelegate IsValid;
    	private readonly SaveDelegate Save;
    	private readonly Form m_fForm;
    	private readonly BindingSource m_bsBindingSource;
    	private readonly System.Collections.Generic.Dictionary<Button, SaveDelegate> m_alternateButtons = new System.Collections.Generic.Dictionary<Button,SaveDelegate>();
    	
    	public PropertiesEditorFormBehavior(T current, IsValidDelegate isValid, SaveDelegate save, Form fForm, BindingSource bsBindingSource) {
    		if (current == null) throw new ArgumentNullException("current");
    		if (isValid == null) throw new ArgumentNullException("isValid");
    		if (save == null) throw new ArgumentNullException("save");
    		if (fForm == null) throw new ArgumentNullException("fForm");
    		if (bsBindingSource == null) throw new ArgumentNullException("bsBindingSource");
    		
    		this.m_current = current;
    		this.IsValid = isValid;
    		this.Save = save;
    		this.m_fForm = fForm;
    		this.m_bsBindingSource = bsBindingSource;
    		// A new BindingList replaces any earlier data source, so after Add the entity is its
    		// single item.
    		this.m_bsBindingSource.DataSource = new BindingList<T>();
    		this.m_bsBindingSource.Add(current);
    	}
    	
    	public T Current { get { return m_current; } }
    	
    	/// <summary>
    	/// Each call subscribes the handler again, so registering a button twice runs PerformSave
    	/// twice per click.
    	/// </summary>
    	public void AddButton(Button bOk) {
    		bOk.Click += bOk_Click;
    	}
    	
    	/// <summary>
    	/// Registering the same button twice makes Dictionary.Add throw ArgumentException, after
    	/// the Click handler has already been attached.
    	/// </summary>
    	public void AddButton(Button bAlternate, SaveDelegate save) {
    		bAlternate.Click += bAlternate_Click;
    		m_alternateButtons.Add(bAlternate, save);
    	}
    	
    	private void PerformSave(SaveDelegate save) {
    		// Focus and EndEdit come before IsValid so that values still pending in the bound
    		// controls are in the entity when it is checked and saved.
    		this.m_fForm.Focus();
			this.m_bsBindingSource.EndEdit();
			
			T current = this.Current;
			// When IsValid returns false nothing else happens here and DialogResult is left as it
			// is.
			if (this.IsValid(current)) {
				try {
					// A save delegate that returns false leaves the form open, with no log entry
					// and no message.
					if (save(current)) {
						g_log.Info(string.Format("{0} was saved.", current));
						this.m_fForm.DialogResult = DialogResult.OK;
					}
				} catch (UniqueKeyViolationException ex) {
					g_log.Error(ex.Message, ex);
					MessageBox.Show(this.m_fForm, "Ya existe otro elemento con la misma clave en la base de datos.", this.m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				} catch (ForeingKeyViolationException ex) {
					g_log.Error(ex.Message, ex);
					MessageBox.Show(this.m_fForm, "El elemento que está guardando hace referencia a un registro que no existe en la base de datos.", this.m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				} catch (FieldOverflowException ex) {
					g_log.Error(ex.Message, ex);
					MessageBox.Show(this.m_fForm, "Uno de los valores que está guardando excede el tamaño especificado en la base de datos.", this.m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				} catch (SecurityException ex) {
					g_log.Error(ex.Message, ex);
					MessageBox.Show(this.m_fForm, "El usuario no tiene suficientes permisos para realizar la operación requerida.", this.m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				} catch (StorageException ex) {
					g_log.Error(ex.Message, ex);
					MessageBox.Show(this.m_fForm, "Error contactando la base de datos.", this.m_fForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
				
		void bOk_Click(object sender, EventArgs e) {
			g_log.DebugFormat("bOk_Click({0}, {1})", sender, e);
			
			PerformSave(this.Save);
		}
		
		void bAlternate_Click(object sender, EventArgs e) {
			g_log.DebugFormat("bAlternate_Click({0}, {1})", sender, e);
			
			Button bAlternate = sender as Button;
			// A sender that is not a registered Button is ignored.
			if (bAlternate != null && m_alternateButtons.ContainsKey(bAlternate)) {
				SaveDelegate save = m_alternateButtons[bAlternate];
				
				PerformSave(save);
			}
		}
	}
}
