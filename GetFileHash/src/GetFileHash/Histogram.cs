/*
 * Counts how often each byte value occurs in a byte array and paints those counts as a bar chart
 * inside a WinForms control, with labelled axes, dashed grid lines and a mean line. DrawHistogram
 * fills the counts, then derives the average, the last slot to plot and the largest count, and
 * ComputeScale turns these into bar width and pixels per count. The paint handler reads all of
 * these fields, so DrawHistogram must run before anything is plotted. Resizing only recomputes the
 * scale from the stored counts, and a right click saves the rendered control as a bitmap file.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace GetFileHash {
    /// <summary>
    /// Shows a histogram of the byte values of a file
    /// </summary>
    public class Histogram : UserControl {
        /// <summary>
        /// One tally per byte value: 256 slots indexed by the byte itself, or 255 slots when zero
        /// bytes are hidden, where slot i holds byte value i + 1. It stays null until DrawHistogram
        /// runs, and painting draws nothing while it is null.
        /// </summary>
        private long[] counts;

        /// <summary>
        /// Average tally per slot, computed with integer division so fractions are dropped; it is
        /// drawn as the green dash-dot line.
        /// </summary>
        private long mean;
        /// <summary>
        /// Index of the last slot that gets a bar, kept as float so the scale and tick arithmetic
        /// divide without truncation.
        /// </summary>
        private float lastIndex;
        private float maxCount;

        /// <summary>
        /// Pixels per counted occurrence and pixels per slot; both are set by ComputeScale and keep
        /// their old values when every count is zero.
        /// </summary>
        private float yScale;
        private float barWidth;

        /// <summary>
        /// Drawing surface of the off-screen buffer, valid only during one paint call.
        /// </summary>
        private Graphics graphics;

        private bool hideZero; // Only calculate and show actually used bytes

        private System.ComponentModel.IContainer components;
        private SaveFileDialog saveFileDialog;

        [System.ComponentModel.Category("Histogram Options")]
        [System.ComponentModel.Description("The distance from the margins for the histogram")]
        public int Offset {
            get => offset;
            set {
                // Zero and negative values are ignored and the previous margin is kept; LeftMargin
                // follows the same rule.
                if (value > 0) { offset = value; }
            }
        }
        [System.ComponentModel.Category("Histogram Options")]
        [System.ComponentModel.Description("The width of the left margin")]
        public int LeftMargin {
            get => leftMargin;
            set {
                if (value > 0) { leftMargin = value; }
            }
        }

        private int offset = 20;
        private int leftMargin = 60;

        /// <summary>
        /// Used for every axis and peak label and released in Dispose.
        /// </summary>
        private readonly Font labelFont = new Font(Strings.StringPool.왺(), 10);

        [System.ComponentModel.Category("Histogram Options")]
        [System.ComponentModel.Description("The color used within the control")]
        public Color DisplayColor {
            get => displayColor;
            set { displayColor = value; }
        }
        /// <summary>
        /// Colour of ordinary bars and of the axis labels; peaks, axes, grid and mean use fixed
        /// colours.
        /// </summary>
        private Color displayColor = Color.Black;

        [System.ComponentModel.Category("Histogram Options")]
        [System.ComponentModel.Description("Ignore bytes with zero value")]
        public bool HideZeroBytes {
            // DrawHistogram sets this together with the counts, and the paint code reads it to
            // decide whether slot i stands for byte i or i + 1, so the two stay in step only when
            // it is set through DrawHistogram.
            get => hideZero;
            set { hideZero = value; }
        }

        public Histogram() {
            InitializeComponent();
        }

        /// <summary>
        /// Example: Values {0, 0, 5} without hiding gives counts[0] = 2 and counts[5] = 1; with
        /// hiding the zeros are skipped and byte 5 lands in counts[4]. An empty array leaves every
        /// count at zero, in which case ComputeScale keeps the previous scale.
        /// </summary>
        public void DrawHistogram(byte[] Values, bool hideZeroBytes) {
            HideZeroBytes = hideZeroBytes;
            if (HideZeroBytes) { counts = new long[255];
            } else { counts = new long[256]; }

            foreach (byte b in Values) {
                if (HideZeroBytes && b != 0) { counts[b - 1]++;
                } else if (!HideZeroBytes) { counts[b]++; }
            }
            // Sum of all tallies divided by the slot count, e.g. 1000 bytes over 256 slots gives a
            // mean of 3.
            mean = 0;
            foreach (long i in counts) {
                mean += i;
            }
            mean /= counts.Length;
            lastIndex = GetLastUsedIndex();
            maxCount = GetMaxCount();
            ComputeScale();
            // Refresh repaints at once, so the new fields are drawn immediately.
            this.Refresh();
        }

        /// <summary>
        /// Scans from the top slot down to the highest non-zero one. If that is the top slot its
        /// index is returned; otherwise one past it is returned, so one empty slot follows the last
        /// used one. Example: 256 slots with data up to slot 100 gives 101; if every slot is zero
        /// the top index is returned.
        /// </summary>
        private int GetLastUsedIndex() {
            int ret = counts.Length - 1;
            for (int i = ret; i >= 0; i--) {
                if (counts[i] > 0) {
                    if (i != ret) {
                        ret = i + 1;
                        break;
                    } else {
                        ret = i;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Largest single tally, zero when no byte was counted; it fixes the top of the y-axis.
        /// </summary>
        private long GetMaxCount() {
            long ret = 0;
            for (int i = 0; i < counts.Length; i++) {
                if (counts[i] > ret) {
                    ret = counts[i]; }
            }
            return ret;
        }

        /// <summary>
        /// Spreads the drawable width (control width minus both offsets and the left margin) over
        /// lastIndex slots and the drawable height over maxCount. Example: the default 206 by 174
        /// size with lastIndex 255 and a peak of 134 gives a bar width of 106 / 255 ≈ 0.42 px and a
        /// y scale of 134 / 134 = 1 px per occurrence.
        /// </summary>
        private void ComputeScale() {
            if (maxCount > 0) {
                barWidth = (this.Width - 2 * offset - leftMargin) / lastIndex;
                yScale = (this.Height - 2 * offset) / maxCount;
            }
        }

        /// <summary>
        /// Draws everything into an off-screen bitmap and copies it to the screen in one step. Bars
        /// grow up from Height - offset, and the y-axis bottom offset + maxCount * yScale lands on
        /// the same line because yScale was derived from Height - 2 * offset.
        /// </summary>
        private void Histogram_Paint(object sender, PaintEventArgs e) {
            if (counts != null) {
                using Bitmap buffer = new Bitmap(ClientSize.Width, ClientSize.Height);
                graphics = Graphics.FromImage(buffer);

                // X centre of the bar for slot 0; slot i is centred i * barWidth further right.
                float middleOfBars = leftMargin + offset + barWidth / 2;
                ArrayList xAxisToShow = new ArrayList();

                // Nine tick labels at eighths of the plotted range, counted in byte values 1 to
                // lastIndex + 1 when zero bytes are hidden and in slots 0 to lastIndex otherwise.
                // Example: lastIndex 255 without hiding gives 0, 32, 64, 96, 128, 159, 191, 223,
                // 255, since Math.Round rounds halves to even.
                if (HideZeroBytes) {
                    // Remove 0 byte steps
                    xAxisToShow.Add(1f);
                    xAxisToShow.Add((float)Math.Round((lastIndex + 1) / 8));
                    xAxisToShow.Add((float)Math.Round((lastIndex + 1) / 4));
                    xAxisToShow.Add((float)Math.Round((lastIndex + 1) / 8 * 3));
                    xAxisToShow.Add((float)Math.Round((lastIndex + 1) / 2));
                    xAxisToShow.Add((float)Math.Round((lastIndex + 1) / 8 * 5));
                    xAxisToShow.Add((float)Math.Round((lastIndex + 1) / 4 * 3));
                    xAxisToShow.Add((float)Math.Round((lastIndex + 1) / 8 * 7));
                    xAxisToShow.Add((float)Math.Round(lastIndex + 1));
                } else {
                    xAxisToShow.Add(0f);
                    xAxisToShow.Add((float)Math.Round(lastIndex / 8));
                    xAxisToShow.Add((float)Math.Round(lastIndex / 4));
                    xAxisToShow.Add((float)Math.Round(lastIndex / 8 * 3));
                    xAxisToShow.Add((float)Math.Round(lastIndex / 2));
                    xAxisToShow.Add((float)Math.Round(lastIndex / 8 * 5));
                    xAxisToShow.Add((float)Math.Round(lastIndex / 4 * 3));
                    xAxisToShow.Add((float)Math.Round(lastIndex / 8 * 7));
                    xAxisToShow.Add((float)Math.Round(lastIndex));
                }

                // Inclusive loop bound, so slot lastIndex itself is drawn; GetLastUsedIndex never
                // returns past the top index, so counts[i] stays in range.
                int horizontalStepsCount = Convert.ToInt32(lastIndex); // How many "correct" steps do we have
                                                               // A step is the marker here and represented on the x-axis
                for (int i = 0; i <= horizontalStepsCount; i++) {
                    // Every slot that ties the peak count is drawn red, and each gets its own
                    // label if it clears the tick labels.
                    if (counts[i] == maxCount) {
                        using Pen highlightLine = new Pen(Color.Red, barWidth);
                        graphics.DrawLine(highlightLine,
                            new PointF(middleOfBars + i * barWidth, this.Height - offset), // Bottom of x-axis
                            new PointF(middleOfBars + i * barWidth, this.Height - offset - counts[i] * yScale)); // Crossing with histogram line

                        // The label names the byte value, which is slot + 1 with zero bytes hidden.
                        int byteValue = HideZeroBytes ? i + 1 : i;
                        SizeF axisText = graphics.MeasureString(byteValue.ToString(), labelFont);
                        // Do the label text actually fit into the correct interval?
                        if (LabelFits(xAxisToShow, byteValue, axisText)) {
                            float labelX = middleOfBars + i * barWidth - axisText.Width / 2;
                            float labelY = this.Height - labelFont.Height;
                            graphics.DrawString(byteValue.ToString(), labelFont, Brushes.Red, new PointF(labelX, labelY), StringFormat.GenericDefault);
                        }
                    }
                    else {
                        using Pen stdLine = new Pen(DisplayColor, barWidth);
                        graphics.DrawLine(stdLine,
                            new PointF(middleOfBars + i * barWidth, this.Height - offset),
                            new PointF(middleOfBars + i * barWidth, this.Height - offset - counts[i] * yScale));
                    }
                }

                using StringFormat localStringFormat = new StringFormat();
                localStringFormat.Alignment = StringAlignment.Center;
                localStringFormat.LineAlignment = StringAlignment.Near;

                // Draw x axis values (bytes of a file)
                foreach (float i in xAxisToShow) {
                    // In hidden mode tick values are byte values, so one is subtracted to reach
                    // the slot whose bar they sit under.
                    float dataStep = i;
                    if (HideZeroBytes) {
                        dataStep = i - 1; // Move to the correct, visible and aligned step
                    }
                    // Aligning the step to the center of the interval
                    string value = i.ToString();
                    float labelX = middleOfBars + dataStep * barWidth - graphics.MeasureString(value, labelFont).Width / 2;
                    float labelY = this.Height - labelFont.Height;
                    using SolidBrush labelBrush = new SolidBrush(DisplayColor);
                    graphics.DrawString(value, labelFont, labelBrush, new PointF(labelX + barWidth, labelY), localStringFormat);

                    // Move the marker a bit to the left to visualize step on x-axis
                    using Pen centerStep = new Pen(Color.Black, barWidth / 4);
                    PointF centerStepMarkerStart = new PointF(middleOfBars + dataStep * barWidth, this.Height - offset);
                    // Tick length below the axis is half a percent of the control height, e.g.
                    // 0.87 px at height 174.
                    float axisMarginBottom = (float)this.Height / 100f * 0.5f;
                    PointF centerStepMarkerEnd = new PointF(middleOfBars + dataStep * barWidth, this.Height - offset + axisMarginBottom);
                    graphics.DrawLine(centerStep, centerStepMarkerStart, centerStepMarkerEnd);
                }

                // Nine values from maxCount down to 0 in eighths. They are distances from the top
                // edge in counts, so a value v is drawn at y = v * yScale + offset and labelled
                // maxCount - v.
                ArrayList countStepValues = new ArrayList();
                countStepValues.Add(maxCount);
                countStepValues.Add(maxCount / 8 * 7);
                countStepValues.Add(maxCount / 4 * 3);
                countStepValues.Add(maxCount / 8 * 5);
                countStepValues.Add(maxCount / 2);
                countStepValues.Add(maxCount / 8 * 3);
                countStepValues.Add(maxCount / 4);
                countStepValues.Add(maxCount / 8 * 1);
                countStepValues.Add(0f);

                using StringFormat localStringFormat2 = new StringFormat();
                localStringFormat2.Alignment = StringAlignment.Near;
                localStringFormat2.LineAlignment = StringAlignment.Center;

                // Draw y axis values
                for (int i = 0; i < countStepValues.Count; i++) {
                    float valueStep = (float)countStepValues[i];
                    // Turns the distance from the top into the count shown at that height.
                    // Example: maxCount 800 and the 7/8 step 700 give a label of 100; step 0 at
                    // the top reads 800 and step maxCount at the bottom reads 0.
                    double number = (Math.Round(valueStep, 0) - maxCount) * -1;
                    string value = number.ToString(Strings.StringPool.욪());

                    // Grid lines are skipped at the top and bottom, where the frame edges drawn
                    // below already run.
                    if (valueStep != 0 && valueStep != maxCount) {
                        using Pen countLine = new Pen(Color.Gray, barWidth / 4);
                        countLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        graphics.DrawLine(countLine,
                            new PointF(offset + leftMargin, valueStep * yScale + offset),
                            new PointF(offset + lastIndex * barWidth + barWidth + leftMargin, valueStep * yScale + offset));
                    }

                    // The label ends offset / 2 pixels (integer division, 10 for the default 20)
                    // left of the plot's left edge at offset + leftMargin.
                    float labelX = leftMargin - graphics.MeasureString(value, labelFont).Width + offset / 2;
                    float labelY = valueStep * yScale + offset;
                    using SolidBrush labelBrush = new SolidBrush(DisplayColor);
                    graphics.DrawString(value, labelFont, labelBrush, new PointF(labelX, labelY), localStringFormat2);

                    // Visualize steps at y-axis with a short line at the left
                    using Pen stepMarker = new Pen(Color.Black, barWidth / 4);
                    float stepMarkerMarginRight = barWidth;
                    PointF stepMarkerStart = new PointF(offset + leftMargin - stepMarkerMarginRight, valueStep * yScale + offset);
                    PointF stepMarkerEnd = new PointF(offset + leftMargin, valueStep * yScale + offset);
                    graphics.DrawLine(stepMarker, stepMarkerStart, stepMarkerEnd);
                }

                // Draw Mean
                using Pen dotLine = new Pen(Color.Green, barWidth / 4);
                dotLine.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                // The mean line sits mean * yScale above the x-axis, i.e. maxCount - mean counts
                // below the top.
                graphics.DrawLine(dotLine,
                    new PointF(offset + leftMargin, (maxCount - mean) * yScale + offset),
                    new PointF(offset + lastIndex * barWidth + barWidth + leftMargin, (maxCount - mean) * yScale + offset));

                using Pen drawPen = new Pen(Color.Black, barWidth / 4);

                // Axis coordinates
                PointF yAxisTopLeft = new PointF(offset + leftMargin, offset);
                PointF yAxisBottomLeft = new PointF(offset + leftMargin, offset + maxCount * yScale);
                // The right edge lies one bar past the start of slot lastIndex: offset +
                // leftMargin + (lastIndex + 1) * barWidth.
                PointF xAxisTopRight = new PointF(offset + lastIndex * barWidth + barWidth + leftMargin, offset);
                PointF xAxisBottomRight = new PointF(offset + lastIndex * barWidth + barWidth + leftMargin, offset + maxCount * yScale);

                // Draw y axis
                graphics.DrawLine(drawPen, yAxisTopLeft, yAxisBottomLeft);

                // Draw x axis
                graphics.DrawLine(drawPen, yAxisBottomLeft, xAxisBottomRight);

                // Draw lines to complete rectangle
                graphics.DrawLine(drawPen, xAxisTopRight, xAxisBottomRight);
                graphics.DrawLine(drawPen, yAxisTopLeft, xAxisTopRight);

                // The buffer's Graphics is disposed right after the copy, and the bitmap itself by
                // its using declaration.
                e.Graphics.DrawImage(buffer, 0, 0);
                graphics.Dispose();
            }
        }

        /// <summary>
        /// True when no value in steps lies strictly between label - width/2 and label + width/2,
        /// with the label's pixel width counted in bars.
        /// </summary>
        private bool LabelFits(ArrayList steps, float label, SizeF labelSize) {
            bool ret = true;
            // Label width converted from pixels to slots; e.g. a 20 px label with bars 0.4 px wide
            // spans 50 slots, so any tick within 25 of the label value rejects it.
            float width = labelSize.Width / barWidth;

            float left = label - width / 2;
            float right = label + width / 2;

            foreach (float x in steps) {
                if ((x < right && x > left)) { ret = false; }
            }
            return ret;
        }

        /// <summary>
        /// Keeps the existing counts and only rescales them to the new size.
        /// </summary>
        private void Histogram_Resize(object sender, EventArgs e) {
            ComputeScale();
            this.Refresh();
        }

        /// <summary>
        /// A right click asks for a file name and saves the control, rendered through DrawToBitmap,
        /// in BMP format whatever extension is chosen.
        /// </summary>
        private void Histogram_Click(object sender, EventArgs e) {
            MouseEventArgs mouseEvent = (MouseEventArgs)e;
            if (mouseEvent.Button == MouseButtons.Right) {
                saveFileDialog.FileName = Strings.StringPool.왖(); // Default file name
                saveFileDialog.Filter = Strings.StringPool.욈();
                saveFileDialog.ValidateNames = true;

                if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                    using (Bitmap bmp = new Bitmap(this.Width, this.Height)) {
                        this.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width,
                                            bmp.Height));
                        bmp.Save(saveFileDialog.FileName,
                            System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                }
            }
        }

        /// <summary>
        /// Also releases the label font and the save dialog that this control creates itself.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing) {
                labelFont.Dispose();
                saveFileDialog.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the minimum and default size to 206 by 174 and wires the click, paint and resize
        /// handlers.
        /// </summary>
        private void InitializeComponent() {
            saveFileDialog = new SaveFileDialog();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.MinimumSize = new System.Drawing.Size(206, 174);
            this.Name = Strings.StringPool.완();
            this.Size = new System.Drawing.Size(206, 174);
            this.Click += new System.EventHandler(Histogram_Click);
            this.Paint += new PaintEventHandler(this.Histogram_Paint);
            this.Resize += new EventHandler(this.Histogram_Resize);
            this.ResumeLayout(false);
        }
    }
}
