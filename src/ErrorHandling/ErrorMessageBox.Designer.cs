namespace PelveVia.ErrorHandling
{
    partial class ErrorMessageBox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorMessageBox));
            this.message = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lbSendToTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uiShowDetails = new Janus.Windows.EditControls.UIButton();
            this.uiSend = new Janus.Windows.EditControls.UIButton();
            this.uiCancel = new Janus.Windows.EditControls.UIButton();
            this.uiMainGroup = new Janus.Windows.EditControls.UIGroupBox();
            this.uiMsgGroup = new Janus.Windows.EditControls.UIGroupBox();
            this.uiCusMessage = new Janus.Windows.GridEX.EditControls.EditBox();
            this.uiContactGroup = new Janus.Windows.EditControls.UIGroupBox();
            this.uiTextContact = new Janus.Windows.GridEX.EditControls.EditBox();
            this.uiGroupDetails = new Janus.Windows.EditControls.UIGroupBox();
            this.uiDevMessage = new Janus.Windows.GridEX.EditControls.EditBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiMainGroup)).BeginInit();
            this.uiMainGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiMsgGroup)).BeginInit();
            this.uiMsgGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiContactGroup)).BeginInit();
            this.uiContactGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupDetails)).BeginInit();
            this.uiGroupDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // message
            // 
            this.message.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.message.BackColor = System.Drawing.Color.FromArgb(230, 235, 235);
            this.message.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.message.Cursor = System.Windows.Forms.Cursors.Default;
            this.message.ForeColor = System.Drawing.SystemColors.ControlText;
            this.message.Location = new System.Drawing.Point(8, 16);
            this.message.Multiline = true;
            this.message.Name = "message";
            this.message.ReadOnly = true;
            this.message.Size = new System.Drawing.Size(440, 40);
            this.message.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 24);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // lbSendToTitle
            // 
            this.lbSendToTitle.BackColor = System.Drawing.Color.FromArgb(230, 235, 235);
            this.lbSendToTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbSendToTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbSendToTitle.Location = new System.Drawing.Point(72, 80);
            this.lbSendToTitle.Name = "lbSendToTitle";
            this.lbSendToTitle.Size = new System.Drawing.Size(440, 16);
            this.lbSendToTitle.TabIndex = 7;
            this.lbSendToTitle.Text = "Przekaż informacje o tym problemie firmie Velletec Software.";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(230, 235, 235);
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Location = new System.Drawing.Point(72, 96);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(440, 32);
            this.label2.TabIndex = 8;
            this.label2.Text = "Utworzyliśmy raport o błędach, który możesz nam przysłać. Raport ten zostanie potraktowany poufnie i anonimowo.";
            // 
            // uiShowDetails
            // 
            this.uiShowDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiShowDetails.Appearance = Janus.Windows.UI.Appearance.FlatBorderless;
            this.uiShowDetails.Location = new System.Drawing.Point(64, 528);
            this.uiShowDetails.Name = "uiShowDetails";
            this.uiShowDetails.Size = new System.Drawing.Size(80, 23);
            this.uiShowDetails.TabIndex = 13;
            this.uiShowDetails.Text = "Szczegóły >>";
            this.uiShowDetails.Click += new System.EventHandler(this.uiShowDetails_Click);
            // 
            // uiSend
            // 
            this.uiSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiSend.Location = new System.Drawing.Point(304, 528);
            this.uiSend.Name = "uiSend";
            this.uiSend.Size = new System.Drawing.Size(136, 23);
            this.uiSend.TabIndex = 14;
            this.uiSend.Text = "Wyślij raport o błędach";
            this.uiSend.Click += new System.EventHandler(this.uiSend_Click);
            // 
            // uiCancel
            // 
            this.uiCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uiCancel.Location = new System.Drawing.Point(448, 528);
            this.uiCancel.Name = "uiCancel";
            this.uiCancel.Size = new System.Drawing.Size(72, 23);
            this.uiCancel.TabIndex = 14;
            this.uiCancel.Text = "Nie wysyłaj";
            this.uiCancel.Click += new System.EventHandler(this.uiCancel_Click);
            // 
            // uiMainGroup
            // 
            this.uiMainGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiMainGroup.Controls.Add(this.message);
            this.uiMainGroup.Location = new System.Drawing.Point(64, 8);
            this.uiMainGroup.Name = "uiMainGroup";
            this.uiMainGroup.Size = new System.Drawing.Size(456, 64);
            this.uiMainGroup.TabIndex = 15;
            this.uiMainGroup.Text = " Wystąpił problem ";
            this.uiMainGroup.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2003;
            // 
            // uiMsgGroup
            // 
            this.uiMsgGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiMsgGroup.Controls.Add(this.uiCusMessage);
            this.uiMsgGroup.Location = new System.Drawing.Point(64, 136);
            this.uiMsgGroup.Name = "uiMsgGroup";
            this.uiMsgGroup.Size = new System.Drawing.Size(456, 80);
            this.uiMsgGroup.TabIndex = 16;
            this.uiMsgGroup.Text = " Opis sytuacji podczas której powstał problem ";
            this.uiMsgGroup.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2003;
            // 
            // uiCusMessage
            // 
            this.uiCusMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCusMessage.Location = new System.Drawing.Point(8, 16);
            this.uiCusMessage.Multiline = true;
            this.uiCusMessage.Name = "uiCusMessage";
            this.uiCusMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.uiCusMessage.Size = new System.Drawing.Size(440, 56);
            this.uiCusMessage.TabIndex = 1;
            this.uiCusMessage.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
            // 
            // uiContactGroup
            // 
            this.uiContactGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiContactGroup.Controls.Add(this.uiTextContact);
            this.uiContactGroup.Location = new System.Drawing.Point(64, 224);
            this.uiContactGroup.Name = "uiContactGroup";
            this.uiContactGroup.Size = new System.Drawing.Size(456, 45);
            this.uiContactGroup.TabIndex = 17;
            this.uiContactGroup.Text = " Dane kontaktowe ";
            this.uiContactGroup.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2003;
            // 
            // uiTextContact
            // 
            this.uiTextContact.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiTextContact.Location = new System.Drawing.Point(8, 16);
            this.uiTextContact.Name = "uiTextContact";
            this.uiTextContact.Size = new System.Drawing.Size(440, 20);
            this.uiTextContact.TabIndex = 0;
            this.uiTextContact.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
            // 
            // uiGroupDetails
            // 
            this.uiGroupDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupDetails.Controls.Add(this.uiDevMessage);
            this.uiGroupDetails.Location = new System.Drawing.Point(64, 278);
            this.uiGroupDetails.Name = "uiGroupDetails";
            this.uiGroupDetails.Size = new System.Drawing.Size(456, 240);
            this.uiGroupDetails.TabIndex = 18;
            this.uiGroupDetails.Text = " Szczegóły ";
            this.uiGroupDetails.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2003;
            // 
            // uiDevMessage
            // 
            this.uiDevMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiDevMessage.Location = new System.Drawing.Point(8, 16);
            this.uiDevMessage.Multiline = true;
            this.uiDevMessage.Name = "uiDevMessage";
            this.uiDevMessage.Size = new System.Drawing.Size(440, 216);
            this.uiDevMessage.TabIndex = 0;
            this.uiDevMessage.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
            // 
            // ErrorMessageBox
            // 
            this.AcceptButton = this.uiSend;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(230, 235, 235);
            this.CancelButton = this.uiCancel;
            this.ClientSize = new System.Drawing.Size(528, 566);
            this.Controls.Add(this.uiGroupDetails);
            this.Controls.Add(this.uiMsgGroup);
            this.Controls.Add(this.uiSend);
            this.Controls.Add(this.uiShowDetails);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lbSendToTitle);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.uiCancel);
            this.Controls.Add(this.uiMainGroup);
            this.Controls.Add(this.uiContactGroup);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(536, 296);
            this.Name = "ErrorMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.SizeChanged += new System.EventHandler(this.ErrorMessageBox_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiMainGroup)).EndInit();
            this.uiMainGroup.ResumeLayout(false);
            this.uiMainGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiMsgGroup)).EndInit();
            this.uiMsgGroup.ResumeLayout(false);
            this.uiMsgGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiContactGroup)).EndInit();
            this.uiContactGroup.ResumeLayout(false);
            this.uiContactGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupDetails)).EndInit();
            this.uiGroupDetails.ResumeLayout(false);
            this.uiGroupDetails.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Janus.Windows.EditControls.UIButton uiShowDetails;
        private Janus.Windows.EditControls.UIButton uiSend;
        private Janus.Windows.EditControls.UIButton uiCancel;
        private Janus.Windows.GridEX.EditControls.EditBox uiCusMessage;
        private Janus.Windows.EditControls.UIGroupBox uiMainGroup;
        private Janus.Windows.EditControls.UIGroupBox uiMsgGroup;
        private Janus.Windows.EditControls.UIGroupBox uiContactGroup;
        private Janus.Windows.GridEX.EditControls.EditBox uiTextContact;
        private Janus.Windows.EditControls.UIGroupBox uiGroupDetails;
        private Janus.Windows.GridEX.EditControls.EditBox uiDevMessage;
        private System.Windows.Forms.TextBox message;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lbSendToTitle;
    }
}
