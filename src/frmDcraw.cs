/*
 * Lets the user pick conversion settings for a DNG file and previews the result. Each control
 * handler writes one single-letter switch into _args through AddOrUpdateArgument, then calls
 * DoDevelop. When auto preview is on or a develop is forced, DoDevelop rebuilds txtArguments from
 * _args, formats _command, runs it through the shared CommandTool and decodes the returned stream
 * into pbMain. SetArguments goes the other way: it parses a switch string into _args and pushes
 * the values into the controls while _updatingControls holds the handlers off. Slider ranges must
 * be set before ResetAll assigns defaults, and no develop does work until a file is chosen.
 */
using RAWanizer.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Threading.Tasks;
using System.IO;
using System.Globalization;


namespace RAWanizer
{
	public partial class frmDcraw : Form
	{
		private const string _LIC_KEY = "YOUR_LICENSE_KEY";

		private string _dngFileName = string.Empty;
		private string _tiffFileName = string.Empty;
		private string _command = string.Empty;
		private string _workingFolder = string.Empty;
		/// <summary>
		/// One tool instance serves every develop; DevelopDng cancels its running task before
		/// starting the next one.
		/// </summary>
		private CommandTool _ctDcraw = new CommandTool(CommandTool.CommandToolTypeEnum.DcrawStdOut);

		public frmDcraw()
		{
			InitializeComponent();

			// When the tool reports a finished command, the handler loads the TIFF at
			// _tiffFileName into the picture box.
			_ctDcraw.OnCommandFinished += _ctDcraw_OnCommandFinished;

			// Trackbars hold scaled integers that the handlers divide back down. Brightness 0..50
			// becomes 0.0..5.0, gamma 0..100 and slope 0..200 are divided by 10, and the WB and CA
			// sliders are divided by 1000.
			tbBrigtness.Minimum = 0;
			tbBrigtness.Maximum = 50;

			tbHighlight.Minimum = 0;
			tbHighlight.Maximum = 9;

			tbNoise.Minimum = 0;
			tbNoise.Maximum = 99;

			tbQuality.Minimum = 0;
			tbQuality.Maximum = 3;

			tbGamma.Minimum = 0;
			tbGamma.Maximum = 100;

			tbSlope.Minimum = 0;
			tbSlope.Maximum = 200;

			cboColorSpace.Items.Clear();
			// The handler sends SelectedIndex, not Value, so the list order itself decides the
			// number written for "o".
			cboColorSpace.Items.Add(new ComboboxItem { Text = "None", Value = 0 });
			cboColorSpace.Items.Add(new ComboboxItem { Text = "sRGB", Value = 1 });
			cboColorSpace.Items.Add(new ComboboxItem { Text = "AdobeRGB", Value = 2 });
			cboColorSpace.Items.Add(new ComboboxItem { Text = "WideGamut", Value = 3 });
			cboColorSpace.Items.Add(new ComboboxItem { Text = "ProPhoto", Value = 4 });
			cboColorSpace.Items.Add(new ComboboxItem { Text = "XYZ", Value = 5 });

			tbWBRed.Minimum = 1000;
			tbWBRed.Maximum = 3000;
			tbWBGreen1.Minimum = 1000;
			tbWBGreen1.Maximum = 3000;
			tbWBBlue.Minimum = 1000;
			tbWBBlue.Maximum = 3000;
			tbWBGreen2.Minimum = 1000;
			tbWBGreen2.Maximum = 3000;

			tbCAredmag.Minimum = 950;
			tbCAredmag.Maximum = 1050;
			tbCAblumag.Minimum = 950;
			tbCAblumag.Maximum = 1050;

			tbBlack.Minimum = 0;
			tbBlack.Maximum = 2500;
			tbSaturation.Minimum = 0;
			tbSaturation.Maximum = 20000;

			cboWBPreset.Items.Clear();
			// Presets hold red, green and blue in thousandths, matching the WB slider scale. The
			// second green is not stored; the preset handler sets it to 1000.
			cboWBPreset.Items.Add(new ComboboxItem { Text = "Cloudy", Value = new int[] { 2336, 1000, 1334 } });
			cboWBPreset.Items.Add(new ComboboxItem { Text = "D65 lamp", Value = new int[] { 2395, 1000, 1253 } });
			cboWBPreset.Items.Add(new ComboboxItem { Text = "Tungsten", Value = new int[] { 1392, 1000, 2375 } });
			cboWBPreset.Items.Add(new ComboboxItem { Text = "Daylight", Value = new int[] { 2132, 1000, 1480 } });
			cboWBPreset.Items.Add(new ComboboxItem { Text = "Fluorescent", Value = new int[] { 1783, 1000, 1997 } });
			cboWBPreset.Items.Add(new ComboboxItem { Text = "Shade", Value = new int[] { 2531, 1000, 1223 } });
			cboWBPreset.Items.Add(new ComboboxItem { Text = "Flash", Value = new int[] { 2429, 1000, 1284 } });

			// This must come after the ranges are set, because values such as 1000 for the WB
			// sliders are outside a trackbar's default range and would throw. Auto preview is
			// still unchecked while it runs, so the events it raises do not start a develop.
			ResetAll();
		}

