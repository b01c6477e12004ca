namespace WindowsApplication1
{
    partial class Form1
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.paidLabel = new System.Windows.Forms.Label();
            this.fromDatePicker = new System.Windows.Forms.DateTimePicker();
            this.deductionLabel = new System.Windows.Forms.Label();
            this.deductionDatePicker = new System.Windows.Forms.DateTimePicker();
            this.depositLabel = new System.Windows.Forms.Label();
            this.depositDatePicker = new System.Windows.Forms.DateTimePicker();
            this.calculateButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.proxyLinkLabel = new System.Windows.Forms.LinkLabel();
            this.registerLinkLabel = new System.Windows.Forms.LinkLabel();
            this.checkTimer = new System.Windows.Forms.Timer(this.components);
            this.blockTimer = new System.Windows.Forms.Timer(this.components);
            this.exitTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // paidLabel
            // 
            this.paidLabel.Location = new System.Drawing.Point(12, 15);
            this.paidLabel.Size = new System.Drawing.Size(150, 20);
            this.paidLabel.Text = "Date of Payment/Credit";
            // 
            // fromDatePicker
            // 
            this.fromDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.fromDatePicker.Location = new System.Drawing.Point(170, 12);
            this.fromDatePicker.Name = "fromDatePicker";
            this.fromDatePicker.Size = new System.Drawing.Size(150, 20);
            // 
            // deductionLabel
            // 
            this.deductionLabel.Location = new System.Drawing.Point(12, 45);
            this.deductionLabel.Size = new System.Drawing.Size(150, 20);
            this.deductionLabel.Text = "Date of Deduction";
            // 
            // deductionDatePicker
            // 
            this.deductionDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.deductionDatePicker.Location = new System.Drawing.Point(170, 42);
            this.deductionDatePicker.Name = "deductionDatePicker";
            this.deductionDatePicker.Size = new System.Drawing.Size(150, 20);
            // 
            // depositLabel
            // 
            this.depositLabel.Location = new System.Drawing.Point(12, 75);
            this.depositLabel.Size = new System.Drawing.Size(150, 20);
            this.depositLabel.Text = "Date of Deposit";
            // 
            // depositDatePicker
            // 
            this.depositDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.depositDatePicker.Location = new System.Drawing.Point(170, 72);
            this.depositDatePicker.Name = "depositDatePicker";
            this.depositDatePicker.Size = new System.Drawing.Size(150, 20);
            // 
            // calculateButton
            // 
            this.calculateButton.Location = new System.Drawing.Point(84, 110);
            this.calculateButton.Name = "calculateButton";
            this.calculateButton.Size = new System.Drawing.Size(75, 23);
            this.calculateButton.Text = "Calculate";
            this.calculateButton.Click += new System.EventHandler(this.CalculateDelayDeduction);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(170, 110);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.ExitOnCancel);
            // 
            // proxyLinkLabel
            // 
            this.proxyLinkLabel.Location = new System.Drawing.Point(12, 145);
            this.proxyLinkLabel.Name = "proxyLinkLabel";
            this.proxyLinkLabel.Size = new System.Drawing.Size(100, 20);
            this.proxyLinkLabel.Text = "Proxy Settings";
            this.proxyLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ShowProxyDialog);
            // 
            // registerLinkLabel
            // 
            this.registerLinkLabel.Location = new System.Drawing.Point(220, 145);
            this.registerLinkLabel.Name = "registerLinkLabel";
            this.registerLinkLabel.Size = new System.Drawing.Size(100, 20);
            this.registerLinkLabel.Text = "Register";
            this.registerLinkLabel.Visible = false;
            this.registerLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OpenRegistrationForm);
            // 
            // checkTimer
            // 
            this.checkTimer.Tick += new System.EventHandler(this.HandleStartupTimerTick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(334, 175);
            this.Controls.Add(this.paidLabel);
            this.Controls.Add(this.fromDatePicker);
            this.Controls.Add(this.deductionLabel);
            this.Controls.Add(this.deductionDatePicker);
            this.Controls.Add(this.depositLabel);
            this.Controls.Add(this.depositDatePicker);
            this.Controls.Add(this.calculateButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.proxyLinkLabel);
            this.Controls.Add(this.registerLinkLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WEB-TDS ADP";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ExitOnClose);
            this.Load += new System.EventHandler(this.InitializeForm);
            this.ResumeLayout(false);
        }
    }
}
