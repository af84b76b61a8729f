/*
 * Checks the Garnet WinForms controls by showing them on a form and driving them through mouse and
 * key events, designer verbs, property changes and rendered pixels. Show puts controls on a new
 * shown form and pumps its messages, and PixelOf renders a control to a bitmap to read one colour.
 * The grid editing tests run under InGermanUnderEnglish, so decimal separators and date patterns
 * follow German rules. Some of them set up editing controls by hand to fit how Mono's grid cells
 * create theirs. The loading message test runs its own message loop with a watchdog timer that
 * closes the form if the expected texts never arrive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using SolleTor.Garnet.WinForms;
using Xunit;

namespace Tests.WinForms
{
    public class ControlTests
    {
        /// <summary>
        /// A tab strip that a test clicks with the mouse events that a user's click raises.
        /// </summary>
        class ClickableTabStrip : TabStrip
        {
            /// <summary>
            /// Raises move, down and up in that order at one point, the move first, as a real
            /// pointer would, so the strip sees the pointer over the item before the press.
            /// </summary>
            public void Click(ToolStripItem item)
            {
                // The item's centre in strip coordinates; an item at X 10 with width 40 gives x
                // 30.
                Point centre = new Point(item.Bounds.X + item.Width / 2, item.Bounds.Y + item.Height / 2);
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, centre.X, centre.Y, 0));
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, centre.X, centre.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, centre.X, centre.Y, 0));
            }
        }

        /// <summary>
        /// Callers dispose the returned form, which also disposes the controls on it.
        /// </summary>
        static Form Show(params Control[] controls)
        {
            Form form = new Form();
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// The point is in control coordinates; the whole control is drawn into a bitmap of its
        /// size, which is disposed after the one pixel is read.
        /// </summary>
        static Color PixelOf(Control control, Point point)
        {
            using (Bitmap image = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(image, new Rectangle(Point.Empty, control.Size));
                return image.GetPixel(point.X, point.Y);
            }
        }

        [Fact]
        public void TabStripSelectsTheFirstTabThenTheClickedOrIndexedOne()
        {
            TabStripButton first = new TabStripButton("First"), second = new TabStripButton("Second");
            ClickableTabStrip strip = new ClickableTabStrip();
            strip.Items.Add(first);
            strip.Items.Add(second);
            using (Show(strip))
            {
                // The first tab is selected without any click.
                Assert.Same(first, strip.SelectedTab);
                // The handlers are attached after the initial selection, so it is not counted.
                int changes = 0, clicks = 0;
                strip.SelectedIndexChanged += delegate { changes++; };
                strip.ItemClicked += delegate { clicks++; };

                strip.Click(second);
                Assert.Same(second, strip.SelectedTab);
                Assert.Equal(1, strip.SelectedIndex);
                Assert.Equal(1, changes);
                // The selected tab is painted ControlLightLight and the other tab Control, sampled
                // 3 pixels inside each tab's corner.
                Assert.Equal(SystemColors.ControlLightLight.ToArgb(), PixelOf(strip, second.Bounds.Location + new Size(3, 3)).ToArgb());
                Assert.Equal(SystemColors.Control.ToArgb(), PixelOf(strip, first.Bounds.Location + new Size(3, 3)).ToArgb());
                // Clicking the tab that is already selected raises ItemClicked again but not
                // SelectedIndexChanged.
                strip.Click(second);
                Assert.Equal(1, changes);
                Assert.Equal(2, clicks);

                // Setting the index selects the tab and raises the change event like a click does.
                strip.SelectedIndex = 0;
                Assert.Same(first, strip.SelectedTab);
                Assert.Equal(2, changes);

                // The index follows the selected tab when tabs are inserted or removed before it.
                strip.Items.Insert(0, new TabStripButton("Zero"));
                Assert.Equal(1, strip.SelectedIndex);
                strip.Items.RemoveAt(0);
                Assert.Equal(0, strip.SelectedIndex);
            }
        }

        [Fact]
        public void TabStripVerbsAddAndRemoveTabsOnADesignSurface()
        {
            using (DesignSurface surface = new DesignSurface(typeof(Form)))
            {
                // The designer host creates the strip as a sited component, so its designer and
                // verbs are available.
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                TabStrip strip = (TabStrip)host.CreateComponent(typeof(TabStrip));
                Assert.NotNull(strip.Site);
                DesignerVerbCollection verbs = host.GetDesigner(strip).Verbs;
                DesignerVerb addTab = null, removeTab = null;
                foreach (DesignerVerb verb in verbs)
                {
                    // The verbs are found by their text.
                    if (verb.Text == "Add Tab") addTab = verb;
                    if (verb.Text == "Remove Tab") removeTab = verb;
                }

                addTab.Invoke();
                addTab.Invoke();
                Assert.Equal(2, strip.Items.Count);
                // A tab added by the verb is a TabStripButton whose text matches its component
                // name, and it is registered in the designer's container.
                TabStripButton added = Assert.IsType<TabStripButton>(strip.Items[0]);
                Assert.Equal(added.Name, added.Text);
                Assert.Contains(added, host.Container.Components.Cast<IComponent>());

                addTab.Invoke();
                ToolStripItem third = strip.Items[2];
                // Selects the middle tab; Remove Tab removes the selected tab, and the selection
                // moves to the first tab at index 0.
                strip.SelectedIndex = 1;
                removeTab.Invoke();
                Assert.Equal(new[] { added, third }, strip.Items.Cast<ToolStripItem>());
                Assert.Same(added, strip.SelectedTab);
                Assert.Equal(0, strip.SelectedIndex);
                // This removes the now selected first tab, which also leaves the container.
                removeTab.Invoke();
                Assert.Equal(1, strip.Items.Count);
                Assert.DoesNotContain(added, host.Container.Components.Cast<IComponent>());

                // Removing the last tab leaves nothing selected, and adding to an empty strip
                // selects the new tab.
                removeTab.Invoke();
                Assert.Empty(strip.Items);
                Assert.Null(strip.SelectedTab);
                addTab.Invoke();
                Assert.Same(strip.Items[0], strip.SelectedTab);
            }
        }

        [Fact]
        public void TabControlPaintsThemedTopAndBottomTabs()
        {
            // Visual styles are switched on and checked first, since the test covers the themed
            // painting path.
            Application.EnableVisualStyles();
            Assert.True(Application.RenderWithVisualStyles);
            SolleTor.Garnet.WinForms.TabControl tabs = new SolleTor.Garnet.WinForms.TabControl();
            tabs.TabPages.Add("One");
            tabs.TabPages.Add("Two");
            // Side alignment forces fixed-size tabs; clearing it afterwards must restore Normal
            // sizing.
            tabs.SideAligned = true;
            Assert.Equal(TabSizeMode.Fixed, tabs.SizeMode);
            using (Show(tabs))
            {
                foreach (TabAlignment alignment in new[] { TabAlignment.Top, TabAlignment.Bottom })
                {
                    tabs.Alignment = alignment;
                    Application.DoEvents();
                    Rectangle tab = tabs.GetTabRect(1);
                    // For both alignments the centre of the second tab must be drawn in a colour
                    // other than the control's background.
                    Assert.NotEqual(tabs.BackColor.ToArgb(), PixelOf(tabs, tab.Location + new Size(tab.Width / 2, tab.Height / 2)).ToArgb());
                }
            }
            tabs.SideAligned = false;
            Assert.Equal(TabSizeMode.Normal, tabs.SizeMode);
        }

        [Fact]
        public void DateTimePickerShowsTheCulturePatternOfItsFormat()
        {
            // The invariant UI culture makes the expected texts independent of the machine's
            // language settings.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            SolleTor.Garnet.WinForms.DateTimePicker picker = new SolleTor.Garnet.WinForms.DateTimePicker();
            picker.Value = new DateTime(2024, 3, 9, 14, 5, 0);
            int formatChanges = 0;
            picker.FormatChanged += delegate { formatChanges++; };
            using (Show(picker))
            {
                // The default format shows the long date; Short and Time then switch the text, and
                // Time shows hours and minutes in 24-hour form.
                Assert.Equal("Saturday, 09 March 2024", picker.Text);
                picker.Format = DateTimePickerFormat.Short;
                Assert.Equal("03/09/2024", picker.Text);
                picker.Format = DateTimePickerFormat.Time;
                Assert.Equal("14:05", picker.Text);
                // Setting a custom pattern alone does not change the text until the format itself
                // becomes Custom.
                picker.CustomFormat = "yyyy-MM";
                Assert.Equal("14:05", picker.Text);
                picker.Format = DateTimePickerFormat.Custom;
                Assert.Equal("2024-03", picker.Text);
                // Counts only the three Format assignments; the CustomFormat change does not raise
                // FormatChanged.
                Assert.Equal(3, formatChanges);
            }
        }

        /// <summary>
        /// Runs the test with regional settings that differ from the display language: German
        /// numbers and dates under an English user interface.
        /// </summary>
        static void InGermanUnderEnglish(Action test)
        {
            // Both cultures are saved and restored in finally, even when the test fails, so they
            // do not carry over into other tests on the same thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                test();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        /// <summary>
        /// Without the new-row line the grid has exactly one row, and making its only cell current
        /// lets BeginEdit edit it.
        /// </summary>
        static DataGridView Grid(DataGridViewColumn column, object value)
        {
            DataGridView grid = new DataGridView();
            grid.AllowUserToAddRows = false;
            grid.Columns.Add(column);
            grid.Rows.Add(value);
            grid.CurrentCell = grid[0, 0];
            return grid;
        }

        // Mono's DataGridViewTextBoxCell.InitializeEditingControl puts a text box of its own in
        // place of the EditType control of the date and numeric cells, so the date editing control
        // is tried here as the cell would set it up.
        [Fact]
        public void DateTimePickerEditingControlShowsTheCellDateAndMarksItDirty()
        {
            InGermanUnderEnglish(DateTimePickerEditingControlShowsTheCellDate);
        }

        static void DateTimePickerEditingControlShowsTheCellDate()
        {
            DataGridView empty = Grid(new DataGridViewColumn(new DataGridViewDateTimePickerCell()), null);
            using (Show(empty))
            {
                // A cell with no date can be edited.
                Assert.True(empty.BeginEdit(false));
            }
            DataGridViewColumn column = new DataGridViewColumn(new DataGridViewDateTimePickerCell());
            DataGridView grid = Grid(column, new DateTime(2024, 3, 9));
            using (Show(grid))
            {
                // The editing control is wired up by hand: attached to the grid, given the cell's
                // inherited style, and given the cell's value.
                DataGridViewDateTimePickerEditingControl picker = new DataGridViewDateTimePickerEditingControl();
                picker.EditingControlDataGridView = grid;
                picker.ApplyCellStyleToEditingControl(grid[0, 0].InheritedStyle);
                picker.Value = (DateTime)grid[0, 0].Value;
                grid.Controls.Add(picker);
                // The text follows the German day.month.year pattern, not the English UI culture.
                Assert.Equal("09.03.2024", picker.Text);

                // Cleared first so the assertion shows that the value change alone marks the
                // control dirty.
                picker.EditingControlValueChanged = false;
                picker.Value = new DateTime(2025, 11, 5);
                Assert.True(picker.EditingControlValueChanged);
                // The formatted value must parse back through the cell to the same date.
                Assert.Equal(new DateTime(2025, 11, 5), grid[0, 0].ParseFormattedValue(picker.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Commit), grid[0, 0].InheritedStyle, null, null));
            }
        }

        [Fact]
        public void NumericEditingControlAcceptsOnlyNumbersAndOffersItsButton()
        {
            InGermanUnderEnglish(NumericEditingControlAcceptsOnlyNumbers);
        }

        static void NumericEditingControlAcceptsOnlyNumbers()
        {
            DataGridViewNumericColumn first = new DataGridViewNumericColumn();
            // Shows the editor's button, whose clicks the column forwards with the button as
            // sender.
            first.DisplayButton = true;
            object clicked = null;
            first.ButtonClick += delegate(object sender, EventArgs e) { clicked = sender; };
            DataGridView grid = Grid(first, "12");
            // A second numeric column without an injected editor, used at the end of the test.
            grid.Columns.Add(new DataGridViewNumericColumn());
            // Mono's text box cell edits with the text box in its field editingControl, so the
            // first cell is given its numeric editing control there.
            DataGridViewNumericEditingControl editor = new DataGridViewNumericEditingControl();
            // The field is private in Mono's DataGridViewTextBoxCell, so reflection sets it on the
            // first cell only.
            typeof(DataGridViewTextBoxCell).GetField("editingControl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid[0, 0], editor);
            using (Show(grid))
            {
                Assert.True(grid.BeginEdit(false));
                Assert.Same(editor, grid.EditingControl);
                Assert.True(editor.DisplayButton);
                // Press is true when the key is kept: digits, backspace and the German decimal
                // comma are kept; letters, minus and period are refused.
                Assert.True(Ui.Press(editor, '7'));
                Assert.True(Ui.Press(editor, '\b'));
                Assert.False(Ui.Press(editor, 'a'));
                Assert.False(Ui.Press(editor, '-'));
                Assert.False(Ui.Press(editor, '.'));
                Assert.True(Ui.Press(editor, ','));
                editor.Text = "1,5";
                // Once the text holds a comma, a second one is refused.
                Assert.False(Ui.Press(editor, ','));

                // Empty or non-numeric text falls back to "0".
                editor.Text = "";
                Assert.Equal("0", editor.Text);
                editor.Text = "abc";
                Assert.Equal("0", editor.Text);

                // The button is the editor's first child control.
                Button button = Assert.IsType<Button>(editor.Controls[0]);
                button.PerformClick();
                Assert.Same(button, clicked);

                // The other cell is edited with Mono's own text box.
                grid.EndEdit();
                // The test only expects editing to start for the plain numeric cell.
                grid.CurrentCell = grid[1, 0];
                Assert.True(grid.BeginEdit(false));
            }
        }

        [Fact]
        public void NumericComboBoxColumnKeepsItsTemplateAndIsEditedWithNumbersOnly()
        {
            InGermanUnderEnglish(NumericComboBoxColumnIsEditedWithNumbersOnly);
        }

        static void NumericComboBoxColumnIsEditedWithNumbersOnly()
        {
            DataGridViewNumericComboBoxColumn column = new DataGridViewNumericComboBoxColumn();
            Assert.IsType<DataGridViewNumericComboBoxCell>(column.CellTemplate);
            // The template must stay a numeric combo box cell: a plain combo box cell or null is
            // rejected.
            Assert.Throws<ArgumentException>(() => column.CellTemplate = new DataGridViewComboBoxCell());
            Assert.Throws<ArgumentException>(() => column.CellTemplate = null);
            column.Items.Add("0");
            column.Items.Add("1");
            DataGridView grid = Grid(column, "1");
            using (Show(grid))
            {
                // Mono ends a grid's first edit at once: it creates the grid's binding context then,
                // and the rebinding ends the edit. The edits after it stay open.
                grid.BeginEdit(false);
                // This second BeginEdit is the one that must leave the editor open.
                Assert.True(grid.BeginEdit(false));
                DataGridViewNumericComboBoxEditingControl editor = Assert.IsType<DataGridViewNumericComboBoxEditingControl>(grid.EditingControl);
                // As in the numeric editor, digits and the German comma are kept, and letters and
                // the period are refused.
                Assert.True(Ui.Press(editor, '3'));
                Assert.False(Ui.Press(editor, 'x'));
                Assert.False(Ui.Press(editor, '.'));
                Assert.True(Ui.Press(editor, ','));

                // Non-numeric text becomes "0", and an empty text is committed as "0".
                editor.Text = "1";
                editor.Text = "abc";
                Assert.Equal("0", editor.Text);
                editor.Text = "";
                Assert.Equal("0", editor.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Commit));
            }
        }

        [Fact]
        public void LoadingMessageFormRotatesItsMessagesAndHidesOnClick()
        {
            // Shown by a message loop of its own: Mono's timers don't tick for Application.DoEvents
            // on the other threads that xunit runs tests on.
            using (LoadingMessageForm form = new LoadingMessageForm())
            using (System.Threading.Timer watchdog = new System.Threading.Timer(state => form.BeginInvoke((Action)form.Close), null, 10000, Timeout.Infinite))
            {
                // Short interval in milliseconds so the five texts arrive quickly.
                form.Interval = 50;
                Label message = (Label)form.Controls[0];
                List<string> shown = new List<string>();
                bool hidden = false;
                // Each text change is recorded; the test expects the default text first, then the
                // messages in turn, wrapping from the last back to the first.
                message.TextChanged += delegate
                {
                    shown.Add(message.Text);
                    form.LoadingMessages = new[] { "one", "two", "three" };
                    if (shown.Count == 5)
                    {
                        // After the fifth text, a click on the label must hide the form;
                        // visibility is read before Close so the hide is what gets checked.
                        Ui.Click(message);
                        hidden = !form.Visible;
                        form.Close();
                    }
                };
                Application.Run(form);
                Assert.Equal(new[] { "Cargando...", "two", "three", "one", "two" }, shown);
                Assert.True(hidden);
            }
        }
    }
}
