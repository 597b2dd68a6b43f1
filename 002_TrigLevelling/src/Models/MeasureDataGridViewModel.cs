/*
 * Represents one grid row comparing the height differences from one or two vans. It derives an
 * average, a deviation from a general average, and tolerance flags whose thresholds come from
 * Init.
 */
using System;
using System.ComponentModel;

namespace TrigLevelling.Models
{
    public class MeasureDataGridViewModel
    {
        /// <summary>
        /// Browsable(false) keeps these out of the DataGridView's automatic columns.
        /// </summary>
        [Browsable(false)]
        public bool SumRow { get; private set; }

        [Browsable(false)]
        public bool HeightDevTolerable
        {
            get
            {
                // The limit depends on Init.UsePrecision; the deviation is 0 until
                // SetHeightDiffAvgDev is called.
                return Math.Abs(HeightDiffAvgDev) <= (Init.UsePrecision ? Init.HeightDevCheckConstantPrec : Init.HeightDevCheckConstant);
            }
        }

        [Browsable(false)]
        public bool HeightDiffTolerable
        {
            get
            {
                // Single-van rows always pass.
                if (HeightDiffVan2 == null)
                    return true;
                // Compares magnitudes, so 1.203 and -1.201 differ by 0.002.
                return Math.Abs(Math.Abs(HeightDiffVan1) - Math.Abs((double)HeightDiffVan2)) <= (Init.UsePrecision ? Init.HeightDiffCheckConstantPrec : Init.HeightDiffCheckConstant);
            }
        }

        /// <summary>
        /// DisplayName supplies the column headers.
        /// </summary>
        [DisplayName(" ")]
        public bool Enabled { get; private set; }

        [DisplayName("Van 1")]
        public double HeightDiffVan1 { get; private set; }

        [DisplayName("Van 2")]
        public double? HeightDiffVan2 { get; private set; }

        [DisplayName("Average")]
        public double HeightDiffAvg { get; private set; }

        [DisplayName("Dev from Hdiff")]
        public double HeightDiffAvgDev { get; private set; }

        [DisplayName("Checks")]
        public double? AngleCheck { get; private set; }

        public static MeasureDataGridViewModel GetSumRow(double heightDiffAvg)
        {
            return new MeasureDataGridViewModel(heightDiffAvg);
        }

        /// <summary>
        /// A sum row carries only the average; the van values stay 0 and Enabled is false.
        /// </summary>
        private MeasureDataGridViewModel(double heightDiffAvg)
        {
            this.Enabled = false;
            this.HeightDiffAvg = heightDiffAvg;
            this.SumRow = true;
        }

        public MeasureDataGridViewModel(double heightDiffVan1, bool enabled)
        {
            this.Enabled = enabled;
            this.HeightDiffVan1 = heightDiffVan1;
            this.HeightDiffVan2 = null;
            // With one van, the average equals that van's value.
            this.HeightDiffAvg = heightDiffVan1;
            this.AngleCheck = null;
        }

        public MeasureDataGridViewModel(double heightDiffVan1, double heightDiffVan2, bool enabled, double angleCheck = 0) : this(heightDiffVan1, enabled)
        {
            this.HeightDiffVan2 = heightDiffVan2;
            // Averages magnitudes, for example 1.203 and -1.201 give 1.202. When both vans report
            // a negative difference the average keeps that sign, for example -1.203 and -1.201
            // give -1.202.
            this.HeightDiffAvg = (Math.Abs(this.HeightDiffVan1) + Math.Abs((double)this.HeightDiffVan2)) / 2;
            if (this.HeightDiffVan1 < 0 && this.HeightDiffVan2 < 0)
                this.HeightDiffAvg = -this.HeightDiffAvg;
            // AngleCheck is set only in debug mode with a nonzero value; otherwise it stays null
            // from the chained constructor.
            if (Constants.DEBUG && angleCheck != 0)
                this.AngleCheck = angleCheck;
        }

        public void SetHeightDiffAvgDev(double generalizedHeightDiffAvg)
        {
            // An average of 1.202 against a general average of 1.200 gives a deviation of 0.002,
            // which HeightDevTolerable then checks.
            this.HeightDiffAvgDev = this.HeightDiffAvg - generalizedHeightDiffAvg;
        }

        public void ToggleEnabled()
        {
            this.Enabled = !this.Enabled;
        }

        public void SetAngleCheck(double angleDiff)
        {
            this.AngleCheck = angleDiff;
        }
    }
}
