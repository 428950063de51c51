/*
 * Subclass of the Janus command-bar naming form that sets Polish captions, names and sizes on the
 * inherited OK, cancel, label and text-box controls.
 */
using Janus.Windows.UI.CommandBars;

namespace PelveVia.Ui
{
    public class NameToolBarForm : NameCommandBarForm
    {
        private System.ComponentModel.IContainer components;

        public NameToolBarForm()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOK.Name = "btnOK";
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Anuluj";
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 16);
            this.label1.Text = "&Nazwa paska:";
            this.txtName.Name = "txtName";
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(264, 76);
            this.Name = "NewCommandBarForm";
            this.Text = "Nowy pasek";
        }
    }
}