		/// <summary>
		/// Becomes true only once a DNG file is chosen; until then DevelopDng does nothing.
		/// </summary>
		private bool _okToDevelop = false;
		/// <summary>
		/// True while UpdateControls writes parsed values into the controls. AddOrUpdateArgument
		/// and DoDevelop ignore calls during that time, so the events raised by those assignments
		/// neither rewrite _args nor start develops.
		/// </summary>
		private bool _updatingControls = false;

		/// <summary>
		/// Maps a one-character switch to its value text. An empty value is a bare flag. Field
		/// initializers run before the constructor body, so this exists when ResetAll's events
		/// write to it.
		/// </summary>
		private Dictionary<string, string> _args = new Dictionary<string, string>();

		public void SetArguments(string arguments)
		{
			txtArguments.Text = arguments;
			UpdateArgumentsFromText(txtArguments.Text);
		}

		/// <summary>
		/// A null or empty path is ignored. Otherwise the first file Directory.GetFiles returns is
		/// taken and previewed if auto preview is on; a folder with no DNG leaves everything as it
		/// was. A missing folder makes GetFiles throw.
		/// </summary>
		public void SetWorkingFolder(string folderPath)
		{
			if (!string.IsNullOrEmpty(folderPath))
			{
				_workingFolder = folderPath;

				foreach (string s in Directory.GetFiles(_workingFolder, "*.dng"))
				{
					_dngFileName = s;
					_okToDevelop = true;
					DoDevelop(false);
					break;
				}
			}
		}

