/*
 * Loads the stored notch entries when built, shows one line per entry, and lets the user append an
 * entry from the three number boxes or remove the selected one. The enable box sets the
 * processor's Enabled flag directly. Entries reach storage only when StoreSettings is called, not
 * on each edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.IFNotchFilter
{
	/// <summary>
	/// Lists the notches and edits them. Each change hands a fresh copy of the list to the
	/// processor, which rebuilds its filter on the stream thread.
	/// </summary>
	public class IFNotchFilterPanel : UserControl
	{
		private readonly SettingsPersister _settingsPersister;
		/// <summary>
		/// Owned and edited only here; its order is the order of the list box rows, which
		/// removeButton_Click relies on.
		/// </summary>
		private readonly List<NotchFilterEntry> _entries;
		private readonly IFProcessor _ifProcessor;
		private IContainer components;
		private CheckBox enableCheckBox;
		private ListBox notchListBox;
		private NumericUpDown frequencyNumericUpDown;
		private NumericUpDown widthNumericUpDown;
		private NumericUpDown attenuationNumericUpDown;
		private Button addButton;
		private Button removeButton;
		private Label label1;
		private Label label2;
		private Label label3;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Offset runs from -24000 to 24000 Hz, width from 1 to the default maximum of 100 with a
		/// start of 5, and attenuation from -100 to 0 dB with a start of -40.
		/// </summary>
		private void InitializeComponent()
		{
			this.enableCheckBox = new System.Windows.Forms.CheckBox();
			this.notchListBox = new System.Windows.Forms.ListBox();
			this.frequencyNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.widthNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.attenuationNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.addButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.frequencyNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.widthNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.attenuationNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// enableCheckBox
			// 
			this.enableCheckBox.AutoSize = true;
			this.enableCheckBox.Location = new System.Drawing.Point(6, 6);
			this.enableCheckBox.Name = "enableCheckBox";
			this.enableCheckBox.Size = new System.Drawing.Size(59, 17);
			this.enableCheckBox.TabIndex = 0;
			this.enableCheckBox.Text = "Enabled";
			this.enableCheckBox.CheckedChanged += new System.EventHandler(this.enableCheckBox_CheckedChanged);
			// 
			// notchListBox
			// 
			this.notchListBox.Location = new System.Drawing.Point(6, 29);
			this.notchListBox.Name = "notchListBox";
			this.notchListBox.Size = new System.Drawing.Size(204, 82);
			this.notchListBox.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 121);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 13);
			this.label1.Text = "Offset (Hz)";
			// 
			// frequencyNumericUpDown
			// 
			this.frequencyNumericUpDown.Location = new System.Drawing.Point(120, 119);
			this.frequencyNumericUpDown.Maximum = new decimal(new int[] { 24000, 0, 0, 0 });
			this.frequencyNumericUpDown.Minimum = new decimal(new int[] { 24000, 0, 0, -2147483648 });
			this.frequencyNumericUpDown.Name = "frequencyNumericUpDown";
			this.frequencyNumericUpDown.Size = new System.Drawing.Size(90, 20);
			this.frequencyNumericUpDown.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 147);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(86, 13);
			this.label2.Text = "Width (bins)";
			// 
			// widthNumericUpDown
			// 
			this.widthNumericUpDown.Location = new System.Drawing.Point(120, 145);
			this.widthNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.widthNumericUpDown.Name = "widthNumericUpDown";
			this.widthNumericUpDown.Size = new System.Drawing.Size(90, 20);
			this.widthNumericUpDown.TabIndex = 3;
			this.widthNumericUpDown.Value = new decimal(new int[] { 5, 0, 0, 0 });
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 173);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(86, 13);
			this.label3.Text = "Attenuation (dB)";
			// 
			// attenuationNumericUpDown
			// 
			this.attenuationNumericUpDown.Location = new System.Drawing.Point(120, 171);
			this.attenuationNumericUpDown.Maximum = new decimal(new int[] { 0, 0, 0, 0 });
			this.attenuationNumericUpDown.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
			this.attenuationNumericUpDown.Name = "attenuationNumericUpDown";
			this.attenuationNumericUpDown.Size = new System.Drawing.Size(90, 20);
			this.attenuationNumericUpDown.TabIndex = 4;
			this.attenuationNumericUpDown.Value = new decimal(new int[] { 40, 0, 0, -2147483648 });
			// 
			// addButton
			// 
			this.addButton.Location = new System.Drawing.Point(6, 199);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(98, 23);
			this.addButton.TabIndex = 5;
			this.addButton.Text = "Add";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.Location = new System.Drawing.Point(112, 199);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(98, 23);
			this.removeButton.TabIndex = 6;
			this.removeButton.Text = "Remove";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// IFNotchFilterPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.enableCheckBox);
			this.Controls.Add(this.notchListBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.frequencyNumericUpDown);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.widthNumericUpDown);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.attenuationNumericUpDown);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.removeButton);
			this.Name = "IFNotchFilterPanel";
			this.Size = new System.Drawing.Size(217, 230);
			((System.ComponentModel.ISupportInitialize)(this.frequencyNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.widthNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.attenuationNumericUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public IFNotchFilterPanel(IFProcessor ifProcessor, ISharpControl control)
		{
			// This must run first, because NotchesChanged fills notchListBox.
			InitializeComponent();

			_ifProcessor = ifProcessor;

			_settingsPersister = new SettingsPersister();
			_entries = _settingsPersister.ReadStoredFrequencies();
			// The processor gets the stored notches at once, before any edit.
			NotchesChanged();
		}

		public void StoreSettings()
		{
			_settingsPersister.PersistStoredFrequencies(_entries);
		}

		/// <summary>
		/// Shows the list and hands the processor a copy, so the stream thread never sees it change.
		/// </summary>
		private void NotchesChanged()
		{
			notchListBox.Items.Clear();
			foreach (var entry in _entries)
			{
				// For example, 1000, 5 and -40 show as "1000 Hz, 5 bins, -40 dB".
				notchListBox.Items.Add(string.Format("{0} Hz, {1} bins, {2} dB", entry.Frequency, entry.FilterWidth, entry.Attenuation));
			}
			// The copy is shallow and shares the entry objects, which the panel never changes
			// after adding them.
			_ifProcessor.Frequencies = new List<NotchFilterEntry>(_entries);
		}

		private void enableCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_ifProcessor.Enabled = enableCheckBox.Checked;
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			var entry = new NotchFilterEntry();
			entry.Frequency = (long)frequencyNumericUpDown.Value;
			entry.FilterWidth = (int)widthNumericUpDown.Value;
			entry.Attenuation = (int)attenuationNumericUpDown.Value;
			// Duplicates are allowed, and the new entry becomes the last row.
			_entries.Add(entry);
			NotchesChanged();
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when no row is selected.
			if (notchListBox.SelectedIndex < 0)
			{
				return;
			}
			// Rows are rebuilt from _entries in the same order, so a row's index is its entry's
			// index.
			_entries.RemoveAt(notchListBox.SelectedIndex);
			NotchesChanged();
		}
	}
}
