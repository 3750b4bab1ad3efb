namespace RaltaLia.SoftwareUpdater
{
    partial class LVSoftwareUpdaterForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LVSoftwareUpdaterForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxNotify = new System.Windows.Forms.CheckBox();
            this.labelUpdater = new System.Windows.Forms.Label();
            this.linkLabelUpdater = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxNotify
            // 
            resources.ApplyResources(this.checkBoxNotify, "checkBoxNotify");
            this.checkBoxNotify.Name = "checkBoxNotify";
            this.checkBoxNotify.UseVisualStyleBackColor = true;
            // 
            // labelUpdater
            // 
            resources.ApplyResources(this.labelUpdater, "labelUpdater");
            this.labelUpdater.Name = "labelUpdater";
            // 
            // linkLabelUpdater
            // 
            resources.ApplyResources(this.linkLabelUpdater, "linkLabelUpdater");
            this.linkLabelUpdater.Name = "linkLabelUpdater";
            this.linkLabelUpdater.TabStop = true;
            this.linkLabelUpdater.UseCompatibleTextRendering = true;
            this.linkLabelUpdater.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelUpdater_LinkClicked);
            // 
            // LVSoftwareUpdaterForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabelUpdater);
            this.Controls.Add(this.labelUpdater);
            this.Controls.Add(this.checkBoxNotify);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LVSoftwareUpdaterForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LVSoftwareUpdaterForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.CheckBox checkBoxNotify;
        private System.Windows.Forms.Label labelUpdater;
        private System.Windows.Forms.LinkLabel linkLabelUpdater;
    }
}
