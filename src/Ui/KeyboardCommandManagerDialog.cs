/*
 * Subclass of the Janus keyboard-customization form that only renames, resizes and relabels
 * inherited controls with Polish captions. The layout changes sit between grpDescription's
 * BeginInit and EndInit.
 */
using Janus.Windows.UI.CommandBars;

namespace PelveVia.Ui
{
    public class KeyboardCommandManagerDialog : CustomizeKeyboardForm
    {
        private System.ComponentModel.IContainer components;

        public KeyboardCommandManagerDialog()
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
            this.grpDescription.BeginInit();
            // 
            // cboShortcuts
            // 
            this.cboShortcuts.Name = "cboShortcuts";
            this.cboShortcuts.Size = new System.Drawing.Size(196, 20);
            // 
            // btnAssign
            // 
            this.btnAssign.Name = "btnAssign";
            this.btnAssign.Text = "&Przypisz";
            // 
            // btnRemove
            // 
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Text = "&Usuń";
            // 
            // btnReset
            // 
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(108, 23);
            this.btnReset.Text = "Resetuj wszystkie...";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(284, 336);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "Zamknij";
            // 
            // lblAssigned
            // 
            this.lblAssigned.Name = "lblAssigned";
            this.lblAssigned.Size = new System.Drawing.Size(127, 16);
            this.lblAssigned.Text = "Aktualnie przypisany do:";
            // 
            // lblAssignedTo
            // 
            this.lblAssignedTo.Name = "lblAssignedTo";
            // 
            // lbCommands
            // 
            this.lbCommands.Name = "lbCommands";
            this.lbCommands.Size = new System.Drawing.Size(196, 95);
            // 
            // lbCategories
            // 
            this.lbCategories.Name = "lbCategories";
            // 
            // lblInfo1
            // 
            this.lblInfo1.Name = "lblInfo1";
            this.lblInfo1.Size = new System.Drawing.Size(97, 16);
            this.lblInfo1.Text = "Wybierz polecenie";
            // 
            // lblInfo2
            // 
            this.lblInfo2.Name = "lblInfo2";
            this.lblInfo2.Size = new System.Drawing.Size(68, 16);
            this.lblInfo2.Text = "Określ skrót:";
            // 
            // lbCurrentShortcut
            // 
            this.lbCurrentShortcut.Name = "lbCurrentShortcut";
            // 
            // grpDescription
            // 
            this.grpDescription.Name = "grpDescription";
            this.grpDescription.Size = new System.Drawing.Size(344, 60);
            this.grpDescription.Text = "Opis";
            // 
            // lblDescription
            // 
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(328, 40);
            // 
            // lblCategories
            // 
            this.lblCategories.Name = "lblCategories";
            this.lblCategories.Size = new System.Drawing.Size(56, 16);
            this.lblCategories.Text = "&Kategorie:";
            // 
            // lblCommands
            // 
            this.lblCommands.Name = "lblCommands";
            this.lblCommands.Size = new System.Drawing.Size(57, 16);
            this.lblCommands.Text = "Polecenia:";
            // 
            // lblCurrentShortcut
            // 
            this.lblCurrentShortcut.Name = "lblCurrentShortcut";
            this.lblCurrentShortcut.Size = new System.Drawing.Size(78, 16);
            this.lblCurrentShortcut.Text = "Aktualny skrót:";
            // 
            // lblNewShortcut
            // 
            this.lblNewShortcut.Name = "lblNewShortcut";
            this.lblNewShortcut.Size = new System.Drawing.Size(105, 16);
            this.lblNewShortcut.Text = "Wybierz nowy skrót:";
            // 
            // KeyboardCommandManagerDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(366, 368);
            this.Name = "KeyboardCommandManagerDialog";
            this.Text = "Dostosuj skróty";
            this.grpDescription.EndInit();
        }
    }
}
