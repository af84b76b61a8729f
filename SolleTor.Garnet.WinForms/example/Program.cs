using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SolleTor.Garnet.Data;
using SolleTor.Garnet.WinForms.Behaviors;

/// <summary>
/// An entity of the example: a country and the region it lies in.
/// </summary>
public class Country : EditableEntity
{
    public string Name { get; set; }
    public string Region { get; set; }
}

/// <summary>
/// A form that edits an in-memory list of countries with ComboBoxFormBehavior.
/// </summary>
static class Program
{
    /// <summary>
    /// This list is the whole store. The loader copies it into a new BindingList, so the form's
    /// list can be dropped and reloaded while the Country objects stay shared with it.
    /// </summary>
    static readonly List<Country> g_countries = new List<Country>
    {
        new Country { Name = "Chile", Region = "South America" },
        new Country { Name = "Mexico", Region = "North America" },
    };

    /// <summary>
    /// Windows Forms needs a single-threaded apartment for its controls and dialogs.
    /// </summary>
    [STAThread]
    static void Main()
    {
        Form form = new Form { Text = "Countries", Width = 360, Height = 170 };
        BindingSource countries = new BindingSource();
        ComboBox list = new ComboBox { DataSource = countries, DisplayMember = "Name", DropDownStyle = ComboBoxStyle.DropDownList, Left = 90, Top = 35, Width = 220 };
        TextBox name = new TextBox { Left = 90, Top = 65, Width = 220 };
        ComboBox region = new ComboBox { Left = 90, Top = 95, Width = 220 };
        region.Items.AddRange(new object[] { "North America", "South America", "Europe" });
        // OnPropertyChanged writes each keystroke into the entity, so the entity holds the name
        // typed so far without the box losing focus.
        name.DataBindings.Add("Text", countries, "Name", false, DataSourceUpdateMode.OnPropertyChanged);
        region.DataBindings.Add("Text", countries, "Region");
        ToolStripButton bNew = new ToolStripButton("New"), bOpen = new ToolStripButton("Open"), bSave = new ToolStripButton("Save"),
            bCancel = new ToolStripButton("Cancel"), bDelete = new ToolStripButton("Delete");
        ToolStrip toolStrip = new ToolStrip();
        toolStrip.Items.AddRange(new ToolStripItem[] { bNew, bOpen, bSave, bCancel, bDelete });
        form.Controls.AddRange(new Control[] {
            new Label { Text = "Country", Left = 10, Width = 70, Top = 38 }, list,
            new Label { Text = "Name", Left = 10, Width = 70, Top = 68 }, name,
            new Label { Text = "Region", Left = 10, Width = 70, Top = 98 }, region,
            toolStrip });

        // The arguments are the loader, validator, saver and deleter, then the form, its binding
        // source, the error provider, the record picker and the New, Open, Save, Cancel and Delete
        // buttons in that order. The saver adds only a new country, because an edited one is
        // already in the list.
        ComboBoxFormBehavior<Country> behavior = new ComboBoxFormBehavior<Country>(
            () => new BindingList<Country>(new List<Country>(g_countries)),
            country => !string.IsNullOrEmpty(country.Name),
            country => { if (!g_countries.Contains(country)) g_countries.Add(country); return true; },
            country => g_countries.Remove(country),
            form, countries, new ErrorProvider(), list, bNew, bOpen, bSave, bCancel, bDelete);
        behavior.AddValidatedControl(name);
        behavior.AddComboBox(region, "Region");

        Application.Run(form);
    }
}
