using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolleTor.Garnet.WinForms
{
    [
    Designer("System.Windows.Forms.Design.DataGridViewComboBoxColumnDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class DataGridViewNumericComboBoxColumn : DataGridViewComboBoxColumn
    {
        public DataGridViewNumericComboBoxColumn()
            : base()
        {
            // The template must be created here, because the CellTemplate setter rejects any other
            // cell type.
            this.CellTemplate = new DataGridViewNumericComboBoxCell();
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Any cell type other than DataGridViewNumericComboBoxCell, including null, is
                // rejected. Mono's DataGridViewComboBoxColumn constructor sets its own template
                // through this property, before this class's constructor replaces it, so that
                // first one, given while there is none yet, passes.
                if (!(value is DataGridViewNumericComboBoxCell) && base.CellTemplate != null)
                {
                    throw new ArgumentException("CellTemplate");
                }
                base.CellTemplate = value;
            }
        }
    }
}
