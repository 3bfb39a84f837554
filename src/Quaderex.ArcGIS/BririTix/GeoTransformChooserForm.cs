/*
 * Modal dialog with a drop-down of transformations and OK and Cancel buttons. The caller fills the
 * list and reads cbTransformations afterwards. The label's text is never set in this class.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;

namespace BririTix
{
    /// <summary>
    /// Dialog that lets the user choose one geographic transformation for the data frame's
    /// coordinate system; the choice is the combo box's SelectedValue.
    /// </summary>
    class GeoTransformChooserForm : Form
    {
        internal Label lbDataFrameCRS;
        internal ComboBox cbTransformations;
        /// <summary>
        /// OK and Cancel close the dialog through their DialogResult, with no click handlers. Enter
        /// and Esc press them as AcceptButton and CancelButton.
        /// </summary>
        private Button okButton;
        private Button cancelButton;

        public GeoTransformChooserForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the transformations by name; the first one is selected.
        /// </summary>
        internal void LoadList(List<IGeoTransformation> geoTransList)
        {
            // DisplayMember is set before DataSource so the items show their Name from the first
            // binding.
            cbTransformations.DisplayMember = "Name";
            cbTransformations.DataSource = geoTransList;
        }

        private void InitializeComponent()
        {
            this.lbDataFrameCRS = new System.Windows.Forms.Label();
            this.cbTransformations = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbDataFrameCRS
            // 
            this.lbDataFrameCRS.AutoSize = true;
            this.lbDataFrameCRS.Location = new System.Drawing.Point(12, 12);
            this.lbDataFrameCRS.Name = "lbDataFrameCRS";
            // 
            // cbTransformations
            // 
            this.cbTransformations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTransformations.Location = new System.Drawing.Point(12, 36);
            this.cbTransformations.Name = "cbTransformations";
            this.cbTransformations.Size = new System.Drawing.Size(330, 21);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(186, 70);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 27);
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(267, 70);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 27);
            this.cancelButton.Text = "Cancel";
            // 
            // GeoTransformChooserForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(354, 109);
            this.Controls.Add(this.lbDataFrameCRS);
            this.Controls.Add(this.cbTransformations);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GeoTransformChooserForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Geographic transformation";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
