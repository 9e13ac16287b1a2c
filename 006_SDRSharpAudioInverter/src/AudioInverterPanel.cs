/*
 * Hosts the inverter and audio-filter controls and pushes their settings into the shared
 * AudioProcessor. Radio events from ISharpControl drive EnableControls and FrequencyChanged. The
 * inverter keeps a list of tuned frequencies with a tone each; ticking the box adds the current
 * frequency, unticking removes it, and tuning to a listed frequency restores its tone and ticks
 * the box. StoreSettings must be called to write filter values and that list back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AudioInverter
{
	public class AudioInverterPanel : UserControl
	{
		private readonly SettingsPersister _settingsPersister;
		/// <summary>
		/// Frequency/tone pairs loaded in the constructor; this list is only changed in memory
		/// until StoreSettings persists it.
		/// </summary>
		private List<InvertorEntry> _entries;
		private long _frequency;
		/// <summary>
		/// True while FrequencyChanged applies a stored entry, so the tone and checkbox handlers it
		/// triggers do not edit or re-persist the list.
		/// </summary>
		private bool _automaticChangedFrequency;
		private AudioProcessor _audioProcessor;
		ISharpControl _control;
		/// <summary>
		/// Last result of EnableControls; SetGain requires it so the processor stays off while the
		/// radio is stopped or in WFM/RAW.
		/// </summary>
		bool _controlIsEnabled;
		private IContainer components;
		private CheckBox invertorCheckBox;
		private TrackBar toneTrackBar;
		private Label label1;
		private CheckBox audioFilterCheckBox;
		private NumericUpDown lowFilterFrequencyNumericUpDown;
		private NumericUpDown highFilterFrequencyNumericUpDown;
		private GroupBox invertorGroupBox;
		private GroupBox audioFilterGroupBox;
		private Label label3;
		private Label label5;
		private Label label4;
		private Label label2;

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
			this.invertorCheckBox = new System.Windows.Forms.CheckBox();
			this.toneTrackBar = new System.Windows.Forms.TrackBar();
			this.label1 = new System.Windows.Forms.Label();
			this.audioFilterCheckBox = new System.Windows.Forms.CheckBox();
			this.lowFilterFrequencyNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.highFilterFrequencyNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.invertorGroupBox = new System.Windows.Forms.GroupBox();
			this.audioFilterGroupBox = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.toneTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lowFilterFrequencyNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.highFilterFrequencyNumericUpDown)).BeginInit();
			this.invertorGroupBox.SuspendLayout();
			this.audioFilterGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// invertorCheckBox
			// 
			this.invertorCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.invertorCheckBox.AutoSize = true;
			this.invertorCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.invertorCheckBox.Location = new System.Drawing.Point(16, 16);
			this.invertorCheckBox.Name = "invertorCheckBox";
			this.invertorCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.invertorCheckBox.Size = new System.Drawing.Size(59, 17);
			this.invertorCheckBox.TabIndex = 4;
			this.invertorCheckBox.Text = "Enable";
			this.invertorCheckBox.UseVisualStyleBackColor = true;
			this.invertorCheckBox.CheckedChanged += new System.EventHandler(this.invertorCheckBox_CheckedChanged);
			// 
			// toneTrackBar
			// 
			this.toneTrackBar.LargeChange = 100;
			this.toneTrackBar.Location = new System.Drawing.Point(9, 39);
			this.toneTrackBar.Maximum = 3000;
			this.toneTrackBar.Name = "toneTrackBar";
			this.toneTrackBar.Size = new System.Drawing.Size(195, 45);
			this.toneTrackBar.SmallChange = 10;
			this.toneTrackBar.TabIndex = 0;
			this.toneTrackBar.TickFrequency = 200;
			this.toneTrackBar.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.toneTrackBar.Value = 1000;
			this.toneTrackBar.Scroll += new System.EventHandler(this.toneTrackBar_Scroll);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(112, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(81, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Tone - 4000 Hz";
			// 
			// audioFilterCheckBox
			// 
			this.audioFilterCheckBox.AutoSize = true;
			this.audioFilterCheckBox.Location = new System.Drawing.Point(9, 18);
			this.audioFilterCheckBox.Name = "audioFilterCheckBox";
			this.audioFilterCheckBox.Size = new System.Drawing.Size(59, 17);
			this.audioFilterCheckBox.TabIndex = 7;
			this.audioFilterCheckBox.Text = "Enable";
			this.audioFilterCheckBox.UseVisualStyleBackColor = true;
			this.audioFilterCheckBox.CheckedChanged += new System.EventHandler(this.audioFilterCheckBox_CheckedChanged);
			// 
			// lowFilterFrequencyNumericUpDown
			// 
			this.lowFilterFrequencyNumericUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.lowFilterFrequencyNumericUpDown.Location = new System.Drawing.Point(58, 41);
			this.lowFilterFrequencyNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.lowFilterFrequencyNumericUpDown.Name = "lowFilterFrequencyNumericUpDown";
			this.lowFilterFrequencyNumericUpDown.Size = new System.Drawing.Size(68, 20);
			this.lowFilterFrequencyNumericUpDown.TabIndex = 8;
			this.lowFilterFrequencyNumericUpDown.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.lowFilterFrequencyNumericUpDown.ValueChanged += new System.EventHandler(this.lowFilterFrequencyNumericUpDown_ValueChanged);
			// 
			// highFilterFrequencyNumericUpDown
			// 
			this.highFilterFrequencyNumericUpDown.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.highFilterFrequencyNumericUpDown.Location = new System.Drawing.Point(58, 67);
			this.highFilterFrequencyNumericUpDown.Maximum = new decimal(new int[] {
            16000,
            0,
            0,
            0});
			this.highFilterFrequencyNumericUpDown.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.highFilterFrequencyNumericUpDown.Name = "highFilterFrequencyNumericUpDown";
			this.highFilterFrequencyNumericUpDown.Size = new System.Drawing.Size(68, 20);
			this.highFilterFrequencyNumericUpDown.TabIndex = 9;
			this.highFilterFrequencyNumericUpDown.Value = new decimal(new int[] {
            5000,
            0,
            0,
            0});
			this.highFilterFrequencyNumericUpDown.ValueChanged += new System.EventHandler(this.highFilterFrequencyNumericUpDown_ValueChanged);
			// 
			// invertorGroupBox
			// 
			this.invertorGroupBox.Controls.Add(this.invertorCheckBox);
			this.invertorGroupBox.Controls.Add(this.toneTrackBar);
			this.invertorGroupBox.Controls.Add(this.label1);
			this.invertorGroupBox.Location = new System.Drawing.Point(3, 26);
			this.invertorGroupBox.Name = "invertorGroupBox";
			this.invertorGroupBox.Size = new System.Drawing.Size(210, 100);
			this.invertorGroupBox.TabIndex = 0;
			this.invertorGroupBox.TabStop = false;
			this.invertorGroupBox.Text = "Inverter";
			// 
			// audioFilterGroupBox
			// 
			this.audioFilterGroupBox.Controls.Add(this.label3);
			this.audioFilterGroupBox.Controls.Add(this.label5);
			this.audioFilterGroupBox.Controls.Add(this.label4);
			this.audioFilterGroupBox.Controls.Add(this.label2);
			this.audioFilterGroupBox.Controls.Add(this.lowFilterFrequencyNumericUpDown);
			this.audioFilterGroupBox.Controls.Add(this.audioFilterCheckBox);
			this.audioFilterGroupBox.Controls.Add(this.highFilterFrequencyNumericUpDown);
			this.audioFilterGroupBox.Location = new System.Drawing.Point(3, 132);
			this.audioFilterGroupBox.Name = "audioFilterGroupBox";
			this.audioFilterGroupBox.Size = new System.Drawing.Size(210, 100);
			this.audioFilterGroupBox.TabIndex = 0;
			this.audioFilterGroupBox.TabStop = false;
			this.audioFilterGroupBox.Text = "Audio filter";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 69);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(29, 13);
			this.label3.TabIndex = 10;
			this.label3.Text = "High";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(132, 69);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(20, 13);
			this.label5.TabIndex = 10;
			this.label5.Text = "Hz";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(132, 43);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(20, 13);
			this.label4.TabIndex = 10;
			this.label4.Text = "Hz";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 43);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(27, 13);
			this.label2.TabIndex = 10;
			this.label2.Text = "Low";
			// 
			// AudioInverterPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.invertorGroupBox);
			this.Controls.Add(this.audioFilterGroupBox);
			this.Name = "AudioInverterPanel";
			this.Size = new System.Drawing.Size(217, 236);
			((System.ComponentModel.ISupportInitialize)(this.toneTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lowFilterFrequencyNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.highFilterFrequencyNumericUpDown)).EndInit();
			this.invertorGroupBox.ResumeLayout(false);
			this.invertorGroupBox.PerformLayout();
			this.audioFilterGroupBox.ResumeLayout(false);
			this.audioFilterGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		public AudioInverterPanel(AudioProcessor audioProcessor, ISharpControl control)
		{
			InitializeComponent();

			_audioProcessor = audioProcessor;

			_control = control;
			_control.PropertyChanged += PropertyChangedHandler;
			
			_settingsPersister = new SettingsPersister();
			_entries = _settingsPersister.ReadStoredFrequencies();
			// The handlers are called directly because setting a TrackBar's Value raises no Scroll
			// event, and other assignments raise nothing when the value is unchanged; the calls
			// push every value into the processor regardless.
			toneTrackBar.Value = 1000;
			toneTrackBar_Scroll(null, null);

			highFilterFrequencyNumericUpDown.Value = Utils.GetIntSetting("HighFilterFrequency", 3500);
			highFilterFrequencyNumericUpDown_ValueChanged(null, null);
			lowFilterFrequencyNumericUpDown.Value = Utils.GetIntSetting("LowFilterFrequency", 300);
			lowFilterFrequencyNumericUpDown_ValueChanged(null, null);

			audioFilterCheckBox.Checked = Utils.GetBooleanSetting("ParametricAudioFilterEnable");
			audioFilterCheckBox_CheckedChanged(null, null);

			// The stored entry of the frequency the radio comes up on applies from the start.
			FrequencyChanged();

			// Everything starts disabled until a StartRadio or DetectorType notification
			// re-evaluates the state.
			EnableControls(false);

			SetGain();
		}

		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "StartRadio":
					EnableControls(true); 
					break;
				case "StopRadio":
					EnableControls(false);
					break;
				case "Frequency":
					FrequencyChanged();
					break;
				case "DetectorType":
					EnableControls(true); 
					SetGain();
					break;
			}
		}

		public void StoreSettings()
		{			
			Utils.SaveSetting("HighFilterFrequency", highFilterFrequencyNumericUpDown.Value);
			Utils.SaveSetting("LowFilterFrequency", lowFilterFrequencyNumericUpDown.Value);
			Utils.SaveSetting("ParametricAudioFilterEnable", audioFilterCheckBox.Checked);
			_settingsPersister.PersistStoredFrequencies(_entries);
		}

		/// <summary>
		/// The processor runs only when a feature is ticked and the controls are enabled, e.g.
		/// filter ticked but mode WFM gives false.
		/// </summary>
		private void SetGain()
		{
			_audioProcessor.Enabled = (invertorCheckBox.Checked || audioFilterCheckBox.Checked) && _controlIsEnabled;
		}

		/// <summary>
		/// Matching needs an exact frequency. When nothing matches, unticking raises the handler
		/// with the flag clear, and its delete finds no entry, so nothing changes.
		/// </summary>
		private void FrequencyChanged()
		{
			_frequency = _control.Frequency;
			
			foreach (InvertorEntry entry in _entries)
			{
				if (entry.Frequency == _frequency)
				{
					_automaticChangedFrequency = true;

					toneTrackBar.Value = entry.Tone;
					toneTrackBar_Scroll(null, null);

					invertorCheckBox.Checked = true;

					_automaticChangedFrequency = false;

					return;
				}
			}

			invertorCheckBox.Checked = false;
		}

		private void toneTrackBar_Scroll(object sender, EventArgs e)
		{
			// The label shows (5000 - value) / 2 in integer maths: 1000 gives 2000 Hz, 3000 gives
			// 1000 Hz, 0 gives 2500 Hz.
			label1.Text = "Tone - " + ((5000 - toneTrackBar.Value) / 2) + " Hz";
			_audioProcessor.Tone = toneTrackBar.Value;

			// Only a user slide with the inverter ticked updates the stored tone.
			if(invertorCheckBox.Checked && !_automaticChangedFrequency)
			{
				PersistTone();
			}
			
		}

		private void invertorCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_audioProcessor.InverterEnable = invertorCheckBox.Checked;
			SetGain();

			// Flag or not, the processor state above is already updated; only the list edits are
			// skipped.
			if (_automaticChangedFrequency)
			{
				return;
			}

			if(invertorCheckBox.Checked)
			{
				AddFrequencyToEntries();
			}
			else
			{
				DelFrequencyFromEntries();
			}	
		}

		private void AddFrequencyToEntries()
		{
			// Guards against duplicates, so each frequency has at most one entry.
			foreach (InvertorEntry entry in _entries)
			{
				if (entry.Frequency == _frequency)
				{
					return;
				}
			}

			InvertorEntry newEntry = new InvertorEntry();
			newEntry.Frequency = _frequency;
			newEntry.Tone = toneTrackBar.Value;
			_entries.Add(newEntry);
		}

		private void DelFrequencyFromEntries()
		{
			if (_entries.Count <= 0)
			{
				return;
			}

			foreach (InvertorEntry entry in _entries)
			{
				if (entry.Frequency == _frequency)
				{
					_entries.Remove(entry);

					return;
				}
			}
		}

		/// <summary>
		/// The matching entry is removed, retuned and appended at the end; the loop returns at once
		/// after changing the list.
		/// </summary>
		private void PersistTone()
		{
			foreach (InvertorEntry entry in _entries)
			{
				if (_entries.Count <= 0)
				{
					return;
				}

				if (entry.Frequency == _frequency)
				{
					_entries.Remove(entry);
					entry.Tone = toneTrackBar.Value;
					_entries.Add(entry);

					return;
				}
			}
		}

		private void EnableControls(bool enabled)
		{
			// Enabling needs the request, a playing radio and a detector other than WFM or RAW.
			enabled = enabled && _control.IsPlaying && (_control.DetectorType != DetectorType.WFM && _control.DetectorType != DetectorType.RAW);
			_controlIsEnabled = enabled;

			toneTrackBar.Enabled = enabled;
			invertorCheckBox.Enabled = enabled;
			audioFilterCheckBox.Enabled = enabled;
			lowFilterFrequencyNumericUpDown.Enabled = enabled;
			highFilterFrequencyNumericUpDown.Enabled = enabled;
			
			SetGain();
		}

		private void audioFilterCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_audioProcessor.FilterEnable = audioFilterCheckBox.Checked;
			SetGain();
		}

		private void lowFilterFrequencyNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			// The control limits the value to 0–1000 in steps of 10, so the cast to int loses
			// nothing.
			_audioProcessor.LowAudioFilterFrequency = 
							(int)lowFilterFrequencyNumericUpDown.Value;
		}

		private void highFilterFrequencyNumericUpDown_ValueChanged
														(object sender, EventArgs e)
		{
			// Limited to 1000–16000 in steps of 100.
			_audioProcessor.HighAudioFilterFrequency = 
							(int)highFilterFrequencyNumericUpDown.Value;
		}
	}
}
