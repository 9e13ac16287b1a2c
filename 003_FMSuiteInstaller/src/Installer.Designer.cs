namespace FMSuite.Installer
{
    partial class Installer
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Installer));
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.wizard = new Gui.Wizard.Wizard();
            this.pgUnUp = new Gui.Wizard.WizardPage();
            this.deleteDocsFolder = new System.Windows.Forms.CheckBox();
            this.choiceAnother = new System.Windows.Forms.RadioButton();
            this.choiceUninstall = new System.Windows.Forms.RadioButton();
            this.choiceUpgrade = new System.Windows.Forms.RadioButton();
            this.label21 = new System.Windows.Forms.Label();
            this.installedFolder = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.upUpHeader = new System.Windows.Forms.Label();
            this.pgChoices = new Gui.Wizard.WizardPage();
            this.findDb = new System.Windows.Forms.Button();
            this.findApps = new System.Windows.Forms.Button();
            this.findSharp = new System.Windows.Forms.Button();
            this.folderDb = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.folderApps = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.folderSharp = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.pgLicense = new Gui.Wizard.WizardPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.licenseDisplay = new System.Windows.Forms.RichTextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.pgHello = new Gui.Wizard.WizardPage();
            this.graphicHello = new System.Windows.Forms.PictureBox();
            this.pgFinish = new Gui.Wizard.WizardPage();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pgProgress = new Gui.Wizard.WizardPage();
            this.label7 = new System.Windows.Forms.Label();
            this.progressStep = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.wizard.SuspendLayout();
            this.pgUnUp.SuspendLayout();
            this.pgChoices.SuspendLayout();
            this.pgLicense.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pgHello.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.graphicHello)).BeginInit();
            this.pgFinish.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pgProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.wizard.BackColor = System.Drawing.SystemColors.Control;
            this.wizard.Controls.Add(this.pgFinish);
            this.wizard.Controls.Add(this.pgProgress);
            this.wizard.Controls.Add(this.pgUnUp);
            this.wizard.Controls.Add(this.pgChoices);
            this.wizard.Controls.Add(this.pgLicense);
            this.wizard.Controls.Add(this.pgHello);
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wizard.Location = new System.Drawing.Point(0, 0);
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new Gui.Wizard.WizardPage[] {
            this.pgHello,
            this.pgLicense,
            this.pgChoices,
            this.pgUnUp,
            this.pgProgress,
            this.pgFinish});
            this.wizard.Size = new System.Drawing.Size(484, 345);
            this.wizard.TabIndex = 0;
            this.wizard.Load += new System.EventHandler(this.wizard_Load);
            // 
            // pgUnUp
            // 
            this.pgUnUp.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pgUnUp.Controls.Add(this.deleteDocsFolder);
            this.pgUnUp.Controls.Add(this.choiceAnother);
            this.pgUnUp.Controls.Add(this.choiceUninstall);
            this.pgUnUp.Controls.Add(this.choiceUpgrade);
            this.pgUnUp.Controls.Add(this.label21);
            this.pgUnUp.Controls.Add(this.installedFolder);
            this.pgUnUp.Controls.Add(this.label19);
            this.pgUnUp.Controls.Add(this.upUpHeader);
            this.pgUnUp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgUnUp.IsFinishPage = false;
            this.pgUnUp.Location = new System.Drawing.Point(0, 0);
            this.pgUnUp.Name = "pgUnUp";
            this.pgUnUp.Size = new System.Drawing.Size(484, 297);
            this.pgUnUp.TabIndex = 0;
            this.pgUnUp.CloseFromBack += new Gui.Wizard.PageEventHandler(this.pgUnUp_CloseFromBack);
            this.pgUnUp.CloseFromNext += new Gui.Wizard.PageEventHandler(this.pgUnUp_CloseFromNext);
            this.pgUnUp.ShowFromNext += new System.EventHandler(this.pgUnUp_ShowFromNext);
            // 
            // deleteDocsFolder
            // 
            this.deleteDocsFolder.AutoSize = true;
            this.deleteDocsFolder.Location = new System.Drawing.Point(94, 182);
            this.deleteDocsFolder.Name = "deleteDocsFolder";
            this.deleteDocsFolder.Size = new System.Drawing.Size(200, 17);
            this.deleteDocsFolder.TabIndex = 7;
            this.deleteDocsFolder.Text = "Delete Documents folder when done";
            this.deleteDocsFolder.UseVisualStyleBackColor = true;
            // 
            // choiceAnother
            // 
            this.choiceAnother.AutoSize = true;
            this.choiceAnother.Location = new System.Drawing.Point(76, 202);
            this.choiceAnother.Name = "choiceAnother";
            this.choiceAnother.Size = new System.Drawing.Size(216, 17);
            this.choiceAnother.TabIndex = 6;
            this.choiceAnother.TabStop = true;
            this.choiceAnother.Text = "Install another FMSuite somewhere else";
            this.choiceAnother.UseVisualStyleBackColor = true;
            // 
            // choiceUninstall
            // 
            this.choiceUninstall.AutoSize = true;
            this.choiceUninstall.Location = new System.Drawing.Point(76, 162);
            this.choiceUninstall.Name = "choiceUninstall";
            this.choiceUninstall.Size = new System.Drawing.Size(134, 17);
            this.choiceUninstall.TabIndex = 5;
            this.choiceUninstall.TabStop = true;
            this.choiceUninstall.Text = "Uninstall that software";
            this.choiceUninstall.UseVisualStyleBackColor = true;
            // 
            // choiceUpgrade
            // 
            this.choiceUpgrade.AutoSize = true;
            this.choiceUpgrade.Location = new System.Drawing.Point(76, 139);
            this.choiceUpgrade.Name = "choiceUpgrade";
            this.choiceUpgrade.Size = new System.Drawing.Size(135, 17);
            this.choiceUpgrade.TabIndex = 4;
            this.choiceUpgrade.TabStop = true;
            this.choiceUpgrade.Text = "Upgrade that software";
            this.choiceUpgrade.UseVisualStyleBackColor = true;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(73, 122);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(85, 13);
            this.label21.TabIndex = 3;
            this.label21.Text = "Do you want to:";
            // 
            // installedFolder
            // 
            this.installedFolder.AutoEllipsis = true;
            this.installedFolder.Location = new System.Drawing.Point(70, 79);
            this.installedFolder.Name = "installedFolder";
            this.installedFolder.Size = new System.Drawing.Size(391, 40);
            this.installedFolder.TabIndex = 2;
            this.installedFolder.Text = "installedFolder\r\n\r\n";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(67, 62);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(394, 13);
            this.label19.TabIndex = 1;
            this.label19.Text = "There are FMSuite or Frequency Manager + Scanner plugins already installed at:";
            // 
            // upUpHeader
            // 
            this.upUpHeader.AutoSize = true;
            this.upUpHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.upUpHeader.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.upUpHeader.Location = new System.Drawing.Point(0, 0);
            this.upUpHeader.Name = "upUpHeader";
            this.upUpHeader.Size = new System.Drawing.Size(163, 19);
            this.upUpHeader.TabIndex = 0;
            this.upUpHeader.Text = "Upgrade or Uninstall?";
            // 
            // pgChoices
            // 
            this.pgChoices.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pgChoices.Controls.Add(this.findDb);
            this.pgChoices.Controls.Add(this.findApps);
            this.pgChoices.Controls.Add(this.findSharp);
            this.pgChoices.Controls.Add(this.folderDb);
            this.pgChoices.Controls.Add(this.label13);
            this.pgChoices.Controls.Add(this.folderApps);
            this.pgChoices.Controls.Add(this.label12);
            this.pgChoices.Controls.Add(this.folderSharp);
            this.pgChoices.Controls.Add(this.label11);
            this.pgChoices.Controls.Add(this.label10);
            this.pgChoices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgChoices.IsFinishPage = false;
            this.pgChoices.Location = new System.Drawing.Point(0, 0);
            this.pgChoices.Name = "pgChoices";
            this.pgChoices.Size = new System.Drawing.Size(484, 297);
            this.pgChoices.TabIndex = 3;
            this.pgChoices.CloseFromBack += new Gui.Wizard.PageEventHandler(this.pgChoices_CloseFromBack);
            this.pgChoices.CloseFromNext += new Gui.Wizard.PageEventHandler(this.pgChoices_CloseFromNext);
            // 
            // findDb
            // 
            this.findDb.Location = new System.Drawing.Point(423, 204);
            this.findDb.Name = "findDb";
            this.findDb.Size = new System.Drawing.Size(28, 25);
            this.findDb.TabIndex = 9;
            this.findDb.Text = "?";
            this.findDb.UseVisualStyleBackColor = true;
            this.findDb.Click += new System.EventHandler(this.findDb_Click);
            // 
            // findApps
            // 
            this.findApps.Location = new System.Drawing.Point(423, 137);
            this.findApps.Name = "findApps";
            this.findApps.Size = new System.Drawing.Size(28, 25);
            this.findApps.TabIndex = 6;
            this.findApps.Text = "?";
            this.findApps.UseVisualStyleBackColor = true;
            this.findApps.Click += new System.EventHandler(this.findApps_Click);
            // 
            // findSharp
            // 
            this.findSharp.Location = new System.Drawing.Point(423, 75);
            this.findSharp.Name = "findSharp";
            this.findSharp.Size = new System.Drawing.Size(28, 25);
            this.findSharp.TabIndex = 3;
            this.findSharp.Text = "?";
            this.findSharp.UseVisualStyleBackColor = true;
            this.findSharp.Click += new System.EventHandler(this.findSharp_Click);
            // 
            // folderDb
            // 
            this.folderDb.Location = new System.Drawing.Point(40, 207);
            this.folderDb.Name = "folderDb";
            this.folderDb.Size = new System.Drawing.Size(377, 21);
            this.folderDb.TabIndex = 8;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(37, 190);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(297, 13);
            this.label13.TabIndex = 7;
            this.label13.Text = "In what folder do you want to store the FMSuite databases?";
            // 
            // folderApps
            // 
            this.folderApps.Location = new System.Drawing.Point(40, 140);
            this.folderApps.Name = "folderApps";
            this.folderApps.Size = new System.Drawing.Size(377, 21);
            this.folderApps.TabIndex = 5;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(37, 123);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(299, 13);
            this.label12.TabIndex = 4;
            this.label12.Text = "In what folder do you want to store FMSuite documentation?";
            // 
            // folderSharp
            // 
            this.folderSharp.Location = new System.Drawing.Point(40, 78);
            this.folderSharp.Name = "folderSharp";
            this.folderSharp.Size = new System.Drawing.Size(377, 21);
            this.folderSharp.TabIndex = 2;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(37, 61);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(143, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "What folder contains SDR#?";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Dock = System.Windows.Forms.DockStyle.Left;
            this.label10.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(0, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(142, 19);
            this.label10.TabIndex = 0;
            this.label10.Text = "Software Locations";
            // 
            // pgLicense
            // 
            this.pgLicense.BackColor = System.Drawing.SystemColors.Info;
            this.pgLicense.Controls.Add(this.panel1);
            this.pgLicense.Controls.Add(this.label9);
            this.pgLicense.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgLicense.IsFinishPage = false;
            this.pgLicense.Location = new System.Drawing.Point(0, 0);
            this.pgLicense.Name = "pgLicense";
            this.pgLicense.Size = new System.Drawing.Size(484, 297);
            this.pgLicense.TabIndex = 2;
            this.pgLicense.CloseFromBack += new Gui.Wizard.PageEventHandler(this.pgLicense_CloseFromBack);
            this.pgLicense.CloseFromNext += new Gui.Wizard.PageEventHandler(this.pgLicense_CloseFromNext);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Info;
            this.panel1.Controls.Add(this.licenseDisplay);
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Location = new System.Drawing.Point(0, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(484, 274);
            this.panel1.TabIndex = 3;
            // 
            // licenseDisplay
            // 
            this.licenseDisplay.BackColor = System.Drawing.SystemColors.Info;
            this.licenseDisplay.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.licenseDisplay.Location = new System.Drawing.Point(4, 0);
            this.licenseDisplay.Name = "licenseDisplay";
            this.licenseDisplay.Size = new System.Drawing.Size(480, 272);
            this.licenseDisplay.TabIndex = 2;
            this.licenseDisplay.Text = "";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Dock = System.Windows.Forms.DockStyle.Left;
            this.label9.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(127, 19);
            this.label9.TabIndex = 2;
            this.label9.Text = "Software License";
            // 
            // pgHello
            // 
            this.pgHello.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pgHello.Controls.Add(this.graphicHello);
            this.pgHello.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgHello.IsFinishPage = false;
            this.pgHello.Location = new System.Drawing.Point(0, 0);
            this.pgHello.Name = "pgHello";
            this.pgHello.Size = new System.Drawing.Size(484, 297);
            this.pgHello.TabIndex = 1;
            this.pgHello.CloseFromNext += new Gui.Wizard.PageEventHandler(this.pgHello_CloseFromNext);
            // 
            // graphicHello
            // 
            this.graphicHello.BackColor = System.Drawing.Color.White;
            this.graphicHello.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("graphicHello.BackgroundImage")));
            this.graphicHello.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.graphicHello.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphicHello.ErrorImage = null;
            this.graphicHello.InitialImage = null;
            this.graphicHello.Location = new System.Drawing.Point(0, 0);
            this.graphicHello.Name = "graphicHello";
            this.graphicHello.Size = new System.Drawing.Size(484, 297);
            this.graphicHello.TabIndex = 5;
            this.graphicHello.TabStop = false;
            // 
            // pgFinish
            // 
            this.pgFinish.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pgFinish.Controls.Add(this.pictureBox1);
            this.pgFinish.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgFinish.IsFinishPage = true;
            this.pgFinish.Location = new System.Drawing.Point(0, 0);
            this.pgFinish.Name = "pgFinish";
            this.pgFinish.Size = new System.Drawing.Size(484, 297);
            this.pgFinish.TabIndex = 4;
            this.pgFinish.ShowFromNext += new System.EventHandler(this.pgFinish_ShowFromNext);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(484, 297);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // pgProgress
            // 
            this.pgProgress.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pgProgress.Controls.Add(this.label7);
            this.pgProgress.Controls.Add(this.progressStep);
            this.pgProgress.Controls.Add(this.progressBar1);
            this.pgProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgProgress.IsFinishPage = false;
            this.pgProgress.Location = new System.Drawing.Point(0, 0);
            this.pgProgress.Name = "pgProgress";
            this.pgProgress.Size = new System.Drawing.Size(484, 297);
            this.pgProgress.TabIndex = 5;
            this.pgProgress.ShowFromNext += new System.EventHandler(this.pgProgress_ShowFromNext);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Dock = System.Windows.Forms.DockStyle.Left;
            this.label7.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(70, 19);
            this.label7.TabIndex = 7;
            this.label7.Text = "Progress";
            // 
            // progressStep
            // 
            this.progressStep.AutoEllipsis = true;
            this.progressStep.Location = new System.Drawing.Point(40, 106);
            this.progressStep.Name = "progressStep";
            this.progressStep.Size = new System.Drawing.Size(376, 23);
            this.progressStep.TabIndex = 6;
            this.progressStep.Text = "progressStep";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(40, 78);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(410, 21);
            this.progressBar1.TabIndex = 5;
            // 
            // Installer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 345);
            this.Controls.Add(this.wizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Installer";
            this.Text = "ᶠᵐˢ FMSuite Setup Wizard";
            this.wizard.ResumeLayout(false);
            this.pgUnUp.ResumeLayout(false);
            this.pgUnUp.PerformLayout();
            this.pgChoices.ResumeLayout(false);
            this.pgChoices.PerformLayout();
            this.pgLicense.ResumeLayout(false);
            this.pgLicense.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.pgHello.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.graphicHello)).EndInit();
            this.pgFinish.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pgProgress.ResumeLayout(false);
            this.pgProgress.PerformLayout();
            this.ResumeLayout(false);
        }

        private Gui.Wizard.Wizard wizard;
        private Gui.Wizard.WizardPage pgHello;
        private Gui.Wizard.WizardPage pgLicense;
        private Gui.Wizard.WizardPage pgChoices;
        private Gui.Wizard.WizardPage pgFinish;
        private Gui.Wizard.WizardPage pgProgress;
        private System.Windows.Forms.Label progressStep;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button findDb;
        private System.Windows.Forms.Button findApps;
        private System.Windows.Forms.Button findSharp;
        private System.Windows.Forms.TextBox folderDb;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox folderApps;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox folderSharp;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private Gui.Wizard.WizardPage pgUnUp;
        private System.Windows.Forms.RadioButton choiceUninstall;
        private System.Windows.Forms.RadioButton choiceUpgrade;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label installedFolder;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label upUpHeader;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RichTextBox licenseDisplay;
        private System.Windows.Forms.PictureBox graphicHello;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.RadioButton choiceAnother;
        private System.Windows.Forms.CheckBox deleteDocsFolder;
    }
}
