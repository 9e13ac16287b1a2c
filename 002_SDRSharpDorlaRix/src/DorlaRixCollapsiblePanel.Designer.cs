namespace SDRSharp.DorlaRix
{
    partial class DorlaRixCollapsiblePanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CheckEnabled = new System.Windows.Forms.CheckBox();
            this.labelMsg = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.RBCentered = new System.Windows.Forms.RadioButton();
            this.RBOffset = new System.Windows.Forms.RadioButton();
            this.RBAuto = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.TBFreq = new System.Windows.Forms.TextBox();
            this.RBkHz = new System.Windows.Forms.RadioButton();
            this.RBMHz = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CBAutostartRX = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.CBAGC = new System.Windows.Forms.ComboBox();
            this.CBBWPresets = new System.Windows.Forms.ComboBox();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // CheckEnabled
            // 
            this.CheckEnabled.AutoSize = true;
            this.CheckEnabled.Location = new System.Drawing.Point(4, 19);
            this.CheckEnabled.Name = "CheckEnabled";
            this.CheckEnabled.Size = new System.Drawing.Size(65, 17);
            this.CheckEnabled.TabIndex = 4;
            this.CheckEnabled.Text = "Enabled";
            this.CheckEnabled.UseVisualStyleBackColor = true;
            this.CheckEnabled.CheckedChanged += new System.EventHandler(this.CheckEnabled_CheckedChanged);
            // 
            // labelMsg
            // 
            this.labelMsg.AutoSize = true;
            this.labelMsg.Location = new System.Drawing.Point(86, 15);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(0, 13);
            this.labelMsg.TabIndex = 6;
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // RBCentered
            // 
            this.RBCentered.AutoSize = true;
            this.RBCentered.Location = new System.Drawing.Point(60, 55);
            this.RBCentered.Name = "RBCentered";
            this.RBCentered.Size = new System.Drawing.Size(56, 17);
            this.RBCentered.TabIndex = 9;
            this.RBCentered.Text = "Center";
            this.RBCentered.UseVisualStyleBackColor = true;
            this.RBCentered.Click += new System.EventHandler(this.RBCentered_Clicked);
            // 
            // RBOffset
            // 
            this.RBOffset.AutoSize = true;
            this.RBOffset.Location = new System.Drawing.Point(124, 55);
            this.RBOffset.Name = "RBOffset";
            this.RBOffset.Size = new System.Drawing.Size(74, 17);
            this.RBOffset.TabIndex = 10;
            this.RBOffset.Text = "15 kHz off";
            this.RBOffset.UseVisualStyleBackColor = true;
            this.RBOffset.Click += new System.EventHandler(this.RBOffset_Clicked);
            // 
            // RBAuto
            // 
            this.RBAuto.AutoSize = true;
            this.RBAuto.Location = new System.Drawing.Point(4, 55);
            this.RBAuto.Name = "RBAuto";
            this.RBAuto.Size = new System.Drawing.Size(47, 17);
            this.RBAuto.TabIndex = 11;
            this.RBAuto.Text = "Auto";
            this.RBAuto.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Tune ...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TBFreq
            // 
            this.TBFreq.AcceptsReturn = true;
            this.TBFreq.Location = new System.Drawing.Point(4, 21);
            this.TBFreq.Name = "TBFreq";
            this.TBFreq.Size = new System.Drawing.Size(85, 20);
            this.TBFreq.TabIndex = 13;
            this.TBFreq.WordWrap = false;
            this.TBFreq.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TBFreq_KeyDown);
            // 
            // RBkHz
            // 
            this.RBkHz.AutoSize = true;
            this.RBkHz.Location = new System.Drawing.Point(99, 21);
            this.RBkHz.Name = "RBkHz";
            this.RBkHz.Size = new System.Drawing.Size(44, 17);
            this.RBkHz.TabIndex = 14;
            this.RBkHz.Text = "kHz";
            this.RBkHz.UseVisualStyleBackColor = true;
            this.RBkHz.CheckedChanged += new System.EventHandler(this.RBkHz_CheckedChanged);
            // 
            // RBMHz
            // 
            this.RBMHz.AutoSize = true;
            this.RBMHz.Location = new System.Drawing.Point(148, 21);
            this.RBMHz.Name = "RBMHz";
            this.RBMHz.Size = new System.Drawing.Size(47, 17);
            this.RBMHz.TabIndex = 15;
            this.RBMHz.Text = "MHz";
            this.RBMHz.UseVisualStyleBackColor = true;
            this.RBMHz.CheckedChanged += new System.EventHandler(this.RBMHz_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CBAutostartRX);
            this.groupBox1.Controls.Add(this.RBOffset);
            this.groupBox1.Controls.Add(this.RBCentered);
            this.groupBox1.Controls.Add(this.RBAuto);
            this.groupBox1.Controls.Add(this.CheckEnabled);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(214, 81);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Databridge";
            // 
            // CBAutostartRX
            // 
            this.CBAutostartRX.AutoSize = true;
            this.CBAutostartRX.Location = new System.Drawing.Point(105, 19);
            this.CBAutostartRX.Name = "CBAutostartRX";
            this.CBAutostartRX.Size = new System.Drawing.Size(94, 17);
            this.CBAutostartRX.TabIndex = 13;
            this.CBAutostartRX.Text = "Autostart radio";
            this.CBAutostartRX.UseVisualStyleBackColor = true;
            this.CBAutostartRX.CheckedChanged += new System.EventHandler(this.CBAutostartRX_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.CBAGC);
            this.groupBox2.Controls.Add(this.CBBWPresets);
            this.groupBox2.Controls.Add(this.TBFreq);
            this.groupBox2.Controls.Add(this.RBkHz);
            this.groupBox2.Controls.Add(this.RBMHz);
            this.groupBox2.Location = new System.Drawing.Point(0, 90);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(217, 91);
            this.groupBox2.TabIndex = 18;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Direct input";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(125, 45);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 13);
            this.label3.TabIndex = 19;
            this.label3.Text = "AGC Decay";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(2, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "Bandwidth Presets";
            // 
            // CBAGC
            // 
            this.CBAGC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBAGC.FormattingEnabled = true;
            this.CBAGC.Location = new System.Drawing.Point(127, 62);
            this.CBAGC.Name = "CBAGC";
            this.CBAGC.Size = new System.Drawing.Size(84, 21);
            this.CBAGC.TabIndex = 17;
            this.CBAGC.SelectedIndexChanged += new System.EventHandler(this.CBAGC_SelectedIndexChanged);
            // 
            // CBBWPresets
            // 
            this.CBBWPresets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBBWPresets.FormattingEnabled = true;
            this.CBBWPresets.Location = new System.Drawing.Point(4, 62);
            this.CBBWPresets.Name = "CBBWPresets";
            this.CBBWPresets.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.CBBWPresets.Size = new System.Drawing.Size(112, 21);
            this.CBBWPresets.TabIndex = 16;
            this.CBBWPresets.SelectedIndexChanged += new System.EventHandler(this.CBBWPresets_SelectedIndexChanged);
            // 
            // timer2
            // 
            this.timer2.Interval = 2000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // DorlaRixCollapsiblePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelMsg);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "DorlaRixCollapsiblePanel";
            this.Size = new System.Drawing.Size(225, 212);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox CheckEnabled;
        private System.Windows.Forms.Label labelMsg;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.RadioButton RBCentered;
        private System.Windows.Forms.RadioButton RBOffset;
        private System.Windows.Forms.RadioButton RBAuto;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TBFreq;
        private System.Windows.Forms.RadioButton RBkHz;
        private System.Windows.Forms.RadioButton RBMHz;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox CBBWPresets;
        private System.Windows.Forms.CheckBox CBAutostartRX;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.ComboBox CBAGC;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;

    }
}