		private void btnOpenFile_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(_workingFolder))
			{
				openFile.InitialDirectory = _workingFolder;
			}
			if (openFile.ShowDialog(this) == DialogResult.OK)
			{
				_dngFileName = openFile.FileName;
				_okToDevelop = true;
				DoDevelop(false);
			}
		}

		/// <summary>
		/// Each piece after a dash gives its first character as the key and the rest as the value,
		/// which AddOrUpdateArgument trims. For example, "-b 1.0 -w -g 2.2 0.0" yields b="1.0",
		/// w="" and g="2.2 0.0". Keys already in _args that the text does not mention are kept.
		/// </summary>
		private void UpdateArgumentsFromText(string sourceText)
		{
			if (_args == null)
				_args = new Dictionary<string, string>();

			var keyValues = sourceText.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var keyValue in keyValues)
			{
				var key = keyValue.Substring(0, 1);
				var value = keyValue.Substring(1);

				AddOrUpdateArgument(key, value);
			}

			UpdateControls();
		}

		/// <summary>
		/// A zero black point or saturation level emits no switch. As an example, {b:"1.0", o:"0",
		/// k:"0", w:""} produces "-b 1.0 -o 0 -w ", with a trailing space.
		/// </summary>
		private void UpdateCommandTextBox()
		{
			txtArguments.Text = string.Empty;
			foreach (var arg in _args)
			{
				if ((arg.Key == "k" || arg.Key == "S") && arg.Value == "0")
				{
					//supress command
				}
				else
				{
					if (string.IsNullOrEmpty(arg.Value))
						txtArguments.Text += "-" + arg.Key + " ";
					else
						txtArguments.Text += "-" + arg.Key + " " + arg.Value + " ";
				}
			}
		}

		/// <summary>
		/// Removing the dot reverses the handlers' scaling, so "2.2" becomes 22 and "1.000" becomes
		/// 1000. Values must therefore carry exactly the decimals the handlers write and fall
		/// inside each control's range. "g" and "C" need two parts and "r" needs four. The flags
		/// only check boxes; a flag missing from _args does not uncheck anything.
		/// </summary>
		private void UpdateControls()
		{
			_updatingControls = true;

			foreach (var arg in _args)
			{
				switch (arg.Key)
				{
					case "b":
						tbBrigtness.Value = int.Parse(arg.Value.Replace(".", ""));
						break;
					case "H":
						tbHighlight.Value = int.Parse(arg.Value);
						break;
					case "n":
						tbNoise.Value = int.Parse(arg.Value);
						break;
					case "k":
						tbBlack.Value = int.Parse(arg.Value);
						break;
					case "S":
						tbSaturation.Value = int.Parse(arg.Value);
						break;
					case "q":
						tbQuality.Value = int.Parse(arg.Value);
						break;
					case "g":
						var slopeArrayValues = arg.Value.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
						tbGamma.Value = int.Parse(slopeArrayValues[0].Replace(".", ""));
						tbSlope.Value = int.Parse(slopeArrayValues[1].Replace(".", ""));
						break;
					case "o":
						cboColorSpace.SelectedIndex = int.Parse(arg.Value);
						break;
					case "w":
						chkUseCameraWB.Checked = true;
						break;
					case "6":
						chk16bit.Checked = true;
						break;
					case "h":
						chkHalfSize.Checked = true;
						break;
					case "r":
						var wbArray = arg.Value.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
						tbWBRed.Value = int.Parse(wbArray[0].Replace(".", ""));
						tbWBGreen1.Value = int.Parse(wbArray[1].Replace(".", ""));
						tbWBBlue.Value = int.Parse(wbArray[2].Replace(".", ""));
						tbWBGreen2.Value = int.Parse(wbArray[3].Replace(".", ""));
						break;
					case "C":
						var corgbArray = arg.Value.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
						tbCAredmag.Value = int.Parse(corgbArray[0].Replace(".", ""));
						tbCAblumag.Value = int.Parse(corgbArray[1].Replace(".", ""));
						break;
				}
			}

			_updatingControls = false;
		}

		/// <summary>
		/// A null value removes the key, and any other value, including an empty string for a bare
		/// flag, is stored trimmed. The method does nothing while controls are being filled from
		/// _args.
		/// </summary>
		private void AddOrUpdateArgument(string key, string value)
		{
			if (_updatingControls == false)
			{
				string sValue = string.Empty;

				if (_args.TryGetValue(key, out sValue))
				{
					if (value == null) _args.Remove(key);
					else _args[key.Trim()] = value.Trim();
				}
				else
				{
					if (value != null) _args.Add(key.Trim(), value.Trim());
				}
			}
		}

		/// <summary>
		/// This also brings txtArguments up to date with _args. The user switches come first,
		/// followed by three fixed switches and the quoted DNG path.
		/// </summary>
		private void CreateCommand()
		{
			UpdateCommandTextBox();

			var arguments = txtArguments.Text;
			_command = string.Format("{1} -c -v -T \"{0}\"", _dngFileName, arguments);
		}

		private void DoDevelop(bool forceDevelop = false)
		{
			if (_updatingControls == false)
			{
				if (chkAutoDev.Checked || forceDevelop)
				{
					// The name is built from the temp folder and the DNG's base name with .tiff;
					// only LoadTiff reads it.
					_tiffFileName = Path.GetTempPath() + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(_dngFileName) + ".tiff";
					CreateCommand();
					DevelopDng();
				}
			}
		}

		/// <summary>
		/// There is no await in the body, so it runs to completion on the calling UI thread. A null
		/// stream, or one that fails to decode, leaves the current preview unchanged.
		/// </summary>
		private async void DevelopDng()
		{
			if (_okToDevelop)
			{
				_ctDcraw.CancelTask();

				var ms = _ctDcraw.RunCommandStream(_command, 100000);
				if (ms != null)
				{
					try
					{
						Image previous = pbMain.Image;
						// The stream is not disposed here, since GDI+ needs the stream behind a
						// Bitmap to stay open for the Bitmap's life.
						pbMain.Image = new Bitmap(ms);
						// The box does not dispose an image it was given, so the replaced preview is released here.
						if (previous != null) previous.Dispose();
					}
					catch
					{ }
				}
			}
		}

		/// <summary>
		/// Runs the same tool call on a thread-pool thread and hands the stream back through the
		/// task.
		/// </summary>
		private Task<MemoryStream> Develop()
		{
			return Task.Run(() =>
			{
				return _ctDcraw.RunCommandStream(_command, 100000);
			});
		}

		private void LoadTiff()
		{
			// LoadAsync reads the file in the background and sets Image when it finishes.
			pbMain.LoadAsync(_tiffFileName);
		}

		private void _ctDcraw_OnCommandFinished(object sender, CommandFinishedEventArgs e)
		{
			LoadTiff();
		}

		/// <summary>
		/// Trackbar Value assignments do not raise Scroll, so brightness (through ValueChanged),
		/// the combo box and the checkboxes update _args here, and the other sliders' keys are removed.
		/// </summary>
		private void ResetAll()
		{
			// Of these, only brightness raises an event (ValueChanged), which writes "b" as "1.0".
			// If auto preview is already on, such events can start develops before the reset
			// finishes.
			tbBrigtness.Value = 10;
			tbHighlight.Value = 0;
			tbNoise.Value = 0;
			tbQuality.Value = 0;
			tbGamma.Value = 22;
			tbSlope.Value = 0;
			tbBlack.Value = 0;
			tbSaturation.Value = 0;

			// The slider arguments are dropped from _args entirely rather than stored as their
			// defaults, as before the first change.
			_args.Remove("k");
			_args.Remove("S");
			_args.Remove("H");
			_args.Remove("n");
			_args.Remove("q");
			_args.Remove("g");
			_args.Remove("r");
			_args.Remove("C");

			// Setting the index raises SelectedIndexChanged only if the index actually changes,
			// writing "o"="0". Each checkbox raises its handler only if it was checked, and the
			// handler then removes its flag.
			cboColorSpace.SelectedIndex = 0;
			chk16bit.Checked = false;
			chkHalfSize.Checked = false;
			chkUseCameraWB.Checked = false;

			tbWBRed.Value = 1000;
			tbWBGreen1.Value = 1000;
			tbWBBlue.Value = 1000;
			tbWBGreen2.Value = 1000;

			tbCAredmag.Value = 1000;
			tbCAblumag.Value = 1000;

			// Its handler disables the Preview button.
			chkAutoDev.Checked = true;

			EnableDisableControls();
		}

		private void EnableDisableControls()
		{
			// Manual WB sliders and presets are locked while camera WB is on; that is also when
			// "r" gets removed from _args.
			tbWBBlue.Enabled = !chkUseCameraWB.Checked;
			tbWBRed.Enabled = !chkUseCameraWB.Checked;
			tbWBGreen1.Enabled = !chkUseCameraWB.Checked;
			tbWBGreen2.Enabled = !chkUseCameraWB.Checked;
			cboWBPreset.Enabled = !chkUseCameraWB.Checked;
		}

		#region Develop Event Handlers

		private void btnDevelop_Click(object sender, EventArgs e)
		{
			// Forces a develop even when auto preview is off.
			DoDevelop(true);
		}

		#endregion

		private void tbBrightness_ValueChanged(object sender, EventArgs e)
		{
		}

		private void tbBrigtness_Scroll(object sender, EventArgs e)
		{

		}

		private void tbBrigtness_MouseDown(object sender, MouseEventArgs e)
		{

		}

		private void tbBrigtness_MouseUp(object sender, MouseEventArgs e)
		{

		}

		#region Save Event Handlers

		/// <summary>
		/// txtArguments is public, so the caller can read the switches after an OK close. Only
		/// CreateCommand and SetArguments rewrite it, so it holds the switches as of the last
		/// develop.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			Close();
			this.DialogResult = DialogResult.OK;
		}


		#endregion

		#region Control Arguments

		/// <summary>
		/// Hooked to ValueChanged rather than Scroll, so programmatic assignments from ResetAll and
		/// right-click also update "b". The invariant culture keeps a dot, for example 15 becoming
		/// "1.5", which UpdateControls strips back to 15.
		/// </summary>
		private void tbBrigtness_ValueChanged(object sender, EventArgs e)
		{
			string amount = ((double)tbBrigtness.Value / 10).ToString("0.0", CultureInfo.InvariantCulture);
			AddOrUpdateArgument("b", amount);

			DoDevelop();
		}

		private void tbBrigtness_Scroll_1(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Scroll fires only for user moves. The integer is written as is, so a value of 5 becomes
		/// "5".
		/// </summary>
		private void tbHighlight_Scroll(object sender, EventArgs e)
		{
			string amount = tbHighlight.Value.ToString("0");
			AddOrUpdateArgument("H", amount);

			DoDevelop();
		}

		private void tbNoise_Scroll(object sender, EventArgs e)
		{
			string amount = tbNoise.Value.ToString("0");
			AddOrUpdateArgument("n", amount);

			DoDevelop();
		}

		private void tbQuality_Scroll(object sender, EventArgs e)
		{
			string amount = tbQuality.Value.ToString("0");
			AddOrUpdateArgument("q", amount);

			DoDevelop();
		}

		private void tbBlack_Scroll(object sender, EventArgs e)
		{
			// Zero is stored as "0", which UpdateCommandTextBox then leaves out of the command.
			string amount = tbBlack.Value.ToString("0");
			AddOrUpdateArgument("k", amount);

			DoDevelop();
		}

		private void tbSaturation_Scroll_1(object sender, EventArgs e)
		{
			string amount = tbSaturation.Value.ToString("0");
			AddOrUpdateArgument("S", amount);

			DoDevelop();
		}

		private void label6_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Gamma and slope share the "g" switch, so moving either slider writes both; gamma 22 with
		/// slope 45 gives "2.2 4.5".
		/// </summary>
		private void tbGamma_Scroll(object sender, EventArgs e)
		{
			string gamma = ((double)tbGamma.Value / 10).ToString("0.0", CultureInfo.InvariantCulture);
			string slope = ((double)tbSlope.Value / 10).ToString("0.0", CultureInfo.InvariantCulture);

			AddOrUpdateArgument("g", gamma + " " + slope);

			DoDevelop();
		}

		private void tbSlope_Scroll(object sender, EventArgs e)
		{
			string gamma = ((double)tbGamma.Value / 10).ToString("0.0", CultureInfo.InvariantCulture);
			string slope = ((double)tbSlope.Value / 10).ToString("0.0", CultureInfo.InvariantCulture);

			AddOrUpdateArgument("g", gamma + " " + slope);

			DoDevelop();
		}

		private void cboColorSpace_SelectedIndexChanged(object sender, EventArgs e)
		{
			string index = cboColorSpace.SelectedIndex.ToString("0");

			AddOrUpdateArgument("o", index);

			DoDevelop();
		}

		private void cboWBPreset_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The cast needs a selected item. Value assignments raise no Scroll, so tbWB_Scroll is
			// called once afterwards to write "r". Daylight, for instance, gives "2.132 1.000
			// 1.480 1.000".
			var vals = (int[])((ComboboxItem)cboWBPreset.SelectedItem).Value;

			tbWBRed.Value = vals[0];
			tbWBGreen1.Value = vals[1];
			tbWBBlue.Value = vals[2];
			tbWBGreen2.Value = 1000;

			tbWB_Scroll(null, e);
		}

		private void chkHalfSize_CheckedChanged(object sender, EventArgs e)
		{
			if (chkHalfSize.Checked)
			{
				// An empty string keeps a bare "-h" switch, and null removes it.
				AddOrUpdateArgument("h", string.Empty);
			}
			else
			{
				AddOrUpdateArgument("h", null);
			}

			DoDevelop();
		}

		private void chkUseCameraWB_CheckedChanged(object sender, EventArgs e)
		{
			if (chkUseCameraWB.Checked)
			{
				AddOrUpdateArgument("w", string.Empty);
				// Manual multipliers are dropped when camera WB is on. Unchecking does not restore
				// them; "r" comes back only when a WB slider or preset is changed.
				AddOrUpdateArgument("r", null);

			}
			else
			{
				AddOrUpdateArgument("w", null);
			}

			EnableDisableControls();
			DoDevelop();
		}

		private void chk16bit_CheckedChanged(object sender, EventArgs e)
		{
			if (chk16bit.Checked)
			{
				AddOrUpdateArgument("6", string.Empty);
			}
			else
			{
				AddOrUpdateArgument("6", null);
			}

			DoDevelop();
		}

		private void tbWB_Scroll(object sender, EventArgs e)
		{
			// Values are written in thousandths, so 1250 becomes "1.250". The order red, green,
			// blue, second green is the order UpdateControls reads back.
			string r = ((double)tbWBRed.Value / 1000).ToString("0.000", CultureInfo.InvariantCulture);
			string g1 = ((double)tbWBGreen1.Value / 1000).ToString("0.000", CultureInfo.InvariantCulture);
			string b = ((double)tbWBBlue.Value / 1000).ToString("0.000", CultureInfo.InvariantCulture);
			string g2 = ((double)tbWBGreen2.Value / 1000).ToString("0.000", CultureInfo.InvariantCulture);

			AddOrUpdateArgument("r", r + " " + g1 + " " + b + " " + g2);

			DoDevelop();
		}

		private void tbCA_Scroll(object sender, EventArgs e)
		{
			// The range 950..1050 becomes "0.950".."1.050", with the red slider first and the blue
			// slider second.
			string r = ((double)tbCAredmag.Value / 1000).ToString("0.000", CultureInfo.InvariantCulture);
			string g = ((double)tbCAblumag.Value / 1000).ToString("0.000", CultureInfo.InvariantCulture);

			AddOrUpdateArgument("C", r + " " + g);

			DoDevelop();
		}

		#endregion

		/// <summary>
		/// A right-click restores the default and then calls the slider's handler, because
		/// assigning Value raises no Scroll. For brightness that handler is empty, and ValueChanged
		/// has already written "b".
		/// </summary>
		private void tbBrigtness_MouseDown_1(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbBrigtness.Value = 10;
				tbBrigtness_Scroll_1(sender, null);
			}
		}

		private void tbHighlight_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbHighlight.Value = 0;
				tbHighlight_Scroll(sender, null);
			}
		}

		private void tbNoise_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbNoise.Value = 0;
				tbNoise_Scroll(sender, null);
			}
		}

		private void tbWBRed_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbWBRed.Value = 1000;
				tbWB_Scroll(sender, null);
			}
		}

		private void tbWBGreen1_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbWBGreen1.Value = 1000;
				tbWB_Scroll(sender, null);
			}
		}

		/// <summary>
		/// Gamma 22 is written as "2.2", paired with the current slope.
		/// </summary>
		private void tbGamma_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbGamma.Value = 22;
				tbGamma_Scroll(sender, null);
			}
		}

		private void tbSlope_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbSlope.Value = 0;
				tbSlope_Scroll(sender, null);
			}
		}

		private void tbQuality_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbQuality.Value = 0;
				tbQuality_Scroll(sender, null);
			}
		}

		private void tbBlack_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The reset writes "k"="0", which the command then omits.
				tbBlack.Value = 0;
				tbBlack_Scroll(sender, null);
			}
		}

		private void tbSaturation_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbSaturation.Value = 0;
				tbSaturation_Scroll_1(sender, null);
			}

		}

		private void tbWBBlue_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbWBBlue.Value = 1000;
				tbWB_Scroll(sender, null);
			}
		}

		private void tbWBGreen2_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbWBGreen2.Value = 1000;
				tbWB_Scroll(sender, null);
			}

		}

		private void tbCAredmag_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbCAredmag.Value = 1000;
				tbCA_Scroll(sender, null);
			}
		}

		private void tbCAblumag_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				tbCAblumag.Value = 1000;
				tbCA_Scroll(sender, null);
			}
		}

		private void btnReset_Click(object sender, EventArgs e)
		{
			ResetAll();
			// ResetAll leaves auto preview checked, so this develop runs once a file is loaded.
			DoDevelop();
		}

		private void chkAutoDev_CheckedChanged(object sender, EventArgs e)
		{
			if (chkAutoDev.Checked)
			{
				// While auto preview is on, every change already develops, so the Preview button
				// is disabled.
				btnDevelop.Enabled = false;
			}
			else
			{
				btnDevelop.Enabled = true;
			}
		}
	}
}
