using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace RAWanizer
{
    /// <summary>
    /// Encapsulates information about an external command execution
    /// </summary>
    public class CommandResult
    {
        /// <summary>
        /// Gets or sets the full output log from the external command
        /// </summary>
        public string ResultLog { get; set; }

        /// <summary>
        /// Gets or sets whether the external command was executed successfully
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Gets or sets the expected output file that the external command should create successfully
        /// </summary>
        public string ExpectedOutputFile { get; set; }

        /// <summary>
        /// Gets or sets the actual working directory that the external command ran in
        /// </summary>
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// Gets or sets the total FRAMES estimated for completion. This should be specified by the caller.
        /// </summary>
        public long Total { get; set; }
    }

    /// <summary>
    /// Encapsulates information about progress of an external command execution
    /// </summary>
    public class CommandProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the raw output line from the command output that identifies the progress, this is unprocessed
        /// </summary>
        public string RawOutputLine { get; set; }

        /// <summary>
        /// Gets or sets the speed of the command progress
        /// </summary>
        public short Speed { get; set; }

        /// <summary>
        /// Gets or sets the current frame or sequence number that the command is processing at
        /// </summary>
        public long Current { get; set; }

        /// <summary>
        /// Gets or sets the total frame count or items the command has to process
        /// </summary>
        public long Total { get; set; }

        /// <summary>
        /// Returns the overall percentage progress of the command execution
        /// </summary>
        public short GetPercentage()
        {
            // Example: Current 29 and Total 472 give 6.14, rounded to 6. Current can pass an
            // estimated Total, so the result is clamped to 100.
            double cur = Current;
            double tot = Total;
            short ret = (short)Math.Round((cur / tot) * 100, 0);
            return (ret > 100) ? (short)100 : ret;
        }
    }

    /// <summary>
    /// Encapsulates information about completion of a command
    /// </summary>
    public class CommandFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the command result information 
        /// </summary>
        public CommandResult CommandInfo { get; set; }
    }

    /// <summary>
    /// Encapsulates information about an error condition occured while running the command
    /// </summary>
    public class CommandErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the errored command result info
        /// </summary>
        public CommandResult CommandInfo { get; set; }

        /// <summary>
        /// Gets or sets the error message
        /// </summary>
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Encapsulates an external command which produces progress output and 
    /// announces completion and error states
    /// </summary>
    public class CommandTool
    {
        /// <summary>
        /// Target class types you can launch
        /// </summary>
        public enum CommandToolTypeEnum
        {
            /// <summary>
            /// General command tool
            /// </summary>
            General,
            /// <summary>
            /// FFmpeg tool
            /// </summary>
            FFmpeg,
            /// <summary>
            /// FFmbc tool
            /// </summary>
            FFmbc,
            /// <summary>
            /// DCRAW tool
            /// </summary>
            Dcraw,
            /// <summary>
            /// RAW2DNG tool
            /// </summary>
            Raw2dng,
            /// <summary>
            /// RAW Therapee
            /// </summary>
            RawTherapeeV40,
            /// <summary>
            /// General Dcraw tool. dumps the to output stream instead of writing to file
            /// </summary>
            DcrawStdOut,
            /// <summary>
            /// Cineform Wrapper tool
            /// </summary>
            Cineform
        }

        /// <summary>
        /// Represents the method that will handle the event raised by a command
        /// </summary>
        public delegate void CommandProgressEventHandler(object sender, CommandProgressEventArgs e);

        /// <summary>
        /// Represents the method that will handle the event raised by a command when a command is completed
        /// </summary>
        public delegate void CommandFinishedEventHandler(object sender, CommandFinishedEventArgs e);

        /// <summary>
        /// Represents the method that will handle the event raised by a command when there's an error
        /// </summary>
        public delegate void CommandErrorEventHandler(object sender, CommandErrorEventArgs e);

        /// <summary>
        /// Set up the limit for the error limit
        /// </summary>
        private const int PROGRESS_ERROR_LIMIT = 100;

        /// <summary>
        /// Temporary caller object reference
        /// </summary>
        private Control tempCaller = null;

        /// <summary>
        /// Asynchronous process object
        /// </summary>
        private System.Diagnostics.Process _asyncProc = null;

        /// <summary>
        /// Indicates whether the asynchronous process is still running
        /// </summary>
        private bool _asyncRunning = false;

        /// <summary>
        /// Gets whether the asynchronous process is still running
        /// </summary>
        public bool IsAsyncRunning { get { return _asyncRunning; } }
        
        /// <summary>
        /// Result object
        /// </summary>
        private CommandResult _result = null;

        /// <summary>
        /// Command tool type
        /// </summary>
        private CommandToolTypeEnum _commandType;

        /// <summary>
        /// Indicates a cancellation request has been made (used when streaming is canceled)
        /// </summary>
        private System.Threading.CancellationTokenSource _cts = null;
        /// <summary>
        /// Written by CancelTask and read by the RunCommandStream loop.
        /// </summary>
        private bool _cancelPending = false;
        /// <summary>
        /// The process of the current RunCommandStream call, which CancelTask kills.
        /// </summary>
        private Process _proc = null;

        /// <summary>
        /// Counts output lines that carried no progress information
        /// </summary>
        private int iProgressErrorCount = 0;

        /// <summary>
        /// Event that gets fired when command progress changes
        /// </summary>
        public event CommandProgressEventHandler OnCommandProgress;

        /// <summary>
        /// Event that gets fired when command completes
        /// </summary>
        public event CommandFinishedEventHandler OnCommandFinished;

        /// <summary>
        /// Used only when no caller control was given, so handlers then run on the output reader
        /// thread.
        /// </summary>
        protected virtual void DoCommandProgress(CommandProgressEventArgs e)
        {
            if (OnCommandProgress != null)
            {
                OnCommandProgress(this, e);
            }
        }

        protected virtual void DoCommandFinished(CommandFinishedEventArgs e)
        {
            if (OnCommandFinished != null)
            {
                OnCommandFinished(this, e);
            }
        }

        /// <summary>
        /// CommandTool constructor
        /// </summary>
        public CommandTool(string commandPath, CommandToolTypeEnum commandType = CommandToolTypeEnum.General)
        {
            _commandPath = commandPath;
            _commandType = commandType;
        }

        /// <summary>
        /// CommandTool constructor
        /// </summary>
        public CommandTool(CommandToolTypeEnum commandType)
        {
            this._commandType = commandType;

            switch (this._commandType)
            {
                //Tools coming with RAWanizer
                case CommandToolTypeEnum.FFmpeg:
                    this._commandPath = Application.StartupPath + "\\Tools\\ffmpeg.exe";
                    break;
                case CommandToolTypeEnum.FFmbc:
                    this._commandPath = Application.StartupPath + "\\Tools\\ffmbc.exe";
                    break;
                case CommandToolTypeEnum.Dcraw:
                    this._commandPath = Application.StartupPath + "\\Tools\\dcraw.exe";
                    break;
                // Same executable as Dcraw; only the redirect settings differ.
                case CommandToolTypeEnum.DcrawStdOut:
                    this._commandPath = Application.StartupPath + "\\Tools\\dcraw.exe";
                    break;
                case CommandToolTypeEnum.Raw2dng:
                    this._commandPath = Application.StartupPath + "\\Tools\\raw2dng.exe";
                    break;
                case CommandToolTypeEnum.RawTherapeeV40: 
                    this._commandPath = Application.StartupPath + "\\RawTherapeeV40\\rawtherapee.exe";
                    break;  
                case CommandToolTypeEnum.Cineform: 
                    // Fixed install location, unlike the bundled tools, which are resolved under
                    // Application.StartupPath.
                    this._commandPath = @"C:\Program Files (x86)\GoPro\Tools\RAW2GPCF.exe";
                    break;                 
                //Tools without path specification.  should be specified except for General command
                case CommandToolTypeEnum.General:
                default:
                    // General has no preset path, so a General tool needs the constructor that
                    // takes one.
                    this._commandPath = string.Empty;
                    break;       
            }
        }

        /// <summary>
        /// Sets up the redirect settings of the command for RedirectStandardOutput and RedirectStandardError
        /// </summary>
        private void SetRedirects(ProcessStartInfo oInfo)
        {
            switch (this._commandType)
            {
                case CommandToolTypeEnum.FFmpeg:
                    // FFmpeg and FFmbc write their progress to stderr, which the background
                    // handler parses.
                    oInfo.RedirectStandardOutput = false;
                    oInfo.RedirectStandardError = true;
                    break;
                case CommandToolTypeEnum.FFmbc:
                    oInfo.RedirectStandardOutput = false;
                    oInfo.RedirectStandardError = true;
                    break;
                case CommandToolTypeEnum.Dcraw:
                    oInfo.RedirectStandardOutput = false;
                    oInfo.RedirectStandardError = true;
                    break;
                case CommandToolTypeEnum.DcrawStdOut:
                    // In this mode Dcraw writes the image itself to stdout, which RunCommandStream
                    // collects.
                    oInfo.RedirectStandardOutput = true;
                    oInfo.RedirectStandardError = false;
                    break;
                case CommandToolTypeEnum.Raw2dng:
                    oInfo.RedirectStandardOutput = true;
                    oInfo.RedirectStandardError = false;
                    break;
                case CommandToolTypeEnum.RawTherapeeV40:
                    oInfo.RedirectStandardOutput = true;
                    oInfo.RedirectStandardError = false;
                    break;
                case CommandToolTypeEnum.Cineform:
                    oInfo.RedirectStandardOutput = true;
                    oInfo.RedirectStandardError = false;
                    break;
                //We don't need to redirect both in general command
                case CommandToolTypeEnum.General:
                    break;
                // Reached only for values outside the named members.
                default:
                    oInfo.RedirectStandardOutput = true;
                    oInfo.RedirectStandardError = true;
                    break;
            }
        }

        /// <summary>
        /// Cancels currently running async task
        /// </summary>
        public void CancelAsyncTask()
        {
            try
            {
                // Exceptions are ignored, including when no background run was started or the
                // process has already ended.
                _asyncProc.Kill();
                _asyncProc.Close();
                _asyncRunning = false;
            }
            catch
            {
                //Any exception you ignore
            }
        }

        /// <summary>
        /// Cancels stream processing of the executable
        /// </summary>
        public void CancelTask()
        {
            try
            {
                //Cancel memory stream
                if (_cts != null)
                {
                    _cts.Cancel();
                }

                //Kill process as well
                //* Please note that if any commands are executed together with '&' we can't terminate it
                _cancelPending = true;

                //Kill the process
                if (_proc != null)
                {
                    // _cancelPending is set before this kill, so the stream loop, woken when the
                    // pipe closes, discards the output instead of taking end of stream as success.
                    _proc.Kill();
                    _proc.Close();
                }
            }
            catch
            {
                //Any exception you ignore
            }
        }

        private string _commandPath = string.Empty;
        /// <summary>
        /// Runs the target command synchronously
        /// </summary>
        /// <param name="commandParameters">Command parameters to pass to the target command</param>
        /// <returns></returns>
        public string RunCommand(string commandParameters, string workingDirectory = null)
        {
            ProcessStartInfo pInfo = new ProcessStartInfo(this._commandPath, commandParameters);
            pInfo.UseShellExecute = false;
            pInfo.CreateNoWindow = true;
            if (!string.IsNullOrEmpty(workingDirectory))
            {
                pInfo.WorkingDirectory = workingDirectory;
            }
            SetRedirects(pInfo);

            string resultLog = string.Empty;

            try
            {
                Process proc = Process.Start(pInfo);

                if (pInfo.RedirectStandardError)
                {
                    // The named tool types redirect at most one stream, so reading it to the end
                    // before WaitForExit cannot block on the other pipe, and the child cannot
                    // stall on a full pipe buffer.
                    resultLog = proc.StandardError.ReadToEnd();
                }
                // A General tool redirects nothing, so there is no log to read; it is still waited for.
                else if (pInfo.RedirectStandardOutput)
                {
                    resultLog = proc.StandardOutput.ReadToEnd();
                }

                proc.WaitForExit();
                proc.Close();
            }
            catch (Exception)
            {
                // A failed start or read returns an empty string, the same as a tool that printed
                // nothing.
                resultLog = string.Empty;
            }

            return resultLog;
        }

        /// <summary>
        /// Runs the target command in an explicit command window
        /// </summary>
        /// <param name="commandParameters">Command parameters to pass to the target command</param>
        /// <returns></returns>
        public bool RunCommandWindow(string commandParameters)
        {
            bool isSuccess = false;

            ProcessStartInfo pInfo = new ProcessStartInfo(this._commandPath, commandParameters);
            // Shell execution is needed for a visible window, and no output can be redirected in
            // this mode.
            pInfo.UseShellExecute = true;
            pInfo.CreateNoWindow = false;

            try
            {
                Process proc = Process.Start(pInfo);
                proc.WaitForExit();

                //Check the result
                if (proc.ExitCode.Equals(0))
                {
                    // Only exit code 0 counts as success; a failed start also returns false.
                    isSuccess = true;
                }

                proc.Close();
            }
            catch (Exception)
            {
            }

            return isSuccess;
        }

        /// <summary>
        /// Runs external command the output of which is to be processed by calling function
        /// </summary>
        /// <param name="commandParameters">Command parameters to pass to the target command</param>
        /// <param name="bufferSize">Size of the buffer array. Determines how many bytes are going to be retrieved in each loop</param>
        /// <returns></returns>
        public MemoryStream RunCommandStream(string commandParameters, int bufferSize)
        {
            ProcessStartInfo pInfo = new ProcessStartInfo(this._commandPath, commandParameters);
            pInfo.UseShellExecute = false;
            pInfo.CreateNoWindow = true;
            SetRedirects(pInfo);

            MemoryStream ms = new MemoryStream();

            try
            {
                this._proc = Process.Start(pInfo);

                bool isSuccess = false;
                // Reset here so a cancel request from an earlier run does not stop this one.
                _cancelPending = false;
                while (true)
                {
                    // A new buffer is made for each read; only the first bytesRead bytes of it are
                    // copied.
                    byte[] rawBytes = new byte[bufferSize];

                    var ar = this._proc.StandardOutput.BaseStream.BeginRead(rawBytes, 0, bufferSize, null, null);
                    ar.AsyncWaitHandle.WaitOne();
                    // The flag is checked only once the pending read completes; the kill in
                    // CancelTask closes the pipe, which ends this wait.
                    if (_cancelPending)
                    {
                        this._proc.Kill();
                        break;
                    }

                    int bytesRead = this._proc.StandardOutput.BaseStream.EndRead(ar);
                    // Zero bytes means the child closed its stdout; only this path keeps the
                    // collected output.
                    if (bytesRead <= 0)
                    {
                        // End the loop when the process dies or reaches the end of it's stream.
                        isSuccess = true;
                        this._proc.WaitForExit();
                        break;
                    }

                    ms.Write(rawBytes, 0, bytesRead);
                }

                //Discard output if canceled
                if (!isSuccess)
                {
                    // A canceled run returns null rather than partial output.
                    ms = null;
                }
                this._proc.Close();
            }
            catch (Exception)
            {
                ms = null;
            }

            this._cancelPending = false;
            return ms;
        }

        /// <summary>
        /// Runs command asynchronously
        /// </summary>
        public void RunCommandAsync(string commandParameters, Control caller, string outputFile = null, string workingDirectory = null, long estimatedTotal = 0)
        {
            // Each call replaces the result and the caller, so one instance serves one background
            // run at a time.
            this._result = new CommandResult();
            this._result.ExpectedOutputFile = outputFile;
            // Total is in frames; FFmpeg size lines rescale it, and Cineform and Raw2dng output
            // can override it.
            this._result.Total = estimatedTotal;
            this.tempCaller = caller;
            RunProcessAsync(this._commandPath, commandParameters, workingDirectory);
        }

        /// <summary>
        /// Runs preset commands
        /// </summary>
        private void RunProcessAsync(string commandPath, string Parameters, string workingDirectory)
        {
            ProcessStartInfo pInfo = new ProcessStartInfo(commandPath, Parameters);
            pInfo.CreateNoWindow = true;
            pInfo.UseShellExecute = false;
            if (!string.IsNullOrEmpty(workingDirectory))
            {
                pInfo.WorkingDirectory = workingDirectory;
            }
            SetRedirects(pInfo);

            this._asyncProc = new Process();
            this._asyncProc.StartInfo = pInfo;
            // Without this, Exited is never raised and OnCommandFinished never fires.
            this._asyncProc.EnableRaisingEvents = true;

            if (pInfo.RedirectStandardError)
            {
                this._asyncProc.ErrorDataReceived += new DataReceivedEventHandler(_asyncProc_ErrorDataReceived);
            }

            if (pInfo.RedirectStandardOutput)
            {
                this._asyncProc.OutputDataReceived += new DataReceivedEventHandler(_asyncProc_OutputDataReceived);
            }

            // Handlers are attached before Start so no early output or exit is missed.
            this._asyncProc.Exited += new EventHandler(_asyncProc_Exited);

            this._asyncRunning = true;
            this._asyncProc.Start();
            // The priority class can only be set on a running process, so this must follow Start.
            // A process that has already ended, and been closed by _asyncProc_Exited, makes these
            // calls throw; it has then been reported as finished.
            try
            {
                this._asyncProc.PriorityClass = ProcessPriorityClass.BelowNormal;

                if (pInfo.RedirectStandardError)
                {
                    // Asynchronous line reading can only begin after Start, and only on a redirected
                    // stream.
                    this._asyncProc.BeginErrorReadLine();
                }

                if (pInfo.RedirectStandardOutput)
                {
                    this._asyncProc.BeginOutputReadLine();
                }
            }
            catch
            {
                //Any exception you ignore
            }
        }

        void _asyncProc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                // Every line is logged before parsing, whether or not it carries progress.
                this._result.ResultLog += e.Data + Environment.NewLine;
                // Raw2dng and Cineform report progress on stdout; FFmpeg and FFmbc report it on
                // stderr.
                switch(this._commandType)
                {
                    case CommandToolTypeEnum.General:
                    case CommandToolTypeEnum.FFmpeg:
                    case CommandToolTypeEnum.FFmbc:
                    case CommandToolTypeEnum.Dcraw:
                    case CommandToolTypeEnum.RawTherapeeV40:
                    case CommandToolTypeEnum.DcrawStdOut:
                        break;
                    case CommandToolTypeEnum.Raw2dng:
                        ParseRaw2DngProgress(e);
                        break;  
                    case CommandToolTypeEnum.Cineform:
                        ParseCineformProgress(e);
                        break;
                }
            }
        }
        void _asyncProc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                this._result.ResultLog += e.Data + Environment.NewLine;
                switch (this._commandType)
                {
                    case CommandToolTypeEnum.General:
                    case CommandToolTypeEnum.Dcraw:
                    case CommandToolTypeEnum.Raw2dng:
                    case CommandToolTypeEnum.RawTherapeeV40:
                        break;
                    case CommandToolTypeEnum.FFmpeg:
                        ParseFFmpegProgress(e);
                        break;
                    case CommandToolTypeEnum.FFmbc:
                        ParseFFmpegProgress(e);
                        break;
                }
            }
            else
            {
                // A null Data marks the end of the stderr stream.
                iProgressErrorCount++;
            }

            // More than PROGRESS_ERROR_LIMIT consecutive stderr lines without progress kill the
            // process, which then reaches Exited with a non-zero exit code and so a failed result.
            // Apart from the final null of the stream, only FFmpeg and FFmbc lines move the
            // counter, and any progress line resets it.
            if (iProgressErrorCount > PROGRESS_ERROR_LIMIT)
            {
                Process proc = (Process)sender;
                try
                {
                    proc.Kill();
                }
                catch
                {
                    //Any exceptions ignore
                }
            }
        }

        void _asyncProc_Exited(object sender, EventArgs e)
        {
            Process proc = (Process)sender;
            int procResult = proc.ExitCode;

            bool isSuccess = false;
            //If the output file is not set return success
            if (string.IsNullOrEmpty(this._result.ExpectedOutputFile))
            {
                isSuccess = true;
            }
            else
            {
                isSuccess = File.Exists(this._result.ExpectedOutputFile);
            }

            // Success needs exit code 0 and, when an output file was named, that the file exists.
            // Exit code 0 with the file missing is a failure.
            this._result.Success = (procResult.Equals(0)) ? isSuccess : false;
            this._asyncRunning = false;

            CommandFinishedEventArgs ceargs = new CommandFinishedEventArgs();
            ceargs.CommandInfo = _result;

            // With a caller control the event is marshalled to its UI thread, and the sender is
            // that control, not this tool. Without one, handlers run on the thread that raised
            // Exited.
            if (tempCaller != null)
            {
                //BeginInvoke
                tempCaller.BeginInvoke(this.OnCommandFinished, new object[] { tempCaller, ceargs });
            }
            else
            {
                DoCommandFinished(ceargs);
            }

            //Clear local limit variable
            iProgressErrorCount = 0;

            proc.Close();
        }

        private void ParseCineformProgress(DataReceivedEventArgs e)
        {
            //export 29 of 472

            //There are two outputs we need to parse. 1 frames and export X of Y.
            //If progress ouput detected, do notification to progress
            if (e.Data.StartsWith("export"))
            {
                iProgressErrorCount = 0;
                //Create progress event args
                CommandProgressEventArgs pea = new CommandProgressEventArgs();
                pea.RawOutputLine = e.Data;

                //String is separated by spaces
                string[] separatingStrings = { " " };
                string[] progpts = e.Data.Split(separatingStrings, StringSplitOptions.RemoveEmptyEntries);

                long iProg = 0;
                string curframe = progpts[1].Trim();
                long.TryParse(curframe, out iProg);
                pea.Current = iProg;
                pea.Total = this._result.Total;

                if (tempCaller != null)
                {
                    //BeginInvoke
                    tempCaller.BeginInvoke(this.OnCommandProgress, new object[] { tempCaller, pea });
                }
                else
                {
                    DoCommandProgress(pea);
                }
            }
            else if (e.Data.Contains("frames"))
            {
                //The beginning of the output, there is a total there
                //frames 472

                //String is separated by spaces
                string[] separatingStrings = { " " };
                string[] progpts = e.Data.Split(separatingStrings, StringSplitOptions.RemoveEmptyEntries);

                long iTotal = 0;
                // A "frames 472" header line sets the run total, and export lines read after it
                // use that value instead of the caller's estimate.
                string curtotal = progpts[1].Replace("frames", "");
                long.TryParse(curtotal, out iTotal);
                this._result.Total = iTotal;
            }
        }

        private void ParseRaw2DngProgress(DataReceivedEventArgs e)
        {
            //Processing frame 0 of 352... done (total 2 frames)
            if (e.Data.StartsWith("Processing frame"))
            {
                iProgressErrorCount = 0;
                //Create progress event args
                CommandProgressEventArgs pea = new CommandProgressEventArgs();
                pea.RawOutputLine = e.Data;

                //String is separated by spaces
                string[] separatingStrings = { " ", "." };
                // Splitting "Processing frame 0 of 352... done" on spaces and dots gives
                // Processing, frame, 0, of, 352, done, so index 2 is the current frame and index 4
                // the total. Raw2dng reports its own total, so the caller's estimate is not used
                // here.
                string[] progpts = e.Data.Split(separatingStrings, StringSplitOptions.RemoveEmptyEntries);

                long iProg = 0;
                long.TryParse(progpts[2], out iProg);
                pea.Current = iProg;
                long iTotal = 0;
                long.TryParse(progpts[4], out iTotal);
                pea.Total = iTotal;

                if (tempCaller != null)
                {
                    //BeginInvoke
                    tempCaller.BeginInvoke(this.OnCommandProgress, new object[] { tempCaller, pea });
                }
                else
                {
                    DoCommandProgress(pea);
                }
            }
        }

        private void ParseFFmpegProgress(DataReceivedEventArgs e)
        {
            //frame=  221 fps= 25 q=13.2 Lsize=     158kB time=8.93 bitrate= 145.0kbits/s    \rframe=  221 fps= 25 q=13.2 Lsize=     158kB time=8.93 bitrate= 145.0kbits/s
            if (e.Data.StartsWith("frame"))
            {
                iProgressErrorCount = 0;
                //Create progress event args
                CommandProgressEventArgs pea = new CommandProgressEventArgs();
                pea.RawOutputLine = e.Data;
                pea.Total = this._result.Total;

                //String is separated by spaces
                string[] separatingStrings = { " ", "=" };
                // Splitting "frame=  221 fps= 25 q=13.2 ..." on spaces and '=' gives frame, 221,
                // fps, 25, q, 13.2 and so on, so index 1 is the frame number and index 3 the fps.
                string[] progpts = e.Data.Split(separatingStrings, StringSplitOptions.RemoveEmptyEntries);

                long iProg = 0;
                long.TryParse(progpts[1], out iProg);
                pea.Current = iProg;

                //Speed
                short speed = 0;
                // short.TryParse takes integers only, so a fractional fps such as 24.5 leaves
                // Speed at 0.
                short.TryParse(progpts[3], out speed);
                pea.Speed = speed;

                if (tempCaller != null)
                {
                    //BeginInvoke
                    tempCaller.BeginInvoke(this.OnCommandProgress, new object[] { tempCaller, pea });
                }
                else
                {
                    DoCommandProgress(pea);
                }
            }
            else if (e.Data.StartsWith("size="))
            {
                //Mark error count to 0
                iProgressErrorCount = 0;

                //Create progress event args
                CommandProgressEventArgs pea = new CommandProgressEventArgs();
                pea.RawOutputLine = e.Data;
                pea.Total = this._result.Total;

                //size=    5325kB time=444.28 bitrate= 98.1kbits/s
                //Total size = this._result.Total
                //NOTE* There seems to be RAW frame info added in the beginning of video encoding initialization

                //We need to convert frame bytes to frame numbers
                //String is separated by spaces
                string[] separatingStrings = { " ", "=", "kB", "kbits/s" };
                // Splitting "size=    5325kB time=444.28 bitrate= 98.1kbits/s" on these separators
                // gives size, 5325, time, 444.28, bitrate, 98.1, so index 1 is the size in kB and
                // index 5 the bitrate.
                string[] progpts = e.Data.Split(separatingStrings, StringSplitOptions.RemoveEmptyEntries);

                //Get bitrate to convert back and forth as necessary  
                double curBitRateKbps = 192;
                if (!double.TryParse(progpts[5], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out curBitRateKbps))
                {
                    curBitRateKbps = 192;
                }
                // FFmpeg size lines report kilobytes, not frames, so Total is rescaled to
                // kilobytes by treating it as seconds at the reported bitrate. For example Total
                // 472 at 98.1 kbits/s gives 472 * 12.2625 = 5787 kB, compared against a Current of
                // 5325 kB. If the bitrate cannot be parsed, 192 kbits/s is assumed.
                pea.Total = (long)(pea.Total * (curBitRateKbps / 8));

                long iProg = 0;
                long.TryParse(progpts[1], out iProg);
                pea.Current = iProg;

                if (tempCaller != null)
                {
                    //BeginInvoke
                    tempCaller.BeginInvoke(this.OnCommandProgress, new object[] { tempCaller, pea });
                }
                else
                {
                    DoCommandProgress(pea);
                }
            }
            else
            {
                iProgressErrorCount++;
            }
        }
    }
}
