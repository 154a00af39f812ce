/*
 * Runs a caller-supplied DoWork handler on a BackgroundWorker while a modal dialog shows a marquee
 * bar and status text. Run starts the worker and then blocks in ShowDialog. On completion the form
 * records any exception and closes itself. Run then rethrows that exception with its original
 * stack. StopEvent is reset at each start and set when the handler returns or throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvroRix.Localization;

namespace nordara.Mivolor
{
    public class WorkForm : Form
    {
        private IContainer components;
        private GroupBox StateGroupBox;
        private Label lReportMessage;
        private ProgressBar StateProgressBar;
        private Button bCancel;

        private BackgroundWorker Worker { get; set; }
        private System.Threading.ManualResetEvent StopEvent { get; set; }
        private Exception Error { get; set; }

        public event DoWorkEventHandler DoWork;

        public WorkForm()
        {
            InitializeComponent();

            BackColor = Parameters.BackColor;
            StateGroupBox.Text = Language.GetInterfaceString("WorkForm_StateGroupBox");
            bCancel.Text = Language.GetInterfaceString("btnCancel");
            lReportMessage.Text = string.Empty;

            Worker = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            StopEvent = new System.Threading.ManualResetEvent(false);
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState must be a string, or the cast throws; handlers report text through
            // ReportProgress(percent, message).
            string message = (string)e.UserState;

            if (InvokeRequired)
                Invoke(new Action(() => lReportMessage.Text = message));
            else
                lReportMessage.Text = message;
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                OnDoWork(e);
            }
            finally
            {
                // In finally so that StopEvent is set even when the handler throws.
                StopEvent.Set();
            }
        }

        /// <summary>
        /// Blocks until the dialog closes. The completion event arrives through the message loop
        /// that ShowDialog pumps, so Close runs after the dialog is shown. An exception of a
        /// DoWork handler is thrown here.
        /// </summary>
        public void Run(object workArgs)
        {
            StopEvent.Reset();
            Error = null;
            Worker.RunWorkerAsync(workArgs);
            ShowDialog();
            if (Error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(Error).Throw();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Holds the exception the DoWork handler threw, or null when it finished normally; Run
            // checks it after the dialog closes.
            Error = e.Error;
            Close();
            Worker.DoWork += (object o, DoWorkEventArgs args) => { };
        }

        protected virtual void OnDoWork(DoWorkEventArgs e)
        {
            // The worker is passed as sender, so a handler can call ReportProgress and read
            // CancellationPending; e.Argument carries the workArgs given to Run.
            if (DoWork != null) DoWork(Worker, e);
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending, so the dialog stays open until the
            // handler checks it and returns; disabling the button stops repeat requests.
            bCancel.Enabled = false;
            Worker.CancelAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The event and the worker are created in the constructor, so both are released
                // here along with the designer components.
                StopEvent.Dispose();
                Worker.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WorkForm));
            StateGroupBox = new GroupBox();
            lReportMessage = new Label();
            StateProgressBar = new ProgressBar();
            bCancel = new Button();
            StateGroupBox.SuspendLayout();
            SuspendLayout();

            StateGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            StateGroupBox.BackColor = Color.Transparent;
            StateGroupBox.Controls.Add(lReportMessage);
            StateGroupBox.Location = new Point(12, 12);
            StateGroupBox.Name = "StateGroupBox";
            StateGroupBox.Size = new Size(360, 98);
            StateGroupBox.TabIndex = 0;
            StateGroupBox.TabStop = false;
            StateGroupBox.Text = "StateGroupBox";

            lReportMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lReportMessage.BackColor = Color.Transparent;
            lReportMessage.Location = new Point(6, 26);
            lReportMessage.Name = "lReportMessage";
            lReportMessage.Size = new Size(348, 69);
            lReportMessage.TabIndex = 0;
            lReportMessage.Text = "lReportMessage";

            StateProgressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            StateProgressBar.Location = new Point(12, 116);
            StateProgressBar.Maximum = 1000;
            StateProgressBar.Name = "StateProgressBar";
            StateProgressBar.Size = new Size(279, 23);
            StateProgressBar.Style = ProgressBarStyle.Marquee;
            StateProgressBar.TabIndex = 1;

            bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            bCancel.Location = new Point(297, 116);
            bCancel.Name = "bCancel";
            bCancel.Size = new Size(75, 23);
            bCancel.TabIndex = 2;
            bCancel.Text = "bCancel";
            bCancel.UseVisualStyleBackColor = true;
            bCancel.Click += bCancel_Click;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(161, 220, 251);
            ClientSize = new Size(384, 151);
            Controls.Add(bCancel);
            Controls.Add(StateProgressBar);
            Controls.Add(StateGroupBox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WorkForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "WorkForm";
            StateGroupBox.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
