/*
 * The start screen. On load, a BackgroundWorker creates a WebSocket for the address in the
 * ServerAddress app setting, attaches its handlers and opens it. Incoming text messages are shown
 * in label1 and written to the console. Clicking the form opens a twoplayer game window, hides
 * this form and asks the worker to cancel.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;
using WebSocket4Net;

namespace WindowsFormsApp1
{
    public class Start : Form
    {
        public Start()
        {
            InitializeComponent();
        }
        private BackgroundWorker backgroundWorker1;
        private Label label1;
        private WebSocket ws;

        private System.ComponentModel.IContainer components = null;
        private void Start_Load(object sender, EventArgs e)
        {
            backgroundWorker1.WorkerSupportsCancellation= true;
            backgroundWorker1.RunWorkerAsync();
        }

        private void Start_MouseDown(object sender, MouseEventArgs e)
        {
            twoplayer twoplayer = new twoplayer();
            twoplayer.Show();
            // The form is hidden rather than closed, so it stays alive and its socket handlers can
            // still update label1.
            Hide();
            backgroundWorker1.CancelAsync();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {

        }
        private void Ws_Closed(object sender,EventArgs e)
        {
        }
        private void Ws_Opened(object sender, EventArgs e)
        {
            Console.WriteLine("Opened");
        }

        private void Ws_DataReceived(object sender, DataReceivedEventArgs e)
        {
            Console.WriteLine(string.Format("{0} bytes received.",e.Data.Length));
        }

        private void Ws_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // Invoke runs the label update on the form's UI thread, which Windows Forms requires
            // when the handler runs on another thread.
            Invoke((MethodInvoker)(() =>{ label1.Text = e.Message;}));
            Console.WriteLine(e.Message);

        }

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
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork_1);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(488, 194);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // Start
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(667, 875);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "Start";
            this.Text = "Form2";
            this.Load += new System.EventHandler(this.Start_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Start_MouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Runs on the worker thread. The handlers are attached before Open, so events raised once
        /// the connection opens reach them.
        /// </summary>
        private void backgroundWorker1_DoWork_1(object sender, DoWorkEventArgs e)
        {
            ws = new WebSocket(ConfigurationManager.AppSettings["ServerAddress"]);
            ws.Opened += Ws_Opened;
            ws.Closed += Ws_Closed;
            ws.DataReceived += Ws_DataReceived;
            ws.MessageReceived += Ws_MessageReceived;
            ws.Open();
        }
    }
}
