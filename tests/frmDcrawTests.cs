/*
 * Checks frmDcraw by reading the dcraw option string it writes into txtArguments and the preview
 * image it develops from the DNG in its working folder. Private controls are reached by
 * reflection. Slider moves and right-clicks go through the protected On* methods, so the form's
 * handlers run as they do for a user. Open makes a one-frame clip, extracts its DNG, shows the
 * form, and only then sets the working folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RAWanizer;
using Xunit;

/// <summary>
/// Drives the dialog as its caller and a user do: SetArguments, SetWorkingFolder, its controls
/// (events raised as a user raises them) and Save.
/// </summary>
public class frmDcrawTests
{
    /// <summary>
    /// Covers private fields of the form as well as the protected On* methods of TrackBar and
    /// Control.
    /// </summary>
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    static T Get<T>(frmDcraw form, string name)
    {
        // An unknown name makes GetField return null, so GetValue then throws.
        return (T)typeof(frmDcraw).GetField(name, Private).GetValue(form);
    }

    /// <summary>Moves a slider as the user does, which raises Scroll.</summary>
    static void Slide(frmDcraw form, string name, int value)
    {
        TrackBar slider = Get<TrackBar>(form, name);
        slider.Value = value;
        // Setting Value alone does not raise Scroll, which WinForms raises only for user input.
        // Calling the protected OnScroll raises it.
        typeof(TrackBar).GetMethod("OnScroll", Private).Invoke(slider, new object[] { EventArgs.Empty });
    }

    static void RightClick(frmDcraw form, string name)
    {
        // Raises MouseDown with the right button at (5, 5), as a click on the control would.
        typeof(Control).GetMethod("OnMouseDown", Private).Invoke(Get<Control>(form, name), new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
    }

    static string Arguments(frmDcraw form)
    {
        // The leading space lets every option, the first one too, be matched as " -x ".
        return " " + form.txtArguments.Text;
    }

    static Image Preview(frmDcraw form)
    {
        return Get<PictureBox>(form, "pbMain").Image;
    }

    /// <summary>A shown dialog previewing the first frame of a clip.</summary>
    static frmDcraw Open()
    {
        string clip = Path.Combine(TestClip.NewFolder(), "A001.RAW");
        TestClip.Make(clip, 1);
        // Writes A001-000000.dng beside the clip, the DNG the form previews.
        new CommandTool(CommandTool.CommandToolTypeEnum.Raw2dng).RunCommand("\"" + clip + "\" A001-", Path.GetDirectoryName(clip));
        frmDcraw form = new frmDcraw();
        form.Show();
        form.SetWorkingFolder(Path.GetDirectoryName(clip));
        return form;
    }

    [Fact]
    public void WorkingFolderPreviewsItsDng()
    {
        using (frmDcraw form = new frmDcraw())
        {
            form.SetWorkingFolder(TestClip.NewFolder());
            Assert.Null(Preview(form));
            // A folder with no DNG gives no preview and writes no options.
            Assert.Equal("", form.txtArguments.Text);
        }
        using (frmDcraw form = Open())
        {
            Assert.Equal(TestClip.Width, Preview(form).Width);
            TestClip.AssertPicture(Preview(form));
            Assert.Equal(" -b 1.0 -o 0 ", Arguments(form));
        }
    }

    [Fact]
    public void EachControlWritesItsOptionAndPreviewsAgain()
    {
        using (frmDcraw form = Open())
        {
            // Brightness is set through Value, not Slide, yet still appears as -b 2.0: 20 becomes
            // 2.0 by dividing by 10. In the same way, gamma 24 and slope 10 become -g 2.4 1.0, and
            // red 2000 and CA 1010 divide by 1000.
            Get<TrackBar>(form, "tbBrigtness").Value = 20;
            Slide(form, "tbHighlight", 3);
            Slide(form, "tbNoise", 50);
            Slide(form, "tbQuality", 2);
            Slide(form, "tbGamma", 24);
            Slide(form, "tbSlope", 10);
            Get<ComboBox>(form, "cboColorSpace").SelectedIndex = 2;
            Slide(form, "tbCAredmag", 1010);
            Slide(form, "tbBlack", 0);
            Slide(form, "tbSaturation", 5000);
            Slide(form, "tbWBRed", 2000);
            // Black at 0 writes no -k.
            Assert.Equal(" -b 2.0 -o 2 -H 3 -n 50 -q 2 -g 2.4 1.0 -C 1.010 1.000 -S 5000 -r 2.000 1.000 1.000 1.000 ", Arguments(form));

            Slide(form, "tbSaturation", 0);
            Slide(form, "tbBlack", 100);
            Get<ComboBox>(form, "cboWBPreset").SelectedIndex = 0;
            // The white-balance preset's own multipliers replace the sliders' values.
            Assert.Contains(" -k 100 -r 2.336 1.000 1.334 1.000 ", Arguments(form));
            // Saturation at 0 drops -S.
            Assert.DoesNotContain("-S", Arguments(form));

            Get<CheckBox>(form, "chkUseCameraWB").Checked = true;
            Get<CheckBox>(form, "chk16bit").Checked = true;
            Image full = Preview(form);
            Get<CheckBox>(form, "chkHalfSize").Checked = true;
            Assert.Contains(" -w ", Arguments(form));
            Assert.Contains(" -6 ", Arguments(form));
            Assert.Contains(" -h ", Arguments(form));
            Assert.DoesNotContain("-r", Arguments(form));
            // Camera white balance writes -w, drops -r, and disables the manual white-balance
            // controls.
            Assert.False(Get<TrackBar>(form, "tbWBRed").Enabled || Get<ComboBox>(form, "cboWBPreset").Enabled);
            Assert.NotSame(full, Preview(form));
            // Half size develops a new preview image at half width.
            Assert.Equal(TestClip.Width / 2, Preview(form).Width);
        }
    }

    [Fact]
    public void RightClickRestoresTheSlidersDefault()
    {
        using (frmDcraw form = Open())
        {
            Get<TrackBar>(form, "tbBrigtness").Value = 30;
            Slide(form, "tbHighlight", 5);
            Slide(form, "tbWBBlue", 2500);
            RightClick(form, "tbBrigtness");
            RightClick(form, "tbHighlight");
            RightClick(form, "tbWBBlue");
            Assert.Equal(10, Get<TrackBar>(form, "tbBrigtness").Value);
            Assert.Equal(1000, Get<TrackBar>(form, "tbWBBlue").Value);
            // Restored defaults are still written out: -H 0 and four 1.000 multipliers remain.
            Assert.Equal(" -b 1.0 -o 0 -H 0 -r 1.000 1.000 1.000 1.000 ", Arguments(form));
        }
    }

    [Fact]
    public void ResetRestoresEveryDefault()
    {
        using (frmDcraw form = Open())
        {
            form.SetArguments("-b 2.5 -o 3 -w -6 -h");
            Slide(form, "tbGamma", 45);
            Slide(form, "tbWBRed", 2000);
            Get<Button>(form, "btnReset").PerformClick();
            Assert.Equal(new[] { 10, 22, 0 }, new[] { Get<TrackBar>(form, "tbBrigtness").Value, Get<TrackBar>(form, "tbGamma").Value, Get<ComboBox>(form, "cboColorSpace").SelectedIndex });
            Assert.False(Get<CheckBox>(form, "chkUseCameraWB").Checked || Get<CheckBox>(form, "chk16bit").Checked || Get<CheckBox>(form, "chkHalfSize").Checked);
            // Reset also re-enables the white-balance controls and turns automatic preview back
            // on.
            Assert.True(Get<TrackBar>(form, "tbWBRed").Enabled && Get<CheckBox>(form, "chkAutoDev").Checked);
            Assert.Equal(" -b 1.0 -o 0 ", Arguments(form));
        }
    }

    [Fact]
    public void PreviewButtonDevelopsWhenAutoPreviewIsOff()
    {
        using (frmDcraw form = Open())
        {
            Button preview = Get<Button>(form, "btnDevelop");
            // The develop button stays disabled while automatic preview is on.
            Assert.False(preview.Enabled);
            Get<CheckBox>(form, "chkAutoDev").Checked = false;
            Assert.True(preview.Enabled);

            Image before = Preview(form);
            Get<CheckBox>(form, "chkHalfSize").Checked = true;
            // With automatic preview off, a change updates the options but keeps the same preview
            // image until the button is pressed.
            Assert.Same(before, Preview(form));
            preview.PerformClick();
            Assert.Equal(TestClip.Width / 2, Preview(form).Width);
            Assert.Contains(" -h ", Arguments(form));
        }
    }

    [Fact]
    public void SetArgumentsLoadsTheControls()
    {
        using (frmDcraw form = Open())
        {
            form.SetArguments("-b 1.5 -g 2.4 1.0 -o 2 -6 -r 2.000 1.000 1.500 1.000");
            // Parsing -g 2.4 1.0 sets gamma 24 and slope 10, and the -r multipliers set red 2000
            // and blue 1500.
            Assert.Equal(new[] { 15, 24, 10, 2000, 1500 }, new[] { "tbBrigtness", "tbGamma", "tbSlope", "tbWBRed", "tbWBBlue" }.Select(n => Get<TrackBar>(form, n).Value));
            Assert.Equal(2, Get<ComboBox>(form, "cboColorSpace").SelectedIndex);
            Assert.True(Get<CheckBox>(form, "chk16bit").Checked);

            Slide(form, "tbHighlight", 1);
            // Parsed options keep their order, and an option set later is appended at the end.
            Assert.Equal(" -b 1.5 -o 2 -g 2.4 1.0 -6 -r 2.000 1.000 1.500 1.000 -H 1 ", Arguments(form));
        }
    }

    [Fact]
    public void SaveClosesWithOkAndKeepsTheArguments()
    {
        using (frmDcraw form = new frmDcraw())
        {
            form.SetArguments("-b 2.0 -o 1");
            form.Shown += (sender, e) => Get<Button>(form, "btnSave").PerformClick();
            // Save is clicked once the dialog is shown, and ShowDialog must return OK.
            Assert.Equal(DialogResult.OK, form.ShowDialog());
            // The text stays exactly as given, without a trailing space, so Save does not rebuild
            // it.
            Assert.Equal("-b 2.0 -o 1", form.txtArguments.Text);
        }
    }
}
