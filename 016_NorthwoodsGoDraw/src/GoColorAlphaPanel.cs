/*
 * Edits an opacity percentage from 0 to 100 with a track bar and a numeric box, both kept in step
 * with one decimal value; Alpha exposes the same value as a 0 to 1 float. Changes from either
 * child go through Value, which raises ValueChanged and then rewrites both children under a
 * suspend flag so their own change events do not loop back. Mouse down and up on the track bar are
 * reported as MouseScrollStart and MouseScrollFinish so a listener can bracket a whole drag.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Timers;

namespace Northwoods.Go.Draw
{
    internal class GoColorAlphaPanel : UserControl
    {
        /// <summary>
        /// Percentage in 0..100; an Alpha of 0.5 is stored as 50.
        /// </summary>
        decimal myValue = 100;
        /// <summary>
        /// Set while UpdateControls writes the children, so their ValueChanged handlers ignore
        /// those writes.
        /// </summary>
        bool mySuspendUpdates = false;
        private System.Windows.Forms.TrackBar myTrackbar;
        private System.Windows.Forms.NumericUpDown myNumericUpDown;
        private System.Windows.Forms.Label label1;
        public GoColorAlphaPanel() : base()
        {
            InitializeComponent();

            myTrackbar.MouseDown += new MouseEventHandler(myTrackbar_MouseDown);
            myTrackbar.MouseUp += new MouseEventHandler(myTrackbar_MouseUp);
        }
        public event EventHandler MouseScrollStart;
        public event EventHandler MouseScrollFinish;
        public float Alpha
        {
            get { return (float)(Value / 100); }
            // Out-of-range input is dropped by Value: Alpha 1.5 becomes 150, above the numeric
            // box's maximum of 100, so nothing changes.
            set { Value = (decimal)(value * 100f); }
        }
        public decimal Value
        {
            get { return myValue; }
            set
            {
                // Unchanged or out-of-range values are ignored silently and raise no event.
                if (myValue != value &&
                    value >= myNumericUpDown.Minimum &&
                    value <= myNumericUpDown.Maximum)
                {
                    myValue = value;
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }
        public event EventHandler ValueChanged;
        protected virtual void OnValueChanged(EventArgs e)
        {
            // Listeners run before the children are refreshed, so at that moment Value is already
            // new while the track bar and box still show the old one.
            if (ValueChanged != null) ValueChanged(this, e);
            UpdateControls();
        }
        void UpdateControls()
        {
            if (mySuspendUpdates) return;
            mySuspendUpdates = true;
            myNumericUpDown.Value = myValue;
            // The track bar holds integers and Math.Round rounds halves to even, so 50.5 shows as
            // 50 and 51.5 as 52.
            myTrackbar.Value = (int)Math.Round(myValue);
            mySuspendUpdates = false;
        }
        private void myNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            if (!mySuspendUpdates) Value = myNumericUpDown.Value;
        }

        private void myTrackbar_ValueChanged(object sender, System.EventArgs e)
        {
            if (!mySuspendUpdates) Value = myTrackbar.Value;
        }
        private void myTrackbar_MouseDown(object sender, MouseEventArgs e)
        {
            if (MouseScrollStart != null) MouseScrollStart(this, EventArgs.Empty);
        }
        private void myTrackbar_MouseUp(object sender, MouseEventArgs e)
        {
            if (MouseScrollFinish != null) MouseScrollFinish(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.myNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.myTrackbar = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.myNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myTrackbar)).BeginInit();
            this.SuspendLayout();
            // 
            // myNumericUpDown
            // 
            this.myNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.myNumericUpDown.Location = new System.Drawing.Point(152, 3);
            this.myNumericUpDown.Name = "myNumericUpDown";
            this.myNumericUpDown.Size = new System.Drawing.Size(48, 20);
            this.myNumericUpDown.TabIndex = 2;
            this.myNumericUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.myNumericUpDown.ValueChanged += new System.EventHandler(this.myNumericUpDown_ValueChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left));
            this.label1.Location = new System.Drawing.Point(0, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(12, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "A";
            // 
            // myTrackbar
            // 
            this.myTrackbar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.myTrackbar.AutoSize = false;
            this.myTrackbar.Location = new System.Drawing.Point(6, 3);
            this.myTrackbar.Maximum = 100;
            this.myTrackbar.Name = "myTrackbar";
            this.myTrackbar.Size = new System.Drawing.Size(148, 20);
            this.myTrackbar.TabIndex = 1;
            this.myTrackbar.TickFrequency = 10;
            this.myTrackbar.Value = 100;
            this.myTrackbar.ValueChanged += new System.EventHandler(this.myTrackbar_ValueChanged);
            // 
            // GoColorAlphaPanel
            // 
            this.Controls.Add(this.myNumericUpDown);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.myTrackbar);
            this.Name = "GoColorAlphaPanel";
            this.Size = new System.Drawing.Size(200, 24);
            ((System.ComponentModel.ISupportInitialize)(this.myNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myTrackbar)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
