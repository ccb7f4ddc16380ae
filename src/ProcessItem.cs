/*
 * Wraps one camera RAW clip (with any split parts) or a folder of DNG frames, and runs external
 * command-line tools over it in stages: merging split parts, extracting DNG frames, converting
 * DNGs to TIFF, encoding proxy or final video through FFmpeg or FFmbc, a Cineform conversion, and
 * making thumbnails. The caller invokes each stage through its own public method, and stages pass
 * results to one another mostly through the file system. The folder getters decide where each
 * stage writes and the next one reads. Progress and completion reach listeners through one event,
 * raised by ProcessItemStatus and posted asynchronously to the caller control when one is given.
 * Per-stage status properties and a single cancel flag are updated from the tools' callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RAWanizer.Properties;
using System.Windows.Forms;
using System.Drawing;

namespace RAWanizer
{
    /// <summary>
    /// One instance per queued item. The constructor decides whether it is a file (ProcessFile,
    /// SplitFiles) or a folder (ProcessFolder), and most members branch on IsFolder, so the
    /// property for the other mode stays null and must not be read.
    /// </summary>
    public class ProcessItem
    {
        // types and enums //
        public delegate void ProcessItemStatusHandler(object sender, ProcessItemStatusEventArgs e);

        /// <summary>
        /// Lifecycle of one stage. Queued is the first member and so the default value, which every
        /// status property holds until its stage runs. Progress handlers move a stage to Processing
        /// or Canceled, and the command finish handlers set Processed even when the tool reported
        /// failure.
        /// </summary>
        public enum ProcessStutusEnum
        {
            Queued,
            Processing,
            Processed,
            /// <summary>
            /// Set when a progress callback sees the cancel flag, when a DNG-to-TIFF run is
            /// cancelled, or by MakeVideoFromTiff when no image sequence is found.
            /// </summary>
            Canceled
        }

        /// <summary>
        /// Identifies a stage in status events and in CurrentProcessType. MakeProxyFromTiff and
        /// MakeVideoFromTiff both run through MakeVideoFromTiff and share MakeVideoFromTiffStatus;
        /// the value passed picks the source folders and the cleanup done after encoding.
        /// </summary>
        public enum ProcessTypeEnum
        {
            ExtractDngFromRaw,
            ConvertDngToTiff,
            MakeProxyFromTiff,
            MakeVideoFromTiff,
            CineformRaw2video,
            /// <summary>
            /// Reported by MergeSplitFiles in its events; CurrentProcessType is never set to it.
            /// </summary>
            MergeSplitFiles
        }

        /// <summary>
        /// EventHanlder to fire after process status event
        /// </summary>
        public event ProcessItemStatusHandler OnProcessItemStatus;
        
        /// <summary>
        /// Set by AbortProcess and checked by each command's progress handler, which then cancels
        /// that command. Nothing in this class clears it, so after an abort any later progress
        /// callback on this instance also cancels its command.
        /// </summary>
        private bool _cancelPending = false;
        /// <summary>
        /// Frame counts for the DNG-to-TIFF stage: _total is the number of matching DNG files, and
        /// _current is the number converted or skipped so far. _current is incremented with
        /// Interlocked because Parallel.ForEach workers update it concurrently.
        /// </summary>
        private long _total;
        private long _current;


        // public fields //
        public FileInfo ProcessFile { get; set; } // process item is a single file
        /// <summary>
        /// The file constructor fills this with the clip's other parts in name order. It stays
        /// empty for folders and for the string constructor, and MergeSplitFiles clears it after a
        /// merge.
        /// </summary>
        public List<FileInfo> SplitFiles { get; set; } // split parts belonging to the process item file
        /// <summary>
        /// Set only for folder items; file items leave it null.
        /// </summary>
        public DirectoryInfo ProcessFolder { get; set; } // process item is a folder (containing multiple files to process)
        /// <summary>
        /// Kept in step with ProcessFile or ProcessFolder. ExtractDngFromRaw and CineformRaw2Video
        /// pass it to the tools, and MergeSplitFiles repoints it at the merged file.
        /// </summary>
        public string FullName { get; set; } // represents the full name of process item file or folder
        public bool IsFolder { get; set; } // process item is a folder
        
        public ProcessStutusEnum MergeSplitFilesStatus { get; set; }
        public ProcessStutusEnum ExtractDngFromRawStatus { get; set; }
        public ProcessStutusEnum CineformRaw2videoStatus { get; set; }
        public ProcessStutusEnum ConvertDngToTiffStatus { get; set; }
        public ProcessStutusEnum MakeVideoFromTiffStatus { get; set; }

        /// <summary>
        /// Gets the configuration
        /// </summary>
        public ProcessSettings ProcessConfig { get; set; }

        /// <summary>
        /// Gets the current type of process (if any)
        /// </summary>
        public ProcessTypeEnum CurrentProcessType { get; set; }

        /// <summary>
        /// Cached camera metadata. GetFrameRate fills it on first use when camera fps is enabled;
        /// MakeThumbImages reads its own copy and does not store it here.
        /// </summary>
        public RawMetaData MetaData { get; set; }

        /// <summary>
        /// Gets the Name of the raw input element (the folder name (with extension) or the filename (with extension)
        /// Depending on what is set "IsFolder"  / "ProcessFolder" or "ProcessFile"
        /// </summary>
        public string Name
        {
            get
            {
                // Reads whichever of ProcessFolder or ProcessFile matches IsFolder; each
                // constructor sets that one.
                if (IsFolder)
                {
                    return ProcessFolder.Name;
                }
                else
                {
                    return ProcessFile.Name;
                }
            }
        }

        // private fields //
        private CommandTool _ctRaw2Dng = new CommandTool(CommandTool.CommandToolTypeEnum.Raw2dng);
        /// <summary>
        /// The Cineform executable path is built from the saved settings once, when the item is
        /// created, so a later change to CineformPath does not affect items that already exist.
        /// </summary>
        private CommandTool _ctCine2Video = new CommandTool(Settings.Default.CineformPath + Path.DirectorySeparatorChar + "RAW2GPCF.exe", CommandTool.CommandToolTypeEnum.Cineform);
        /// <summary>
        /// Created anew on each MakeVideoFromTiff call, as either FFmbc or FFmpeg, and kept so its
        /// progress handler can cancel it.
        /// </summary>
        private CommandTool _ctVideo;
        /// <summary>
        /// Shared by all thumbnail conversions; its output is read back as a stream rather than
        /// from a file.
        /// </summary>
        private CommandTool _ctDcrawStdOut = new CommandTool(CommandTool.CommandToolTypeEnum.DcrawStdOut);
        /// <summary>
        /// Non-null only while ConvertDngToTiff runs, so that AbortProcess can stop the parallel
        /// loop.
        /// </summary>
        private CancellationTokenSource _cts = null;
        private Control _caller = null; // the UI control calling this instance's functions as result of an user action

        /// <summary>
        /// Call a user interface interactive event with an asynchronous event
        /// </summary>
        /// <param name="current"></param>
        /// <param name="total"></param>
        /// <param name="processType"></param>
        /// <param name="isFinished"></param>
        /// <param name="success"></param>
        /// <param name="log"></param>
        /// <param name="speed"></param>
        private void ProcessItemStatus(long current, long total, ProcessTypeEnum processType, bool isFinished = false, bool success = true, string log = null, short speed = 0)
        {
            // With no subscriber, no event args are built and nothing is sent.
            if (OnProcessItemStatus == null)
            {
                return;
            }

            ProcessItemStatusEventArgs ei = new ProcessItemStatusEventArgs();
            ei.Current = current;
            ei.Total = total;
            ei.IsFinished = isFinished;
            ei.Speed = speed;
            ei.Log = log;
            ei.Success = success;
            ei.ProcessType = processType;
            ei.sender = this;
            // we call user interface events async as we do not want to risk blocking/lagging the processing thread
            if (_caller != null)
            {
                // On this path the handler's sender argument is the caller control, not this item;
                // the item itself travels in the args' sender field.
                _caller.BeginInvoke(OnProcessItemStatus, _caller, ei);
            }
            else
            {
                // Without a caller control, the handler runs synchronously on whatever thread
                // raised the status, which may be a tool callback or a Parallel.ForEach worker.
                OnProcessItemStatus(this, ei);
            }
        }

        /// <summary>
        /// ProcessItem Constructor for files process items
        /// </summary>
        /// <param name="fi">The RAW file to process</param>
        /// <param name="caller">the caller control to call back events async (if null no async calls)</param>
        /// <param name="processSettings">the configuration to use when processing this process item</param>
        public ProcessItem(FileInfo fi, Control caller, ProcessSettings processSettings)
        {
            _caller = caller;
            ProcessFile = fi;
            FullName = fi.FullName;
            ProcessConfig = processSettings;
            // Must come after the assignments above, since it reads IsFolder, ProcessFile and
            // ProcessConfig. It also writes into the ProcessSettings object passed in. A settings
            // object shared by several items therefore keeps the first item's TargetFolder, while
            // each new item replaces FilePrefix.
            SetTargetFolder();

            // MergeSplitFiles and MakeThumbImages read this list, so every constructor sets it to
            // an empty list rather than leaving it null.
            SplitFiles = new List<FileInfo>();

            // An extension starting with ".r" in any case also matches the main file itself, for
            // example A001.RAW, so the name check below drops it. Other parts such as A001.R00
            // and A001.R01 are kept in name order.
            foreach (FileInfo f in fi.Directory.GetFiles(Path.GetFileNameWithoutExtension(fi.Name) + ".*").Where(f => f.Extension.StartsWith(".r", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f.Name))
            {
                if (f.Name != fi.Name)
                {
                    SplitFiles.Add(f);
                }
            }

        }

        /// <summary>
        /// ProcessItem Constructor for folder process items
        /// </summary>
        /// <param name="di">The folder to process</param>
        /// <param name="caller">the caller control to call back events async (if null no async calls)</param>
        /// <param name="processSettings">the configuration to use when processing this process item</param>
        public ProcessItem(DirectoryInfo di, Control caller, ProcessSettings processSettings)
        {
            _caller = caller;
            // Marks the item as a folder before SetTargetFolder runs. The folder is used as its
            // own DNG folder, because GetDngFolder returns the folder itself for folder items.
            IsFolder = true;
            ProcessFolder = di;
            FullName = di.FullName;
            ProcessConfig = processSettings;
            SetTargetFolder();
            // Folders have no split parts, so this list stays empty and MergeSplitFiles does
            // nothing for them.
            SplitFiles = new List<FileInfo>();
        }

        /// <summary>
        /// ProcessItem Constructor for generic process items
        /// </summary>
        /// <param name="FullName">the process item name</param>
        /// <param name="caller">the caller control to call back events async (if null no async calls)</param>
        /// <param name="isFolder">whether the process item is a folder or a file</param>
        /// <param name="processSettings">the configuration to use when processing this process item</param>
        public ProcessItem(string FullName, Control caller, bool isFolder, ProcessSettings processSettings)
        {
            _caller = caller;
            IsFolder = isFolder;
            ProcessConfig = processSettings;
            if (IsFolder)
            {
                ProcessFolder = new DirectoryInfo(FullName);
                // The parameter FullName hides the property, so this. is required. The stored
                // value is the absolute path from DirectoryInfo, not the string as passed.
                this.FullName = ProcessFolder.FullName;
            }
            else
            {
                ProcessFile = new FileInfo(FullName);
                this.FullName = ProcessFile.FullName;
            }

            // Runs after ProcessFolder or ProcessFile is set, because it reads whichever one
            // IsFolder selects.
            SetTargetFolder();
            SplitFiles = new List<FileInfo>();
        }

        /// <summary>
        /// Returns the frame rate as the text that fills the encoder's {InputVideoFps} placeholder.
        /// Folder items always use the global setting. File items use the camera rate from the RAW
        /// metadata when UseCameraFps is on and that value is non-empty, and the global setting
        /// otherwise.
        /// </summary>
        private string GetFrameRate()
        {
            if (!IsFolder)
            {
                // The metadata is read once, only for the camera frame rate, and then cached in
                // MetaData for later calls.
                if (MetaData == null && Settings.Default.UseCameraFps)
                {
                    MetaData = RawUtility.ReadRawMetaData(ProcessFile);
                }

                // When UseCameraFps is off, the && stops before MetaData is read, so a null
                // MetaData causes no error on that path.
                if (Settings.Default.UseCameraFps && !String.IsNullOrEmpty(MetaData.FpsFormatted))
                {
                    return MetaData.FpsFormatted;
                }
                else
                {
                    return ProcessConfig.GlobalSettings.FrameRate;
                }
            }
            else
            {
                return ProcessConfig.GlobalSettings.FrameRate;
            }

        }


        // set target folder when none defined
        // folder: of .RAW is folder name
        // files: the same folder as the .RAW
        // also sets the file prefix when processing files
        private void SetTargetFolder()
        {
            // target only if not provided
            if (String.IsNullOrEmpty(ProcessConfig.TargetFolder))
            {
                // The default target sits next to the source: the folder itself for folder items,
                // or the RAW file's directory for file items.
                if (IsFolder)
                {
                    ProcessConfig.TargetFolder = ProcessFolder.FullName;
                }
                else
                {
                    ProcessConfig.TargetFolder = ProcessFile.DirectoryName;
                }
            }

            // prefix slightly differs depending on file or folder name
            ProcessConfig.FilePrefix = "M";
            // The prefix is the item's name without its extension, plus a dash. For example,
            // A001.RAW gives A001-, and a folder named clip.01 gives clip- because the text after
            // the last dot is dropped. The prefix is passed to the DNG tool, and MakeVideoFromTiff
            // builds its input frame pattern from it.
            if (IsFolder)
            {
                string d = Path.GetFileNameWithoutExtension(ProcessFolder.Name);
                ProcessConfig.FilePrefix = String.Format("{0}-", d);
            }
            else
            {
                string d = Path.GetFileNameWithoutExtension(ProcessFile.Name);
                ProcessConfig.FilePrefix = String.Format("{0}-", d);
            }

        }

        /// <summary>
        /// Merges all split files for this ProcessItem and creates a single .RAW file with the merged files
        /// </summary>
        public string MergeSplitFiles()
        {
            // Only file items with at least one split part are merged; any other item falls
            // through to a success event and an empty string. The return value is empty on success
            // and holds the exception message on failure, and a finished status event is raised in
            // both cases.
            if (!IsFolder && SplitFiles.Count > 0)
            {
                long totalFileSizeAccumulator = 0;
                // Default layout: slot 0 holds the main file and the following slots hold each
                // part. They are all written to a new file named M-<base>.RAW beside the original.
                string[] mergedFiles = new string[SplitFiles.Count + 1];
                string outRaw = ProcessFile.DirectoryName + Path.DirectorySeparatorChar + "M-" + Path.GetFileNameWithoutExtension(ProcessFile.Name) + ".RAW";
                // Direct mode appends only the parts onto the original file, so the array holds
                // just the parts. The main file's length is still counted, because
                // ConcatenateFiles starts counting at the existing end of the output, which keeps
                // the percentages on the same scale.
                if (ProcessConfig.GlobalSettings.MergeDirectRaw)
                {
                    mergedFiles = new string[SplitFiles.Count];
                    outRaw = ProcessFile.FullName;
                    totalFileSizeAccumulator += ProcessFile.Length;
                    for (int i = 0; i < SplitFiles.Count; i++)
                    {
                        mergedFiles[i] = SplitFiles[i].FullName;
                        totalFileSizeAccumulator += SplitFiles[i].Length;
                    }
                }
                else
                {
                    mergedFiles[0] = ProcessFile.FullName;
                    totalFileSizeAccumulator += ProcessFile.Length;

                    for (int i = 0; i < SplitFiles.Count; i++)
                    {
                        mergedFiles[i + 1] = SplitFiles[i].FullName;
                        totalFileSizeAccumulator += SplitFiles[i].Length;
                    }
                }


                try
                {
                    // A merged file left by an earlier run is replaced, not appended to.
                    if (!ProcessConfig.GlobalSettings.MergeDirectRaw)
                    {
                        // File.Delete does not throw when the file is absent, so a first run with
                        // no earlier merged file goes through.
                        File.Delete(outRaw);
                    }
                    ConcatenateFiles(outRaw, mergedFiles, totalFileSizeAccumulator);
                    if (ProcessConfig.GlobalSettings.MergeDirectRaw)
                    {
                        // delete split files

                        foreach (string s in mergedFiles)
                        {
                            // Only the parts are deleted, since in direct mode mergedFiles holds
                            // just the parts and the original now contains all the data.
                            File.Delete(s);
                        }
                    }
                    else
                    {
                        // update split files
                        ProcessFile = new FileInfo(outRaw);
                        // Later steps work on the merged file, so ProcessFile, FullName and the
                        // file prefix now follow it.
                        FullName = ProcessFile.FullName;
                        // TargetFolder is already set and stays as it is; only FilePrefix changes.
                        // For example, A001.RAW merged into M-A001.RAW gives the prefix M-A001-.
                        SetTargetFolder();
                    }
                    // Cleared so that a second call finds no parts and only reports success.
                    SplitFiles.Clear();
                }
                catch (Exception ex)
                {
                    // Any I/O error ends here, including one partway through the copy. The error
                    // event carries the message, and SplitFiles is left unchanged.
                    ProcessItemStatus(100, 100, ProcessTypeEnum.MergeSplitFiles, true, false, ex.Message);
                    return ex.Message;
                }
            }
            ProcessItemStatus(100, 100, ProcessTypeEnum.MergeSplitFiles, true, true, "");
            return string.Empty;
        }

        /// <summary>
        /// Appends the input files to the output file and reports the progress
        /// </summary>
        /// <param name="outputFile"></param>
        /// <param name="inputFiles"></param>
        /// <param name="allFilesLength"></param>
        private void ConcatenateFiles(string outputFile, string[] inputFiles, long allFilesLength)
        {
            // File.OpenWrite opens an existing file without truncating it, and the position is
            // then moved to the end, so the inputs are appended. In the default layout the output
            // was deleted beforehand and starts empty.
            using (Stream output = File.OpenWrite(outputFile))
            {
                long lastPosition = 0;
                int lastPercent = 0;

                output.Position = output.Length;
                lastPosition = output.Position;

                foreach (string inputFile in inputFiles)
                {
                    using (Stream input = File.OpenRead(inputFile))
                    {
                        byte[] buffer = new byte[4096 * 1024]; // 4096kb buffer size
                        int bytesRead;

                        // Read returns 0 only at the end of the input, which ends the loop;
                        // shorter reads are written as they come.
                        while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, bytesRead);
                            lastPosition += bytesRead;

                            // Percent of all bytes, counted from the start of the output. Example:
                            // parts totalling 10 MiB read with the 4 MiB buffer give 40, then 80,
                            // then 100 after the last short read.
                            int percentDone = (int)Math.Round(((double)lastPosition / (double)allFilesLength) * 100);
                            // An event is raised only when the rounded percent rises, so a merge
                            // sends at most about 100 progress events however large the files are.
                            if (percentDone > lastPercent)
                            {
                                ProcessItemStatus(percentDone, 100, ProcessTypeEnum.MergeSplitFiles, false, true);
                            }

                            lastPercent = percentDone;

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Extracts all DNG images from the raw file(s)
        /// </summary>
        public void ExtractDngFromRaw()
        {
            // Only file items are handled. For a folder item the method returns without raising
            // any event, and only CurrentProcessType changes.
            CurrentProcessType = ProcessTypeEnum.ExtractDngFromRaw;
            if (!IsFolder)
            {
                string dngFolder = GetDngFolder(true);
                if (ProcessConfig.GlobalSettings.KeepDng)
                {
                    // With KeepDng on, any DNG in the target folder whose name starts with the
                    // base name counts as done, even if the set is incomplete, and the stage is
                    // marked Processed without running the tool.
                    if (Directory.EnumerateFiles(dngFolder, GetBaseFileName() + "*.dng").Count() > 0)
                    {
                        ExtractDngFromRawStatus = ProcessStutusEnum.Processed;
                        ProcessItemStatus(100, 100, ProcessTypeEnum.ExtractDngFromRaw, true, true, "Dng files already exist");
                        return;
                    }

                }

                _ctRaw2Dng.OnCommandProgress += _ctRaw2Dng_OnCommandProgress;
                _ctRaw2Dng.OnCommandFinished += _ctRaw2Dng_OnCommandFinished;

                // The arguments are the quoted RAW path followed by the file prefix, and the
                // created DNG folder is passed along. Completion is reported through the handlers
                // subscribed above.
                string parameters = String.Format(" \"{0}\" {1}", FullName, ProcessConfig.FilePrefix);
                _ctRaw2Dng.RunCommandAsync(parameters, null, null, GetDngFolder(true));
            }
        }

        /// <summary>
        /// Runs when the DNG tool ends. The stage is marked Processed whatever the outcome, and the
        /// tool's success flag and log go out in the final event. When CustomRawTarget is set for a
        /// file item, the RAW is moved there even if extraction failed, and any error while moving
        /// is ignored.
        /// </summary>
        private void _ctRaw2Dng_OnCommandFinished(object sender, CommandFinishedEventArgs e)
        {
            ExtractDngFromRawStatus = ProcessStutusEnum.Processed;

            if (!String.IsNullOrEmpty(ProcessConfig.GlobalSettings.CustomRawTarget) && !IsFolder)
            {
                // move the raw files
                try
                {
                    // This static move does not update ProcessFile, so it keeps the old path. The
                    // WAV directory check below compares against that old directory.
                    File.Move(ProcessFile.FullName, ProcessConfig.GlobalSettings.CustomRawTarget + Path.DirectorySeparatorChar + ProcessFile.Name);
                    string filenameWav = GetWavFileName();
                    // Only the clip's own WAV moves, not the bundled fallback.
                    if (File.Exists(filenameWav) && Path.GetDirectoryName(filenameWav) == ProcessFile.DirectoryName)
                    {
                        // The WAV is copied into the DNG folder before it is moved, so the audio
                        // stays beside the frames.
                        string filenameWavCopy = GetDngFolder() + Path.DirectorySeparatorChar + Path.GetFileName(filenameWav);
                        File.Copy(filenameWav, filenameWavCopy, true);
                        File.Move(filenameWav, ProcessConfig.GlobalSettings.CustomRawTarget + Path.DirectorySeparatorChar + Path.GetFileName(filenameWav));
                    }
                }
                catch (Exception)
                {
                }

            }
            ProcessItemStatus(100, 100, ProcessTypeEnum.ExtractDngFromRaw, true, e.CommandInfo.Success, e.CommandInfo.ResultLog);
        }

        private void _ctRaw2Dng_OnCommandProgress(object sender, CommandProgressEventArgs e)
        {
            // Cancellation takes effect only when the tool reports progress. The flag set by
            // AbortProcess is checked here, the status becomes Canceled, the command is told to
            // stop, and an unfinished failure event is sent.
            if (_cancelPending)
            {
                ExtractDngFromRawStatus = ProcessStutusEnum.Canceled;
                _ctRaw2Dng.CancelAsyncTask();
                ProcessItemStatus(e.Current, e.Total, ProcessTypeEnum.ExtractDngFromRaw, false, false, "Aborted by user", e.Speed);
            }
            else
            {
                ExtractDngFromRawStatus = ProcessStutusEnum.Processing;
                ProcessItemStatus(e.Current, e.Total, ProcessTypeEnum.ExtractDngFromRaw, false, true, e.RawOutputLine, e.Speed);
            }
        }

        /// <summary>
        /// Same cancel logic as the DNG progress handler, applied to the Cineform command.
        /// </summary>
        private void _ctCine2Video_OnCommandProgress(object sender, CommandProgressEventArgs e)
        {
            if (_cancelPending)
            {
                CineformRaw2videoStatus = ProcessStutusEnum.Canceled;
                _ctCine2Video.CancelAsyncTask();
                ProcessItemStatus(e.Current, e.Total, ProcessTypeEnum.CineformRaw2video, false, false, "Aborted by user", e.Speed);
            }
            else
            {
                CineformRaw2videoStatus = ProcessStutusEnum.Processing;
                ProcessItemStatus(e.Current, e.Total, ProcessTypeEnum.CineformRaw2video, false, true, e.RawOutputLine, e.Speed);
            }
        }

        /// <summary>
        /// Works like the DNG finish handler, except that the RAW and WAV are moved only when the
        /// conversion succeeded. CineformRaw2Video calls it directly with a result it builds
        /// itself.
        /// </summary>
        private void _ctCine2Video_OnCommandFinished(object sender, CommandFinishedEventArgs e)
        {

            CineformRaw2videoStatus = ProcessStutusEnum.Processed;



            if (!String.IsNullOrEmpty(ProcessConfig.GlobalSettings.CustomRawTarget) && !IsFolder && e.CommandInfo.Success)
            {
                // move the raw files
                try
                {
                    File.Move(ProcessFile.FullName, ProcessConfig.GlobalSettings.CustomRawTarget + Path.DirectorySeparatorChar + ProcessFile.Name);
                    string filenameWav = GetWavFileName();
                    // Only the clip's own WAV moves, not the bundled fallback.
                    if (File.Exists(filenameWav) && Path.GetDirectoryName(filenameWav) == ProcessFile.DirectoryName)
                    {
                         string filenameWavCopy = GetDngFolder() + Path.DirectorySeparatorChar + Path.GetFileName(filenameWav);
                         File.Copy(filenameWav, filenameWavCopy, true);
                         File.Move(filenameWav, ProcessConfig.GlobalSettings.CustomRawTarget + Path.DirectorySeparatorChar + Path.GetFileName(filenameWav));
                    }
                }
                catch (Exception)
                {
                }

            }
            ProcessItemStatus(100, 100, ProcessTypeEnum.CineformRaw2video, true, e.CommandInfo.Success, e.CommandInfo.ResultLog);
        }


        /// <summary>
        /// Runs the Cineform converter through RunCommandWindow and then hands a result it builds
        /// to the finish handler, so the final status event is raised before this method returns.
        /// Folder items are skipped.
        /// </summary>
        public void CineformRaw2Video()
        {
            CurrentProcessType = ProcessTypeEnum.CineformRaw2video;
            if (!IsFolder)
            {
                // The output name is the video base path plus .proxy. It replaces
                // {OutputVideoName} anywhere in the arguments, which are the quoted input path
                // followed by the user's CineformCustom template.
                string outputVideoName = GetVideoFileNameWithoutExtension() + ".proxy";
                _ctCine2Video.OnCommandProgress += _ctCine2Video_OnCommandProgress;
                _ctCine2Video.OnCommandFinished += _ctCine2Video_OnCommandFinished;
                string parameters = String.Format(" \"{0}\" {1}", FullName, ProcessConfig.GlobalSettings.CineformCustom);
                parameters = parameters.Replace("{OutputVideoName}", outputVideoName);
                CommandFinishedEventArgs cr = new CommandFinishedEventArgs();
                cr.CommandInfo = new CommandResult();
                // The boolean from RunCommandWindow is the only outcome known here. No tool log is
                // captured, so a failure gets a fixed message.
                if (_ctCine2Video.RunCommandWindow(parameters))
                {
                    cr.CommandInfo.Success = true;
                }
                else
                {
                    cr.CommandInfo.Success = false;
                    cr.CommandInfo.ResultLog = "Conversion failed or aborted by user";
                }
                _ctCine2Video_OnCommandFinished(this, cr);
            }
        }


        /// <summary>
        /// Converts each DNG of this item to a TIFF in the proxy TIFF folder, running up to
        /// DcrawInstances conversions in parallel, and blocks until all finish or the run is
        /// cancelled. It returns the text "true" only when the parallel loop completes, and "false"
        /// when the stage is skipped, fails or is cancelled.
        /// </summary>
        public string ConvertDngToTiff()
        {
            CurrentProcessType = ProcessTypeEnum.ConvertDngToTiff;

            // Created for each run so AbortProcess can cancel this loop; it is cleared again at
            // the end.
            _cts = new CancellationTokenSource();

            string success = "false";
            string dngFolder = GetDngFolder();
            string tiffFolder = GetProxyTiffFolder();
            DirectoryInfo diDng = new DirectoryInfo(dngFolder);

            if (diDng != null)
            {
                // The DNG folder must exist: GetFiles throws if it does not, and this call is
                // outside any try, so the exception reaches the caller. The pattern keeps only
                // DNGs whose names start with the base name.
                _total = diDng.GetFiles(GetBaseFileName() + "*.dng").Length;
                _current = 0;

                // Existing output is detected by looking for .tiff, then .tif, then .jpg files in
                // the proxy folder. A missing folder throws, the error is caught, and the count
                // stays 0.
                int tiffFileCount = 0;
                try
                {
                    tiffFileCount = Directory.GetFiles(tiffFolder, "*.tiff").Length;
                    if (tiffFileCount == 0)
                    {
                        tiffFileCount = Directory.GetFiles(tiffFolder, "*.tif").Length;
                    }
                    if (tiffFileCount == 0)
                    {
                        tiffFileCount = Directory.GetFiles(tiffFolder, "*.jpg").Length;
                    }
                }
                catch
                {
                }

                // With KeepTiff on, any existing image in the proxy folder skips the whole stage;
                // the event reports success while the method returns "false".
                if (ProcessConfig.GlobalSettings.KeepTiff && tiffFileCount > 0)
                {
                    ConvertDngToTiffStatus = ProcessStutusEnum.Processed;
                    ProcessItemStatus(100, 100, ProcessTypeEnum.ConvertDngToTiff, true, true, "Tiff files already exist");
                }
                else
                {
                    ConvertDngToTiffStatus = ProcessStutusEnum.Processing;

                    List<string> dngFileNames = new List<string>();

                    foreach (FileInfo f in diDng.GetFiles(GetBaseFileName() + "*.dng"))
                    {
                        dngFileNames.Add(f.FullName);
                    }

                    ParallelOptions po = new ParallelOptions();
                    // A value of 0 makes ParallelOptions throw, and -1 means no limit. The token
                    // lets AbortProcess stop the loop.
                    po.MaxDegreeOfParallelism = ProcessConfig.GlobalSettings.DcrawInstances;
                    po.CancellationToken = _cts.Token;


                    try
                    {
                        // Cancelling the token makes ForEach throw OperationCanceledException,
                        // which is caught below; a file already being converted finishes first.
                        if (Parallel.ForEach(dngFileNames, po, DoConvertDngToTiff).IsCompleted)
                        {
                            success = "true";
                            // Set to _total so the final event shows the full count even if the
                            // last worker events arrived out of order.
                            _current = _total;
                            ConvertDngToTiffStatus = ProcessStutusEnum.Processed;
                            ProcessItemStatus(_current, _total, ProcessTypeEnum.ConvertDngToTiff, true, true, "");
                        }
                        else
                        {
                            ProcessItemStatus(100, 100, ProcessTypeEnum.ConvertDngToTiff, true, false, "Failed");
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Sent with isFinished false and the count reached so far, so listeners
                        // see where the run stopped.
                        ConvertDngToTiffStatus = ProcessStutusEnum.Canceled;
                        ProcessItemStatus(_current, _total, ProcessTypeEnum.ConvertDngToTiff, false, false, "Aborted by user");
                    }

                }
            }
            // After this, AbortProcess has no token to cancel and only sets the flag.
            _cts = null;
            return success;
        }

        /// <summary>
        /// Worker body for one DNG, run on Parallel.ForEach threads. The TIFF takes the DNG's name
        /// with a .tiff extension and goes into the proxy folder, which is created if needed.
        /// </summary>
        private void DoConvertDngToTiff(string dngFileName)
        {
            string parameters = string.Empty;
            string outputTiffName = GetProxyTiffFolder(true) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(dngFileName) + ".tiff";
            if (ProcessConfig.GlobalSettings.DcrawUseCustom)
            {
                // Custom mode removes -v, -T and -O from the user's options and adds them back
                // with this item's output path, so the output file name is set here, not by the
                // user's text.
                parameters = String.Format("{2} -v -T -O \"{0}\" \"{1}\"", outputTiffName, dngFileName, ProcessConfig.GlobalSettings.DcrawCustom.Replace("-v","").Replace("-T","").Replace("-O",""));
            }
            else
            {
                // Default options are -w -o 0, plus -h unless ProxyFullSize is set; in dcraw, -h
                // gives a half-size image. -T writes a TIFF and -O names the output file.
                string fmt = "-w -o 0";
                if (!ProcessConfig.GlobalSettings.ProxyFullSize)
                {
                    fmt += " -h";
                }
                parameters = String.Format(" -T {2} -v -O \"{0}\" \"{1}\"", outputTiffName, dngFileName, fmt);
            }


            // Without KeepTiff each DNG is converted; with KeepTiff, a TIFF that already exists is
            // left as it is.
            if (!ProcessConfig.GlobalSettings.KeepTiff || !File.Exists(outputTiffName))
            {
                CommandTool ct = new CommandTool(CommandTool.CommandToolTypeEnum.Dcraw);
                ct.RunCommand(parameters);
            }
            // Counted even when the conversion is skipped, so _current still reaches _total.
            Interlocked.Increment(ref _current);
            ProcessItemStatus(_current, _total, ProcessTypeEnum.ConvertDngToTiff, false, true, "");

        }

        /// <summary>
        /// Makes a video file from the tiff (or jpg) files in the image sequence output folder
        /// </summary>
        /// <param name="processType"></param>
        public void MakeVideoFromTiff(ProcessTypeEnum processType)
        {
            // Encodes an image sequence into a video with FFmpeg or FFmbc. MakeVideoFromTiff reads
            // the video frame folders, and any other value, including MakeProxyFromTiff, reads the
            // proxy folders. Encoding runs through RunCommandAsync, and the final event comes from
            // _ctVideo_OnCommandFinished.
            MakeVideoFromTiffStatus = ProcessStutusEnum.Processing;
            CurrentProcessType = processType;
            bool useJpgImageSequence = false;
            string tiffFolder = GetProxyTiffFolder();
            if (processType == ProcessTypeEnum.MakeVideoFromTiff)
            {
                tiffFolder = GetVideoTiffFolder();
            }

            // A missing TIFF folder switches to JPG frames. A TIFF folder that exists but is empty
            // does not; it ends with the no-files message below.
            if (!Directory.Exists(tiffFolder))
            {
                useJpgImageSequence = true;
                if (processType == ProcessTypeEnum.MakeVideoFromTiff)
                {
                    tiffFolder = GetVideoJpgFolder();
                }
                else
                {
                    tiffFolder = GetProxyJpgFolder();
                }
            }

            if (Directory.Exists(tiffFolder))
            {
                string ext = string.Empty;
                long fileCount = 0;
                
                if (useJpgImageSequence)
                {
                    ext = "jpg";
                    fileCount = Directory.EnumerateFiles(tiffFolder, "*." + ext).Count();
                }
                else
                {
                    ext = "tiff";
                    fileCount = Directory.EnumerateFiles(tiffFolder, "*." + ext).Count();
                    // TIFF folders may hold .tiff or .tif files. .tiff is checked first, and .tif
                    // is used only when no .tiff is found, so a mixed folder uses its .tiff files
                    // alone.
                    if (fileCount == 0)
                    {
                        ext = "tif";
                        fileCount = Directory.EnumerateFiles(tiffFolder, "*." + ext).Count();
                    }
                }

                if (fileCount > 0)
                {
                    // Numbered-frame pattern for the encoder: the prefix plus six digits, matching
                    // frames named like A001-000001.tiff.
                    string inputImageSequence = tiffFolder + Path.DirectorySeparatorChar + ProcessConfig.FilePrefix + "%06d." + ext;
                    // The parent folder is created here, since the encoder writes straight to this
                    // path plus an extension.
                    string outputVideoName = GetVideoFileNameWithoutExtension(true);
                    if (processType == ProcessTypeEnum.MakeProxyFromTiff)
                    {
                        outputVideoName += ".proxy";
                    }

                    // This is the clip's WAV when present, and the dummy1s.wav fallback otherwise,
                    // so the templates' second -i always receives a path.
                    string inputAudio = GetWavFileName();
                    bool hasAudioFile = File.Exists(inputAudio);

                    // An ffmpeg filter that fits the frame inside 1920x1080, keeping its aspect
                    // ratio, then pads it to exactly 1920x1080 with the image centred. Example:
                    // 2560x1080 scales by min(0.75, 1) = 0.75 to 1920x810 and gets 135 rows of
                    // padding above and below. The backslashes escape the commas inside min() so
                    // they are not read as filter separators.
                    string scaleTo1920x1080 = String.Format("-filter:v \"scale=iw*min({0}/iw\\,{1}/ih):ih*min({0}/iw\\,{1}/ih), pad={0}:{1}:({0}-iw*min({0}/iw\\,{1}/ih))/2:({1}-ih*min({0}/iw\\,{1}/ih))/2\"", 1920, 1080);

                    string codecParameters = string.Empty;
                    // -y lets the encoder overwrite an existing output; -n makes it refuse, so
                    // with KeepVideo on an existing video is kept.
                    if (!ProcessConfig.GlobalSettings.KeepVideo)
                    {
                        codecParameters += "-y";
                    }
                    else
                    {
                        codecParameters += "-n";
                    }


                    string parameters = string.Empty;
                    bool useFFmbc = ProcessConfig.UseFFmbc;
                    // Each preset is a template whose placeholders are filled below, and "custom"
                    // uses the user's own template with the same placeholders. The xdcammxf and
                    // proresmov presets switch to FFmbc whatever UseFFmbc says. Only dnxhdmov uses
                    // {ScaleTo1920x1080}.
                    switch (ProcessConfig.GlobalSettings.VideoType)
                    {
                        case "custom":
                            parameters = ProcessConfig.GlobalSettings.VideoTypeCustom;
                            break;
                        case "mp4":
                            parameters = "-threads 8 -r:v {InputVideoFps} -i \"{InputVideoName}\" -i \"{InputAudioName}\" -c:a aac -strict experimental -b:a 128k -c:v libx264 -b:v 5000k -r {InputVideoFps} {Parameters} \"{OutputVideoName}.mp4\"";
                            break;
                        case "dnxhdmov":
                            parameters = "-threads 8 -r {InputVideoFps} -i \"{InputVideoName}\" -i \"{InputAudioName}\" -vcodec dnxhd -pix_fmt yuv422p -b 185M {ScaleTo1920x1080} -r {InputVideoFps} {Parameters} \"{OutputVideoName}.mov\"";
                            break;
                        case "xdcammxf":
                            useFFmbc = true;
                            parameters = "-threads 8 -r {InputVideoFps} -i \"{InputVideoName}\" -i \"{InputAudioName}\" -acodec pcm_s16le -target xdcamhd422 -s 1920x1080 -r {InputVideoFps} {Parameters} \"{OutputVideoName}.mxf\"";
                            break;
                        case "proresmov":
                            useFFmbc = true;
                            parameters = "-threads 8 -r {InputVideoFps} -i \"{InputVideoName}\" -i \"{InputAudioName}\" -strict experimental -vcodec prores -pix_fmt yuv444p10 -s 1920x1080 {Parameters} \"{OutputVideoName}.mov\"";
                            break;
                        default:
                            break;
                    }



                    // Plain text replacement of every occurrence; a placeholder absent from the
                    // template is simply not used. On first use, GetFrameRate may read the RAW
                    // metadata here.
                    parameters = parameters.Replace("{InputVideoName}", inputImageSequence)
                        .Replace("{OutputVideoName}", outputVideoName)
                        .Replace("{InputVideoFps}", GetFrameRate())
                        .Replace("{Parameters}", codecParameters)
                        .Replace("{InputAudioName}", inputAudio)
                        .Replace("{ScaleTo1920x1080}", scaleTo1920x1080);


                    if (useFFmbc)
                    {
                        _ctVideo = new CommandTool(CommandTool.CommandToolTypeEnum.FFmbc);
                    }
                    else
                    {
                        _ctVideo = new CommandTool(CommandTool.CommandToolTypeEnum.FFmpeg);
                    }

                    _ctVideo.OnCommandProgress += _ctVideo_OnCommandProgress;
                    _ctVideo.OnCommandFinished += _ctVideo_OnCommandFinished;
                    // The frame count is passed along with the arguments, and completion arrives
                    // through the handlers subscribed above.
                    _ctVideo.RunCommandAsync(parameters, null, null, null, fileCount);
                }
                else
                {
                    // The folder exists but holds no frames with the chosen extension, so the
                    // stage is marked Canceled and reported as a failed finish.
                    MakeVideoFromTiffStatus = ProcessStutusEnum.Canceled;
                    ProcessItemStatus(100, 100, processType, true, false, "No video sequence files found");
                }
            }
            else
            {
                MakeVideoFromTiffStatus = ProcessStutusEnum.Canceled;
                ProcessItemStatus(100, 100, processType, true, false, "No video sequence folder found");
            }
        }

        /// <summary>
        /// Runs when the encoder ends. The stage becomes Processed whatever the result. The cleanup
        /// steps run only on success, and any error in them is swallowed, so the final event is
        /// still raised.
        /// </summary>
        private void _ctVideo_OnCommandFinished(object sender, CommandFinishedEventArgs e)
        {
            MakeVideoFromTiffStatus = ProcessStutusEnum.Processed;



            try
            {
                if (e.CommandInfo.Success)
                {
                    // delete the dng files after finishing a proxy command
                    if (CurrentProcessType == ProcessTypeEnum.MakeProxyFromTiff && ProcessConfig.GlobalSettings.DeleteDng)
                    {
                        // DNGs are deleted only for file items, because a folder item's DNG folder
                        // is its own source folder.
                        if (!IsFolder)
                        {
                            try
                            {
                                DirectoryInfo diD = new DirectoryInfo(GetDngFolder());
                                if (diD != null && diD.Exists)
                                {
                                    foreach (FileInfo fd in diD.GetFiles(GetBaseFileName() + "*.dng"))
                                    {
                                        fd.Delete();
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    if (CurrentProcessType == ProcessTypeEnum.MakeProxyFromTiff && ProcessConfig.GlobalSettings.DeleteProxyTiff)
                    {
                        // Removes the proxy TIFF folder and everything in it; a proxy JPG folder
                        // is left alone.
                        Directory.Delete(GetProxyTiffFolder(), true);
                    }

                    // just in case we have not smoothly moved the tiff/jpg sequence..
                    string currentSequenceFolder;
                    string ext;
                    string endFolder;
                    // After a final video, the frame folder is renamed to sit beside the video, as
                    // <video base>.tiff, or .jpg when only the JPG folder exists. Directory.Move
                    // throws if the destination already exists, and that error is swallowed by the
                    // outer catch.
                    if (CurrentProcessType == ProcessTypeEnum.MakeVideoFromTiff && ProcessConfig.GlobalSettings.MoveVideoImageSeq)
                    {
                        currentSequenceFolder = GetVideoTiffFolder();
                        ext = "tiff";
                        if (!Directory.Exists(currentSequenceFolder))
                        {
                            currentSequenceFolder = GetVideoJpgFolder();
                            ext = "jpg";
                        }

                        if (Directory.Exists(currentSequenceFolder))
                        {
                            endFolder = GetVideoFileNameWithoutExtension() + "." + ext;
                            Directory.Move(currentSequenceFolder, endFolder);
                        }
                    }  
                }



            }
            catch
            {
            }

            // CurrentProcessType tells listeners whether this was the proxy run or the final video
            // run.
            ProcessItemStatus(100, 100, CurrentProcessType, true, e.CommandInfo.Success, e.CommandInfo.ResultLog);
        }

        private void _ctVideo_OnCommandProgress(object sender, CommandProgressEventArgs e)
        {
            // Same cancel logic as the other progress handlers, reported under CurrentProcessType.
            if (_cancelPending)
            {
                MakeVideoFromTiffStatus = ProcessStutusEnum.Canceled;
                _ctVideo.CancelAsyncTask();
                ProcessItemStatus(e.Current, e.Total, CurrentProcessType, false, false, "Aborted by user", e.Speed);
            }
            else
            {
                MakeVideoFromTiffStatus = ProcessStutusEnum.Processing;
                ProcessItemStatus(e.Current, e.Total, CurrentProcessType, false, true, e.RawOutputLine, e.Speed);
            }
        }

        /// <summary>
        /// Make thumb images. Does 3 thumbs (start-middle-end) for large process items
        /// 1 or 2 images for folders with one or two frames
        /// </summary>
        /// <param name="metaData"></param>
        public void MakeThumbImages(RawMetaData metaData)
        {
            // Creates the thumb folder, and the DNG folder above it, first. Folder items copy
            // selected DNGs into it, while file items build a short RAW of the first, middle and
            // last frames and convert it to DNGs there. Each matching DNG in the thumb folder then
            // becomes a JPEG of at most 200x200 beside it.
            string thumbFolderName = GetThumbFolder(true);
            if (IsFolder)
            {
                DirectoryInfo di = new DirectoryInfo(GetDngFolder());
                if (di != null && di.Exists)
                {
                    // Sorted by name so that first, middle and last follow name order. With no
                    // DNGs, nothing is copied.
                    FileInfo[] fiD = di.GetFiles(GetBaseFileName() + "*.dng").OrderBy(f => f.Name).ToArray();
                    int fileCount = fiD.Count();
                    string dngFileName = String.Empty;
                    if (fileCount == 1)
                    {
                        dngFileName = GetThumbFolder(true) + Path.DirectorySeparatorChar + fiD[0].Name;
                        File.Copy(fiD[0].FullName, dngFileName, true);
                    }
                    else if (fileCount == 2)
                    {
                        dngFileName = GetThumbFolder(true) + Path.DirectorySeparatorChar + fiD[0].Name;
                        File.Copy(fiD[0].FullName, dngFileName, true);
                        dngFileName = GetThumbFolder(true) + Path.DirectorySeparatorChar + fiD[1].Name;
                        File.Copy(fiD[1].FullName, dngFileName, true);
                    }
                    else if (fileCount >= 3)
                    {
                        dngFileName = GetThumbFolder(true) + Path.DirectorySeparatorChar + fiD[0].Name;
                        File.Copy(fiD[0].FullName, dngFileName, true);
                        // Halves round up, so the middle file is taken. 5 files give m = 3, so
                        // index 2 is used. 7 files give m = 4, so index 3 is used. 4 files give
                        // m = 2, so index 1 is used.
                        int m = (int)Math.Round(fileCount / 2.0, 0, MidpointRounding.AwayFromZero);
                        dngFileName = GetThumbFolder(true) + Path.DirectorySeparatorChar + fiD[m - 1].Name;
                        File.Copy(fiD[m - 1].FullName, dngFileName, true);
                        dngFileName = GetThumbFolder(true) + Path.DirectorySeparatorChar + fiD[fileCount - 1].Name;
                        File.Copy(fiD[fileCount - 1].FullName, dngFileName, true);
                    }
                }
            }
            else
            {
                // A metadata value passed by the caller skips this read. Otherwise the metadata
                // comes from the last split part when there is one, and from the main file when
                // there is not.
                if (metaData == null)
                {
                    if (SplitFiles.Count == 0)
                    {
                        metaData = RawUtility.ReadRawMetaData(ProcessFile);
                    }
                    else
                    {
                        metaData = RawUtility.ReadRawMetaData(SplitFiles.Last());
                    }
                }

                // A temporary RAW in the thumb folder named after the prefix, e.g. A001-.raw,
                // built from the first, middle and last frames across the main file and its parts.
                string outputRawName = thumbFolderName + Path.DirectorySeparatorChar + ProcessConfig.FilePrefix + ".raw";
                RawUtility.MakeRawFile(ProcessFile, outputRawName, metaData, RawUtility.FrameSequenceTypeEnum.FirstMiddleLast, SplitFiles);

                string parameters = String.Format(" \"{0}\" {1}", outputRawName, ProcessConfig.FilePrefix);
                // Called through RunCommand, not RunCommandAsync, with the thumb folder passed.
                // The loop below reads the DNGs it produces.
                _ctRaw2Dng.RunCommand(parameters, thumbFolderName);

                try
                {
                    // Removes the temporary RAW; a failure to delete it is ignored.
                    File.Delete(outputRawName);
                }
                catch
                {

                }
            }

            DirectoryInfo diDng = new DirectoryInfo(thumbFolderName);

            if (diDng != null)
            {

                foreach (FileInfo f in diDng.GetFiles(GetBaseFileName() + "*.dng"))
                {
                    // -c sends the decoded image to standard output, where it is read back as a
                    // stream. -h keeps it at half size and -w applies the camera white balance
                    // before the image is resized to fit 200x200.
                    string parameters = String.Format("-h -w -c -v -T \"{0}\"", f.FullName);
                    MemoryStream ms = _ctDcrawStdOut.RunCommandStream(parameters, 100000);
                    if (ms != null)
                    {
                        Bitmap bmp = new Bitmap(ms);
                        if (bmp != null)
                        {
                            Image img = ImageUtilities.ResizeImageProportional(bmp, 200, 200, false);

                            // The JPEG takes the DNG's name with .jpg in the same folder, saved at
                            // quality 75.
                            ImageUtilities.SaveJpeg(f.DirectoryName + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(f.Name) + ".jpg", img, 75);
                            img.Dispose();
                        }
                        bmp.Dispose();
                        ms.Dispose();
                    }
                }
            }

        }

        /// <summary>
        /// Aborts the current process (if any)
        /// </summary>
        public void AbortProcess()
        {
            // cancel the current asynch command if any
            _cancelPending = true;
            // Only the DNG-to-TIFF loop has a token. Asynchronous commands stop when their next
            // progress callback sees the flag, and a command started through RunCommand or
            // RunCommandWindow is not touched here.
            if (_cts != null)
            {
                _cts.Cancel();
            }

        }

        /// <summary>
        /// Gets the base filname (the process item filename/foldername without the path and extension
        /// </summary>
        /// <returns></returns>
        public string GetBaseFileName()
        {
            // For folder items the folder name also loses any text after its last dot, so clip.01
            // gives clip. DNG, TIFF and thumbnail lookups match files whose names start with this
            // value.
            return Path.GetFileNameWithoutExtension(Name);
        }

        /// <summary>
        /// Returns the name of the directory that holds the item (the file's folder, or the
        /// folder's parent), optionally with a leading separator, so the custom targets mirror one
        /// folder level. Example: D:\cards\A001\A001.RAW gives A001, or \A001 with the flag set.
        /// </summary>
        public string GetSubFolder(bool addFolderSeparator = false)
        {
            string subFolder = String.Empty;
            if (IsFolder)
            {
                if (ProcessFolder.Parent != null)
                {
                    subFolder = ProcessFolder.Parent.Name;
                }
            }
            else if (ProcessFile.Directory != null && !String.IsNullOrEmpty(ProcessFile.Directory.Name))
            {
                subFolder = ProcessFile.Directory.Name;
            }
            // The separator is added only when a name was found, so an empty result stays empty.
            if (!String.IsNullOrEmpty(subFolder))
            {
                if (addFolderSeparator)
                {
                    subFolder = Path.DirectorySeparatorChar + subFolder;
                }
            }

            return subFolder;

        }
        /// <summary>
        /// Gets the DNG folder
        /// </summary>
        /// <param name="create">if the folder does not exist, also create it</param>
        /// <returns></returns>
        public string GetDngFolder(bool create = false)
        {
            // Folder items always use the folder itself, with or without a custom target. File
            // items use TargetFolder, or CustomDngTarget plus the mirrored subfolder, then a
            // <base>-dng folder unless DisableDngSubfolder is set. Example: CustomDngTarget E:\dng
            // with D:\cards\A001\A001.RAW gives E:\dng\A001\A001-dng. The folder is created only
            // when create is true; otherwise the path is returned even if it does not exist.
            string ret = string.Empty;

            if (String.IsNullOrEmpty(ProcessConfig.GlobalSettings.CustomDngTarget))
            {
                if (IsFolder)
                {
                    ret = ProcessFolder.FullName;
                }
                else
                {
                    if (ProcessConfig.GlobalSettings.DisableDngSubfolder)
                    {
                        ret = ProcessConfig.TargetFolder;

                    }
                    else
                    {
                        ret = ProcessConfig.TargetFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(ProcessFile.Name) + "-dng";
                    }

                }
            }
            else
            {
                if (IsFolder)
                {
                    ret = ProcessFolder.FullName;
                }
                else
                {
                    if (ProcessConfig.GlobalSettings.DisableDngSubfolder)
                    {
                        ret = ProcessConfig.GlobalSettings.CustomDngTarget + GetSubFolder(true);
                    }
                    else
                    {
                        ret = ProcessConfig.GlobalSettings.CustomDngTarget + GetSubFolder(true) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(ProcessFile.Name) + "-dng";
                    }
                }
            }

            if (!Directory.Exists(ret))
            {
                if (create)
                {
                    Directory.CreateDirectory(ret);
                }
            }
            return ret;
        }

        public string GetThumbFolder(bool create = false)
        {
            // The thumb folder sits under the DNG folder; create also creates the DNG folder
            // itself.
            string thumbFolder = GetDngFolder(create) + Path.DirectorySeparatorChar + "thumb";
            if (!Directory.Exists(thumbFolder))
            {
                if (create)
                {
                    Directory.CreateDirectory(thumbFolder);
                }
            }
            return thumbFolder;
        }

        public string GetProxyTiffFolder(bool create = false)
        {
            string tiffFolder = string.Empty;

            // Without a custom target, proxy TIFFs go into proxytiff under the DNG folder; with
            // one, into <target>\<subfolder>\<base>.proxytiff. Example: E:\proxy and
            // D:\cards\A001\A001.RAW give E:\proxy\A001\A001.proxytiff.
            if (String.IsNullOrEmpty(ProcessConfig.GlobalSettings.CustomProxyTiffTarget))
            {
                tiffFolder = GetDngFolder(create) + Path.DirectorySeparatorChar + "proxytiff";
            }
            else
            {
                tiffFolder = ProcessConfig.GlobalSettings.CustomProxyTiffTarget + GetSubFolder(true) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(Name) + ".proxytiff";
            }
            if (!Directory.Exists(tiffFolder))
            {
                if (create)
                {
                    Directory.CreateDirectory(tiffFolder);
                }
            }
            return tiffFolder;
        }


        public string GetProxyJpgFolder(bool create = false)
        {
            string jpgFolder = string.Empty;

            // Same layout as the proxy TIFF folder and the same CustomProxyTiffTarget setting,
            // with proxyjpg names.
            if (String.IsNullOrEmpty(ProcessConfig.GlobalSettings.CustomProxyTiffTarget))
            {
                jpgFolder = GetDngFolder(create) + Path.DirectorySeparatorChar + "proxyjpg";
            }
            else
            {
                jpgFolder = ProcessConfig.GlobalSettings.CustomProxyTiffTarget + GetSubFolder(true) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(Name) + ".proxyjpg";
            }
            if (!Directory.Exists(jpgFolder))
            {
                if (create)
                {
                    Directory.CreateDirectory(jpgFolder);
                }
            }
            return jpgFolder;
        }

        public string GetVideoTiffFolder(bool create = false)
        {
            string ret = string.Empty;

            // Final-video frames go into tiff under the DNG folder, or into
            // <CustomVideoTiffTarget>\<subfolder>\<base>.tiff.
            if (String.IsNullOrEmpty(ProcessConfig.GlobalSettings.CustomVideoTiffTarget))
            {
                ret = GetDngFolder(create) + Path.DirectorySeparatorChar + "tiff";
            }
            else
            {
                ret = ProcessConfig.GlobalSettings.CustomVideoTiffTarget + GetSubFolder(true) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(Name) + ".tiff";
            }

            if (!Directory.Exists(ret))
            {
                if (create)
                {
                    Directory.CreateDirectory(ret);
                }
            }
            return ret;
        }

        public string GetVideoJpgFolder(bool create = false)
        {
            string ret = string.Empty;

            // Same layout as GetVideoTiffFolder, with jpg names.
            if (String.IsNullOrEmpty(ProcessConfig.GlobalSettings.CustomVideoTiffTarget))
            {
                ret = GetDngFolder(create) + Path.DirectorySeparatorChar + "jpg";
            }
            else
            {
                ret = ProcessConfig.GlobalSettings.CustomVideoTiffTarget + GetSubFolder(true) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(Name) + ".jpg";
            }

            if (!Directory.Exists(ret))
            {
                if (create)
                {
                    Directory.CreateDirectory(ret);
                }
            }
            return ret;
        }

        public string GetWavFileName()
        {
            // Looks for <base>.wav beside the RAW file or inside the folder item. If it is
            // missing, the method returns the path of dummy1s.wav under Tools in the application
            // folder, whether or not that file exists.
            string filenameWav = string.Empty;
            if (IsFolder)
            {
                filenameWav = ProcessFolder.FullName + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(ProcessFolder.Name) + ".wav";
            }
            else
            {
                filenameWav = Path.GetDirectoryName(ProcessFile.FullName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(ProcessFile.Name) + ".wav";
            }
            if (!File.Exists(filenameWav))
            {
                filenameWav = Application.StartupPath + Path.DirectorySeparatorChar + "Tools" + Path.DirectorySeparatorChar + "dummy1s.wav";
            }
            return filenameWav;
        }

        public string GetVideoFileNameWithoutExtension(bool createFolder = false)
        {
            // Returns a path without an extension; callers add .proxy, and the encoder templates
            // add .mp4, .mov or .mxf. Example: A001.RAW with TargetFolder D:\out gives
            // D:\out\A001, so an mp4 proxy becomes D:\out\A001.proxy.mp4. With a custom target,
            // the mirrored subfolder is inserted before the name.
            string filenameMp4 = string.Empty;

            if (String.IsNullOrEmpty(ProcessConfig.GlobalSettings.CustomVideoProxyFileTarget))
            {
                if (IsFolder)
                {
                    filenameMp4 = ProcessConfig.TargetFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(ProcessFolder.Name);
                }
                else
                {
                    filenameMp4 = ProcessConfig.TargetFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(ProcessFile.Name);
                }
            }
            else
            {
                if (IsFolder)
                {
                    filenameMp4 = ProcessConfig.GlobalSettings.CustomVideoProxyFileTarget + GetSubFolder(true) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(ProcessFolder.Name);
                }
                else
                {
                    filenameMp4 = ProcessConfig.GlobalSettings.CustomVideoProxyFileTarget + GetSubFolder(true) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(ProcessFile.Name);
                }
            }

            // auto create dirs
            if (createFolder)
            {
                // Only the parent folder is created, since the returned path names a file that has
                // not been written yet.
                string p = Path.GetDirectoryName(filenameMp4);
                if (!String.IsNullOrEmpty(p))
                {
                    if (!Directory.Exists(p))
                    {
                        Directory.CreateDirectory(p);
                    }
                }
            }
            return filenameMp4;
        }
    }
}
