/*
 * Drives the Garnet WinForms behaviors through a small country form the way a user would: it
 * clicks tool strip items and buttons, then checks the bound controls, the in-memory store and the
 * texts of any message boxes shown. Each test builds its controls on the shared form and binding
 * source, over a store of two countries of which Mexico is a system entity. List and Save read and
 * write that store, and setting m_failure makes both throw, so a test can check how a behavior
 * reports each storage exception. Every test disposes the form at its end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SolleTor.Garnet.Data;
using SolleTor.Garnet.Data.Exceptions;
using SolleTor.Garnet.WinForms.Behaviors;
using Xunit;

namespace Tests.WinForms
{
    /// <summary>
    /// A minimal entity for the behaviors; the deletion tests key off IsSystem.
    /// </summary>
    public class Country : EditableEntity, ISystemEditableEntity
    {
        public string Name { get; set; }
        public string Region { get; set; }
        /// <summary>
        /// Mexico sets this, and the load-error test expects every attempt to delete it to be
        /// refused with a message.
        /// </summary>
        public bool IsSystem { get; set; }
        public override string ToString() { return Name; }
    }

    public class BehaviorTests
    {
        /// <summary>
        /// Expected message texts that several tests compare against what the message boxes showed.
        /// </summary>
        const string DatabaseError = "Error contactando la base de datos.";
        const string PermissionError = "El usuario no tiene suficientes permisos para realizar la operación requerida.";

        /// <summary>
        /// Order matters: Chile is at index 0 and Mexico at index 1, and the tests move the binding
        /// position to those indexes.
        /// </summary>
        readonly List<Country> m_store = new List<Country> { new Country { Name = "Chile", Region = "South" }, new Country { Name = "Mexico", Region = "North", IsSystem = true } };
        readonly Form m_form = new Form { Text = "Countries" };
        readonly BindingSource m_source = new BindingSource();
        readonly TextBox m_name = new TextBox();
        readonly ComboBox m_region = new ComboBox();
        readonly ToolStripButton m_new = new ToolStripButton("New"), m_open = new ToolStripButton("Open"), m_save = new ToolStripButton("Save"), m_cancel = new ToolStripButton("Cancel"), m_delete = new ToolStripButton("Delete");
        /// <summary>
        /// When set, List, Save and the available-children loader throw this instead of working.
        /// </summary>
        Exception m_failure;
        /// <summary>
        /// Returned by Save; false means the country is not stored and the save reports failure.
        /// </summary>
        bool m_saves = true;

        /// <summary>
        /// Builds a fresh BindingList over a copy of the store, so changes made directly to m_store
        /// only appear once a behavior reloads.
        /// </summary>
        BindingList<Country> List()
        {
            if (m_failure != null) throw m_failure;
            return new BindingList<Country>(m_store.ToList());
        }

        bool Save(Country country)
        {
            if (m_failure != null) throw m_failure;
            // The Contains check keeps a re-saved existing country from being appended twice; a
            // new country goes to the end of the store.
            if (m_saves && !m_store.Contains(country)) m_store.Add(country);
            return m_saves;
        }

        /// <summary>
        /// The entity list form: a name text box, a region combo box and the five tool strip items.
        /// </summary>
        ComboBoxFormBehavior<Country> EntityListForm()
        {
            // OnPropertyChanged pushes every text change into the current country at once, which
            // is why Cancel must undo an edit already written to the entity.
            m_name.DataBindings.Add("Text", m_source, "Name", false, DataSourceUpdateMode.OnPropertyChanged);
            m_region.DataBindings.Add("Text", m_source, "Region");
            m_region.Items.AddRange(new object[] { "North", "South" });
            m_form.Controls.Add(m_name);
            m_form.Controls.Add(m_region);
            m_form.Controls.Add(new ToolStrip(m_new, m_open, m_save, m_cancel, m_delete));
            // The validator accepts a country only with a non-empty name, and the deleter removes
            // it from the store directly.
            ComboBoxFormBehavior<Country> behavior = new ComboBoxFormBehavior<Country>(List, c => !string.IsNullOrEmpty(c.Name), Save,
                c => m_store.Remove(c), m_form, m_source, new ErrorProvider(), m_name, m_new, m_open, m_save, m_cancel, m_delete);
            behavior.AddValidatedControl(m_name);
            // The first test expects this combo box to switch to the Simple style and to handle
            // the Down key while an entry is being edited.
            behavior.AddComboBox(m_region, "Region");
            return behavior;
        }

        /// <summary>
        /// DoEvents lets the form process its pending messages after showing, so its loading has
        /// run before the test asserts.
        /// </summary>
        void Show()
        {
            m_form.Show();
            Application.DoEvents();
        }

        [Fact]
        public void ComboBoxFormListsAddsEditsCancelsAndDeletes()
        {
            ComboBoxFormBehavior<Country> behavior = EntityListForm();
            Show();
            // After loading, the form is in browse mode: both countries are listed, the name is
            // read-only, and only New, Open and Delete are enabled.
            Assert.Equal(2, m_source.Count);
            Assert.True(m_name.ReadOnly);
            Assert.True(m_open.Enabled && m_delete.Enabled && m_new.Enabled);
            Assert.False(m_save.Enabled || m_cancel.Enabled);

            // New followed by Cancel must discard the blank entry rather than add it.
            m_new.PerformClick();
            m_cancel.PerformClick();
            Assert.Equal(2, m_source.Count);
            m_new.PerformClick();
            Assert.False(m_name.ReadOnly);
            Assert.Equal(ComboBoxStyle.Simple, m_region.DropDownStyle);
            KeyEventArgs down = new KeyEventArgs(Keys.Down);
            // OnKeyDown is protected, so it is invoked through reflection on the region combo box.
            typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(m_region, new object[] { down });
            Assert.True(down.Handled);
            m_name.Text = "Peru";
            m_region.Text = "South";
            m_save.PerformClick();
            // The saved country is appended as the third store item, and the form returns to
            // read-only.
            Assert.Equal(3, m_store.Count);
            Assert.Equal("South", m_store[2].Region);
            Assert.True(m_name.ReadOnly);

            // Opens Chile; the change to its name is written straight into the entity and must be
            // undone by Cancel in both the store and the current item.
            m_source.Position = 0;
            m_open.PerformClick();
            Assert.False(m_name.ReadOnly);
            m_name.Text = "Chili";
            m_cancel.PerformClick();
            Assert.Equal("Chile", m_store[0].Name);
            Assert.Equal("Chile", behavior.Current.Name);

            // Answering No to the confirmation keeps all three countries.
            using (Ui.MessageBoxes answers = new Ui.MessageBoxes(DialogResult.No))
            {
                m_delete.PerformClick();
                Assert.Equal(3, m_store.Count);
            }
            // Answering Yes deletes the current item, Chile at position 0, leaving Mexico and
            // Peru, and exactly one confirmation was shown.
            using (Ui.MessageBoxes answers = new Ui.MessageBoxes(DialogResult.Yes))
            {
                m_delete.PerformClick();
                Assert.Equal(new[] { "¿Está seguro que desea eliminar este elemento?" }, answers.Texts);
            }
            Assert.Equal(new[] { "Mexico", "Peru" }, m_store.Select(c => c.Name));
            Assert.Equal(2, m_source.Count);
            m_form.Dispose();
        }

        [Fact]
        public void ComboBoxFormKeepsEditModeWhenTheEntityIsNotSaved()
        {
            EntityListForm();
            Show();
            m_new.PerformClick();
            // A new entry with an empty name fails validation, so the form stays in edit mode.
            m_save.PerformClick();
            Assert.True(m_save.Enabled);

            m_name.Text = "Peru";
            // Now the name is valid but Save returns false, and the form must still stay editable.
            m_saves = false;
            m_save.PerformClick();
            Assert.True(m_save.Enabled);
            Assert.False(m_name.ReadOnly);
            m_form.Dispose();
        }

        /// <summary>
        /// Pairs each storage exception with the message the form should show; each is passed as
        /// the theory's StorageException parameter, and a plain StorageException gets the general
        /// database message.
        /// </summary>
        public static IEnumerable<object[]> StorageFailures()
        {
            yield return new object[] { new UniqueKeyViolationException("key"), "Ya existe otro elemento con la misma clave en la base de datos." };
            yield return new object[] { new ForeingKeyViolationException("reference"), "El elemento que está guardando hace referencia a un registro que no existe en la base de datos." };
            yield return new object[] { new FieldOverflowException("size"), "Uno de los valores que está guardando excede el tamaño especificado en la base de datos." };
            yield return new object[] { new SecurityException("denied"), PermissionError };
            yield return new object[] { new StorageException("down"), DatabaseError };
        }

        [Theory]
        [MemberData(nameof(StorageFailures))]
        public void ComboBoxFormShowsWhyASaveFailed(StorageException failure, string message)
        {
            EntityListForm();
            Show();
            m_new.PerformClick();
            m_name.Text = "Peru";
            // Set only after the new entry is filled in, so the exception comes from the save
            // itself.
            m_failure = failure;
            using (Ui.MessageBoxes answers = new Ui.MessageBoxes(DialogResult.OK))
            {
                m_save.PerformClick();
                Assert.Equal(new[] { message }, answers.Texts);
            }
            // A failed save leaves the form in edit mode.
            Assert.True(m_save.Enabled);
            m_form.Dispose();
        }

        [Fact]
        public void ComboBoxFormShowsLoadErrorsAndRefusesSystemEntities()
        {
            EntityListForm();
            // Set after the behavior is built but before Show, so the test expects the permission
            // message from the load when the form is shown.
            m_failure = new SecurityException("denied");
            using (Ui.MessageBoxes answers = new Ui.MessageBoxes(DialogResult.OK))
            {
                Show();
                m_failure = new StorageException("down");
                // The test expects this cancel to reload and report the database error, and the
                // next one, with no failure, to add no message.
                m_cancel.PerformClick();
                m_failure = null;
                m_cancel.PerformClick();
                // Position 1 is Mexico, a system entity, so both deletes show the refusal instead
                // of a confirmation, and the store keeps both countries.
                m_source.Position = 1;
                m_delete.PerformClick();
                m_delete.PerformClick();
                Assert.Equal(new[] { PermissionError, DatabaseError, "Este elemento es requerido por el sistema y no puede ser eliminado.", "Este elemento es requerido por el sistema y no puede ser eliminado." }, answers.Texts);
            }
            Assert.Equal(2, m_store.Count);
            m_form.Dispose();
        }

        [Fact]
        public void ListBoxSelectionReloadsWithTheMasterAndMovesItems()
        {
            // Each country's name keys three available children and an initially empty selected
            // list; the behavior reads these for the current master.
            Dictionary<string, BindingList<string>> available = new Dictionary<string, BindingList<string>>(), selected = new Dictionary<string, BindingList<string>>();
            foreach (Country country in m_store)
            {
                available[country.Name] = new BindingList<string> { country.Name + " 1", country.Name + " 2", country.Name + " 3" };
                selected[country.Name] = new BindingList<string>();
            }
            BindingSource bsAvailable = new BindingSource(), bsSelected = new BindingSource();
            ListBox lbAvailable = new ListBox { DataSource = bsAvailable }, lbSelected = new ListBox { DataSource = bsSelected };
            Button add = new Button(), remove = new Button(), addAll = new Button(), removeAll = new Button();
            m_form.Controls.AddRange(new Control[] { lbAvailable, lbSelected, add, remove, addAll, removeAll });
            ListBoxSelectionBehavior<Country, string> behavior = new ListBoxSelectionBehavior<Country, string>(
                c => { if (m_failure != null) throw m_failure; return available[c.Name]; }, c => selected[c.Name], m_form, m_source, bsAvailable, bsSelected, lbAvailable, lbSelected);
            behavior.SetupMoveSelectedButtons(add, remove);
            behavior.SetupMoveAllButtons(addAll, removeAll);
            // The master list is bound after the behavior is set up, and the test expects Chile's
            // children once the form is shown.
            m_source.DataSource = List();
            Show();
            Assert.Equal(new[] { "Chile 1", "Chile 2", "Chile 3" }, behavior.AvailableChildren);

            lbAvailable.ClearSelected();
            // Moving items 0 and 2 leaves the middle one and moves the other two in their original
            // order.
            lbAvailable.SetSelected(0, true);
            lbAvailable.SetSelected(2, true);
            add.PerformClick();
            Assert.Equal(new[] { "Chile 2" }, behavior.AvailableChildren);
            Assert.Equal(new[] { "Chile 1", "Chile 3" }, behavior.SelectedChildren);
            addAll.PerformClick();
            Assert.Empty(available["Chile"]);
            lbSelected.ClearSelected();
            // After Add All the selected list is Chile 1, Chile 3, Chile 2, so index 0 removes
            // Chile 1 back to the available list.
            lbSelected.SetSelected(0, true);
            remove.PerformClick();
            Assert.Equal(new[] { "Chile 1" }, available["Chile"]);
            removeAll.PerformClick();
            Assert.Equal(3, available["Chile"].Count);

            // Moving the master to Mexico must reload both lists for it.
            m_source.Position = 1;
            Assert.Equal(new[] { "Mexico 1", "Mexico 2", "Mexico 3" }, behavior.AvailableChildren);
            m_failure = new StorageException("down");
            using (Ui.MessageBoxes answers = new Ui.MessageBoxes(DialogResult.OK))
            {
                m_source.Position = 0;
                // Distinct().Single() lets the database error be shown more than once but requires
                // it to be the only message.
                Assert.Equal(DatabaseError, answers.Texts.Distinct().Single());
            }
            m_form.Dispose();
        }

        [Fact]
        public void PropertiesEditorSavesAndClosesOnlyWhenTheSaveSucceeds()
        {
            Country country = new Country { Name = "Chile" };
            Button ok = new Button(), saveAsNew = new Button();
            m_form.Controls.AddRange(new Control[] { m_name, ok, saveAsNew });
            m_name.DataBindings.Add("Text", m_source, "Name", false, DataSourceUpdateMode.OnPropertyChanged);
            List<string> saved = new List<string>();
            // The OK saver records each call before calling Save, so a call still counts when Save
            // then throws or returns false.
            PropertiesEditorFormBehavior<Country> behavior = new PropertiesEditorFormBehavior<Country>(country, c => c.Name != "", c => { saved.Add("ok " + c.Name); return Save(c); }, m_form, m_source);
            behavior.AddButton(ok);
            behavior.AddButton(saveAsNew, c => { saved.Add("new " + c.Name); return true; });
            Show();

            // An empty name fails validation, so this OK never reaches the saver.
            m_name.Text = "";
            ok.PerformClick();
            m_saves = false;
            m_name.Text = "Chili";
            // Save returns false here, so the form must stay open.
            ok.PerformClick();
            Assert.Equal(DialogResult.None, m_form.DialogResult);
            m_failure = new FieldOverflowException("size");
            using (Ui.MessageBoxes answers = new Ui.MessageBoxes(DialogResult.OK))
            {
                // The saver is called and throws, and the form shows the overflow message and
                // stays open; this is the second OK Chili entry.
                ok.PerformClick();
                Assert.Equal(new[] { "Uno de los valores que está guardando excede el tamaño especificado en la base de datos." }, answers.Texts);
            }
            Assert.Equal(DialogResult.None, m_form.DialogResult);
            // The second button's own saver returns true, so the form closes with OK.
            saveAsNew.PerformClick();
            Assert.Equal(DialogResult.OK, m_form.DialogResult);
            Assert.Equal(new[] { "ok Chili", "ok Chili", "new Chili" }, saved);
            m_form.Dispose();
        }

        [Fact]
        public void ReferenceComboBoxSelectsTheFirstAndReloadsAfterTheAdminForm()
        {
            ComboBox reference = new ComboBox { DataSource = m_source, DropDownStyle = ComboBoxStyle.DropDownList };
            Button admin = new Button();
            m_form.Controls.AddRange(new Control[] { reference, admin });
            Show();
            // By default, building the behavior loads the list and selects the first country.
            ReferenceComboBoxBehaviour<Country> behavior = new ReferenceComboBoxBehaviour<Country>(List, m_form, m_source, reference);
            Assert.Equal(0, reference.SelectedIndex);
            // Passing false leaves the combo box with no selection.
            new ReferenceComboBoxBehaviour<Country>(List, m_form, m_source, reference, false);
            Assert.Equal(-1, reference.SelectedIndex);

            behavior.AddAdminFormLauncher(admin, () =>
            {
                Form adminForm = new Form();
                // The admin form adds Peru to the store and closes itself once shown; the test
                // expects the launcher to reload the list afterwards and select the first item
                // again.
                adminForm.Shown += delegate { m_store.Add(new Country { Name = "Peru" }); adminForm.Close(); };
                return adminForm;
            });
            admin.PerformClick();
            Assert.Equal(new[] { "Chile", "Mexico", "Peru" }, reference.Items.Cast<Country>().Select(c => c.Name));
            Assert.Equal(0, reference.SelectedIndex);

            m_store.Clear();
            // Reloading an empty store leaves nothing selected.
            behavior.UpdateList();
            Assert.Equal(-1, reference.SelectedIndex);
            m_form.Dispose();
        }
    }
}
