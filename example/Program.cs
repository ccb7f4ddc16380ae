// The example caller of the library: does with a RAW clip (or a folder of DNG frames) what the
// main program would do with ProcessItem and frmDcraw, and no more.
// Usage: Example <RAW clip or DNG folder> <step>... [Name=Value]...
// Steps, run in the order given: merge extract thumbs dcraw convert proxy video cineform
// Name=Value sets the property of that name of GlobalSettings, ProcessSettings or Settings.Default.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RAWanizer;
using RAWanizer.Properties;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        GlobalSettings globalSettings = new GlobalSettings();
        // The item keeps this same GlobalSettings object, so a later change to it, such as the one
        // made in the dcraw step, reaches the item's next steps.
        ProcessSettings processSettings = new ProcessSettings { GlobalSettings = globalSettings };
        // This is set before the Name=Value arguments are applied, so a CineformPath=... argument
        // can still override it.
        Settings.Default.CineformPath = Path.Combine(Application.StartupPath, "Tools");
        // Splitting at the first '=' only keeps any later '=' in the value: "VideoTypeCustom=-q=2"
        // gives the name VideoTypeCustom and the value "-q=2".
        foreach (string[] pair in args.Where(a => a.Contains("=")).Select(a => a.Split(new[] { '=' }, 2)))
        {
            // The first of the three objects with a public property of that name wins, in the
            // order global, process, application settings; a name none of them has makes First
            // throw.
            object target = new object[] { globalSettings, processSettings, Settings.Default }.First(o => o.GetType().GetProperty(pair[0]) != null);
            PropertyInfo property = target.GetType().GetProperty(pair[0]);
            // The text is converted with the invariant culture to the property's type, so "True"
            // sets a bool and "4" sets an int such as DcrawInstances.
            property.SetValue(target, Convert.ChangeType(pair[1], property.PropertyType, CultureInfo.InvariantCulture));
        }

        ProcessItem item = Directory.Exists(args[0])
            ? new ProcessItem(new DirectoryInfo(args[0]), null, processSettings)
            : new ProcessItem(new FileInfo(args[0]), null, processSettings);

        bool failed = false;
        ManualResetEvent finished = new ManualResetEvent(false);
        // A single unsuccessful report makes failed true for the rest of the run, and that report
        // also releases the wait just as a finished one does.
        item.OnProcessItemStatus += (sender, e) =>
        {
            Console.WriteLine("{0} {1}/{2} finished={3} success={4} {5}", e.ProcessType, e.Current, e.Total, e.IsFinished, e.Success, (e.Log ?? "").Trim().Replace(Environment.NewLine, " | "));
            failed |= !e.Success;
            if (e.IsFinished || !e.Success)
            {
                finished.Set();
            }
        };
        Console.CancelKeyPress += (sender, e) =>
        {
            // Cancelling the key press keeps the process alive and asks the item to abort instead.
            e.Cancel = true;
            item.AbortProcess();
        };

        // Steps run in the order given, and Name=Value arguments placed between them are skipped
        // here.
        foreach (string step in args.Skip(1).Where(a => !a.Contains("=")))
        {
            // The event is reset so that a signal left from the previous step does not release
            // this step's wait at once.
            finished.Reset();
            switch (step)
            {
                case "merge":
                    item.MergeSplitFiles();
                    break;
                case "extract":
                    item.ExtractDngFromRaw();
                    // A folder already holds its DNG frames: nothing runs and nothing reports.
                    if (!item.IsFolder)
                    {
                        finished.WaitOne();
                    }
                    break;
                case "thumbs":
                    item.MakeThumbImages(null);
                    break;
                case "dcraw":
                    using (frmDcraw dialog = new frmDcraw())
                    {
                        dialog.SetArguments(globalSettings.DcrawCustom);
                        dialog.SetWorkingFolder(item.GetDngFolder());
                        // The arguments are stored, and custom dcraw switched on, only when the
                        // dialog ends with OK.
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            globalSettings.DcrawCustom = dialog.txtArguments.Text;
                            globalSettings.DcrawUseCustom = true;
                        }
                    }
                    break;
                case "convert":
                    item.ConvertDngToTiff();
                    break;
                case "proxy":
                    item.MakeVideoFromTiff(ProcessItem.ProcessTypeEnum.MakeProxyFromTiff);
                    finished.WaitOne();
                    break;
                case "video":
                    item.MakeVideoFromTiff(ProcessItem.ProcessTypeEnum.MakeVideoFromTiff);
                    finished.WaitOne();
                    break;
                case "cineform":
                    item.CineformRaw2Video();
                    break;
                default:
                    Console.WriteLine("Unknown step: " + step);
                    // An unknown step ends the run with 2, but any steps before it have already
                    // run.
                    return 2;
            }
        }
        return failed ? 1 : 0;
    }
}
