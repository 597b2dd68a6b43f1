/*
 * Loads, shows and saves the program's settings, which are kept in a text file as key=value lines.
 * SetVariables parses the file into public static properties, and SetAppriori rewrites a single
 * key in place while keeping every other line. As a form, the constructor builds the controls,
 * then ShowVariables re-reads the file and copies the values into the boxes. Save writes the boxes
 * back through SaveInit and then reloads them. Because the values are static, one load updates
 * them for every reader, and between loads the file is what holds the settings.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TrigLevelling.Properties;

namespace TrigLevelling
{
    /// <summary>
    /// Works both as a settings dialog and, through its static members, as the settings store
    /// itself; the static members can be used without creating a form.
    /// </summary>
    public class Init : Form
    {
        #region PROPERTIES
        /// <summary>
        /// Each setting has a private setter, so inside this class only SetVariables and
        /// SetAppriori change it. Until a load succeeds, each one holds the default shown here (0,
        /// false or empty).
        /// </summary>
        public static int PortTermometer { get; private set; } = 0;
        public static int PortVan1 { get; private set; } = 0;
        public static int PortVan2 { get; private set; } = 0;
        public static int TargetIdVan1 { get; private set; } = 0;
        public static int TargetIdVan2 { get; private set; } = 0;
        public static double TargetHeightVan1 { get; private set; } = 0d;
        /// <summary>
        /// The file must use "." as the decimal separator. Under the invariant culture a comma
        /// counts as a group separator, so "1,0900" in the file would load as 10900.
        /// </summary>
        public static double Prnr1 { get; private set; } = 0d;
        public static double Prnr3 { get; private set; } = 0d;
        public static double Psh1 { get; private set; } = 0d;
        public static double Psh2 { get; private set; } = 0d;
        public static double Psh3 { get; private set; } = 0d;
        public static double Psh1More { get; private set; } = 0d;
        public static double TargetHeightVan2 { get; private set; } = 0d;
        public static double Prnr2 { get; private set; } = 0d;
        public static double Prnr4 { get; private set; } = 0d;
        public static double Psh4 { get; private set; } = 0d;
        public static double Psh5 { get; private set; } = 0d;
        public static double Psh6 { get; private set; } = 0d;
        public static double Psh2More { get; private set; } = 0d;
        /// <summary>
        /// Each setting that has a Prec twin has two file keys and two text boxes. The Prec box
        /// sits in the left column, under the "Precision | Normal" header.
        /// </summary>
        public static double AppAppriroriErrorConstantPrec { get; private set; } = 0d;
        public static double AppAppriroriErrorConstant { get; private set; } = 0d;
        public static double DistanceCheckConstantPrec { get; private set; } = 0d;
        public static double DistanceCheckConstant { get; private set; } = 0d;
        /// <summary>
        /// Holds the file value unhalved. SetVariables assigns it directly and the getter below
        /// returns half, so a stored 0.05 reads as 0.025.
        /// </summary>
        private static double _heightDevCheckConstantPrec = 0d;
        public static double HeightDevCheckConstantPrec { get => _heightDevCheckConstantPrec / 2d; }
        private static double _heightDevCheckConstant = 0d;
        /// <summary>
        /// Same halving as the precision variant: a stored 0.04 is returned as 0.02. ShowVariables
        /// displays the backing field, so saving writes the full value back and it is not halved
        /// again.
        /// </summary>
        public static double HeightDevCheckConstant { get => _heightDevCheckConstant / 2d; }
        public static double HeightDiffCheckConstantPrec { get; private set; } = 0d;
        public static double HeightDiffCheckConstant { get; private set; } = 0d;
        public static double TieInErrorConstantPrec { get; private set; } = 0d;
        public static double TieInErrorConstant { get; private set; } = 0d;
        public static double RoundCheckErrorConstantPrec { get; private set; } = 0d;
        public static double RoundCheckErrorConstant { get; private set; } = 0d;
        public static double RoundsCheckErrorConstantPrec { get; private set; } = 0d;
        public static double RoundsCheckErrorConstant { get; private set; } = 0d;
        public static double AngleErrorConstantPrec { get; private set; } = 0d;
        public static double AngleErrorConstant { get; private set; } = 0d;
        /// <summary>
        /// Shown without a fixed format, so a value such as 6385000 appears as "6385000" with no
        /// grouping.
        /// </summary>
        public static double EarthCurvation { get; private set; } = 0d;
        public static double Refraction { get; private set; } = 0d;
        public static double SearchAngleHorizontal { get; private set; } = 0d;
        public static double SearchAngleVertical { get; private set; } = 0d;
        public static double Temperature { get; private set; } = 0d;
        /// <summary>
        /// The tie-in target ids have no text boxes. SaveInit writes back whatever was last loaded,
        /// so the form passes them through unchanged.
        /// </summary>
        public static double TargetIdTieInVan1 { get; private set; } = 0d;
        public static double TargetIdTieInVan2 { get; private set; } = 0d;
        /// <summary>
        /// Held as a double even though it is entered as a whole number: "21" loads as 21 and is
        /// shown and saved again as "21".
        /// </summary>
        public static double GpsPort { get; private set; } = 0d;
        /// <summary>
        /// Both round counts end up in NumericUpDown controls, and the file value flows straight
        /// into them with no range check here.
        /// </summary>
        public static int TieInNumberOfRounds { get; private set; } = 0;
        public static int NumberOfRounds { get; private set; } = 0;
        
        /// <summary>
        /// A flag is true only when the file holds exactly "Checked", the text CheckState gives for
        /// a ticked box. "Unchecked", "Indeterminate" or any other text loads as false.
        /// </summary>
        public static bool UseUhf { get; private set; } = false;
        public static bool UsePrecision { get; private set; } = false;
        public static bool UseTargetId { get; private set; } = false;
        public static bool UseUsb { get; private set; } = false;
        /// <summary>
        /// Strings are taken verbatim from the text after the first "=", with no trimming.
        /// </summary>
        public static string HostVan1 { get; private set; } = string.Empty;
        public static string HostUhf { get; private set; } = string.Empty;
        public static string HostLan { get; private set; } = string.Empty;
        public static string SerialVan1 { get; private set; } = string.Empty;
        public static string SerialVan2 { get; private set; } = string.Empty;
        #endregion
        readonly static ILog _logger = LogManager.GetLogger(typeof(Init));
        /// <summary>
        /// With reset set to true, the form is filled from the original settings file instead of
        /// the working one. Nothing is written until Save is pressed.
        /// </summary>
        public Init(bool reset = false)
        {
            InitializeComponent();
            ShowVariables(reset);
        }
        void ShowVariables(bool reset = false)
        {
            // The file is read again each time the fields are filled, so the form shows the saved
            // file (the original one on reset) rather than earlier in-memory changes.
            SetVariables(reset);

            // Decimals are written with the invariant culture and four places, so 0.2381 shows as
            // "0.2381" and 2.5 as "2.5000". Text saved from these boxes therefore parses with the
            // invariant culture that SetVariables uses.
            TbTargetIdVan1.Text = TargetIdVan1.ToString();
            TbSerialVan1.Text = SerialVan1;
            TbTargetHeightVan1.Text = TargetHeightVan1.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPrnr1.Text = Prnr1.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPrnr3.Text = Prnr3.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPortTermometer.Text = PortTermometer.ToString();
            TbHostVan1.Text = HostVan1;
            TbPsh1.Text = Psh1.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPsh2.Text = Psh2.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPsh3.Text = Psh3.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPsh1More.Text = Psh1More.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPortVan1.Text = PortVan1.ToString();

            // The Van 2 boxes follow the same pattern and formats as the Van 1 boxes above.
            TbTargetIdVan2.Text = TargetIdVan2.ToString();
            TbSerialVan2.Text = SerialVan2;
            TbTargetHeightVan2.Text = TargetHeightVan2.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPrnr2.Text = Prnr2.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPrnr4.Text = Prnr4.ToString("0.0000", CultureInfo.InvariantCulture);
            TbHostUhf.Text = HostUhf;
            TbHostLan.Text = HostLan;
            TbPsh4.Text = Psh4.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPsh5.Text = Psh5.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPsh6.Text = Psh6.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPsh2More.Text = Psh2More.ToString("0.0000", CultureInfo.InvariantCulture);
            TbPortVan2.Text = PortVan2.ToString();

            // Each Prec/normal pair fills the left and right box of one row in the check-constants
            // group.
            TbAppAppriroriErrorConstantPrec.Text = AppAppriroriErrorConstantPrec.ToString("0.0000", CultureInfo.InvariantCulture);
            TbAppAppriroriErrorConstant.Text = AppAppriroriErrorConstant.ToString("0.0000", CultureInfo.InvariantCulture);

            TbDistanceCheckConstantPrec.Text = DistanceCheckConstantPrec.ToString("0.0000", CultureInfo.InvariantCulture);
            TbDistanceCheckConstant.Text = DistanceCheckConstant.ToString("0.0000", CultureInfo.InvariantCulture);

            TbHeightDiffCheckConstantPrec.Text = HeightDiffCheckConstantPrec.ToString("0.0000", CultureInfo.InvariantCulture);
            TbHeightDiffCheckConstant.Text = HeightDiffCheckConstant.ToString("0.0000", CultureInfo.InvariantCulture);

            TbHeightDevCheckConstantPrec.Text = _heightDevCheckConstantPrec.ToString("0.0000", CultureInfo.InvariantCulture);
            TbHeightDevCheckConstant.Text = _heightDevCheckConstant.ToString("0.0000", CultureInfo.InvariantCulture);

            TbTieInErrorConstantPrec.Text = TieInErrorConstantPrec.ToString("0.0000", CultureInfo.InvariantCulture);
            // The TieIn setting is shown in TbConnectionsErrorConstant, and SaveInit writes that
            // box back under the TieInErrorConstant key.
            TbConnectionsErrorConstant.Text = TieInErrorConstant.ToString("0.0000", CultureInfo.InvariantCulture);

            TbRoundCheckErrorConstantPrec.Text = RoundCheckErrorConstantPrec.ToString("0.0000", CultureInfo.InvariantCulture);
            TbRoundCheckErrorConstant.Text = RoundCheckErrorConstant.ToString("0.0000", CultureInfo.InvariantCulture);

            TbRoundsCheckErrorConstantPrec.Text = RoundsCheckErrorConstantPrec.ToString("0.0000", CultureInfo.InvariantCulture);
            TbRoundsCheckErrorConstant.Text = RoundsCheckErrorConstant.ToString("0.0000", CultureInfo.InvariantCulture);

            TbAngleErrorConstantPrec.Text = AngleErrorConstantPrec.ToString("0.0000", CultureInfo.InvariantCulture);
            TbAngleErrorConstant.Text = AngleErrorConstant.ToString("0.0000", CultureInfo.InvariantCulture);
            TbEarthCurvation.Text = EarthCurvation.ToString(CultureInfo.InvariantCulture);
            // Refraction and the search angles keep two places: 0.1 shows as "0.10". A value with
            // more places is rounded in the box, and a later save writes the rounded text.
            TbRefraction.Text = Refraction.ToString("0.00", CultureInfo.InvariantCulture);
            TbSearchAnglesHorizontal.Text = SearchAngleHorizontal.ToString("0.00", CultureInfo.InvariantCulture);
            TbSearchAnglesVertical.Text = SearchAngleVertical.ToString("0.00", CultureInfo.InvariantCulture);
            TbTemperature.Text = Temperature.ToString(CultureInfo.InvariantCulture);
            // Setting Value outside the control's Minimum and Maximum throws
            // ArgumentOutOfRangeException; the designer sets neither, so the defaults of 0 to 100
            // apply. Nothing here catches it, so a count above 100 in the file surfaces from the
            // constructor.
            NumericUpDownNumberOfRounds.Value = NumberOfRounds;
            NumericUpDownTieInNumberOfRounds.Value = TieInNumberOfRounds;
            // A true flag ticks the box, which SaveInit later writes as "Checked".
            CbUseUhf.Checked = UseUhf;
            CbUsePrecision.Checked = UsePrecision;
            CbUseTargetId.Checked = UseTargetId;
            TbGpsPort.Text = GpsPort.ToString();
            CbUseUsb.Checked = UseUsb;
        }
        /// <summary>
        /// Turns the box red below -20 or above 50; the bounds themselves stay black, so 50 is
        /// black and 50.1 is red. Because the catch is empty, text that does not parse keeps its
        /// previous colour.
        /// </summary>
        private void TemperatureTb_TextChanged(object sender, EventArgs e)
        {
            try
            {
                var value = double.Parse(TbTemperature.Text, CultureInfo.InvariantCulture);
                TbTemperature.ForeColor = (value < -20 || value > 50) ? Color.Red : Color.Black;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the temperature check, text that does not parse also turns red here. 0.05 is the
        /// lowest value shown black, so 0.049 is red.
        /// </summary>
        private void SearchAnglesVerticalText_TextChanged(object sender, EventArgs e)
        {
            try
            {
                var value = double.Parse(TbSearchAnglesVertical.Text, CultureInfo.InvariantCulture);
                TbSearchAnglesVertical.ForeColor = (value < 0.05) ? Color.Red : Color.Black;
            }
            catch
            {
                TbSearchAnglesVertical.ForeColor = Color.Red;
            }
        }

        private void SearchAnglesHorizontalText_TextChanged(object sender, EventArgs e)
        {
            try
            {
                TbSearchAnglesHorizontal.ForeColor = (SearchAngleHorizontal < 0.05) ? Color.Red : Color.Black;
            }
            catch
            {
                TbSearchAnglesHorizontal.ForeColor = Color.Red;
            }
        }
        #region JOB INDEPENDENT INITIALIZATION METHODS
        /// <summary>
        /// The whole file is read into memory, truncated and written back line by line, so every
        /// other line keeps its text and order.
        /// </summary>
        public static void SetAppriori(string value, string overwrittenFileName = null)
        {
            var fileName = overwrittenFileName ?? Resources.IniFilePath;

            // Parsing before any file access means a value that does not parse throws before
            // anything is written.
            AppAppriroriErrorConstant = double.Parse(value, CultureInfo.InvariantCulture);

            // The lines must be read before the stream opens, because FileMode.Truncate empties
            // the file as soon as it is opened.
            var lines = System.IO.File.ReadAllLines(fileName);
            using (var fileStream = new FileStream(fileName, FileMode.Truncate, FileAccess.Write))
            {
                using (var writer = new StreamWriter(fileStream))
                {
                    // If no matching line exists, the file is rewritten unchanged and only the
                    // in-memory value changes.
                    for (int i = 0; i < lines.Length; i++)
                    {
                        var line = lines[i];
                        // The second test keeps the Prec line, which shares this prefix, from
                        // being replaced. For example, value "3.0" turns
                        // "AppAppriroriErrorConstant=2.5" into "AppAppriroriErrorConstant=3.0",
                        // written exactly as given and not reformatted.
                        if (lines[i].StartsWith("AppAppriroriErrorConstant") && !lines[i].StartsWith("AppAppriroriErrorConstantPrec"))
                        {
                            AppAppriroriErrorConstant = double.Parse(value, CultureInfo.InvariantCulture);
                            line = "AppAppriroriErrorConstant=" + value;
                        }                       

                        writer.WriteLine(line);
                    }
                }
            }
        }
        public static void SetVariables(bool reset, string overwrittenFileName = null)
        {
            // Any failure stops the load at that line and is reported. Keys read before it keep
            // their new values, and later keys keep whatever they held before. A missing file
            // leaves every value untouched.
            try
            {
                // The reset flag picks the original settings file, and an explicit file name
                // overrides both choices.
                var fileName = reset ? Resources.IniOriginalFilePath : Resources.IniFilePath;
                fileName = overwrittenFileName ?? fileName;
                var lines = System.IO.File.ReadAllLines(fileName);

                string[] firstKeyValue;

                // On an empty file lines[0] does not exist, so the load fails here and the catch
                // reports it.
                firstKeyValue = Regex.Split(lines[0], "=");
                for (int i = 0; i < lines.Length; i++)
                {
                    var keyValue = Regex.Split(lines[i], "=");
                    // Keys are matched exactly and are case-sensitive, and a key that appears
                    // again later in the file overwrites the earlier value.
                    switch (keyValue[0])
                    {

                        case "AngleErrorConstant":
                            AngleErrorConstant = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "AngleErrorConstantPrec":
                            AngleErrorConstantPrec = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "AppAppriroriErrorConstant":
                            AppAppriroriErrorConstant = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "AppAppriroriErrorConstantPrec":
                            AppAppriroriErrorConstantPrec = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "DistanceCheckConstant":
                            DistanceCheckConstant = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "DistanceCheckConstantPrec":
                            DistanceCheckConstantPrec = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "HeightDiffCheckConstant":
                            HeightDiffCheckConstant = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "HeightDiffCheckConstantPrec":
                            HeightDiffCheckConstantPrec = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "HeightDevCheckConstant":
                            _heightDevCheckConstant = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "HeightDevCheckConstantPrec":
                            _heightDevCheckConstantPrec = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "EarthCurvation":
                            EarthCurvation = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "NumberOfRounds":
                            NumberOfRounds = int.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "Refraction":
                            Refraction = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "RoundCheckErrorConstant":
                            RoundCheckErrorConstant = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "RoundCheckErrorConstantPrec":
                            RoundCheckErrorConstantPrec = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "RoundsCheckErrorConstant":
                            RoundsCheckErrorConstant = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "RoundsCheckErrorConstantPrec":
                            RoundsCheckErrorConstantPrec = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "SearchAngleHorizontal":
                            SearchAngleHorizontal = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "SearchAngleVertical":
                            SearchAngleVertical = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "Temperature":
                            Temperature = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "TieInErrorConstant":
                            TieInErrorConstant = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "TieInErrorConstantPrec":
                            TieInErrorConstantPrec = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        // The file key is TieNumberOfRounds, the same spelling SaveInit writes,
                        // even though the property has a different name.
                        case "TieNumberOfRounds":
                            TieInNumberOfRounds = int.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "gpsPort":
                            GpsPort = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "hostLAN":
                            HostLan = keyValue[1];
                            break;
                        case "hostUHF":
                            HostUhf = keyValue[1];
                            break;
                        case "hostVan1":
                            HostVan1 = keyValue[1];
                            break;
                        case "portTermometer":
                            PortTermometer = int.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        // The two van ports and the two target ids are parsed without a culture
                        // argument, so the current culture applies to them.
                        case "portVan1":
                            PortVan1 = int.Parse(keyValue[1]);
                            break;
                        case "portVan2":
                            PortVan2 = int.Parse(keyValue[1]);
                            break;
                        case "prnr1":
                            Prnr1 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "prnr2":
                            Prnr2 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "prnr3":
                            Prnr3 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "prnr4":
                            Prnr4 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "psh1":
                            Psh1 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "psh1more":
                            Psh1More = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "psh2":
                            Psh2 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "psh2more":
                            Psh2More = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "psh3":
                            Psh3 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "psh4":
                            Psh4 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "psh5":
                            Psh5 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "psh6":
                            Psh6 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "serialVan1":
                            SerialVan1 = keyValue[1];
                            break;
                        case "serialVan2":
                            SerialVan2 = keyValue[1];
                            break;
                        case "targetHeightVan1":
                            TargetHeightVan1 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "targetHeightVan2":
                            TargetHeightVan2 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "targetIdTieInVan1":
                            TargetIdTieInVan1 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "targetIdTieInVan2":
                            TargetIdTieInVan2 = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                            break;
                        case "targetIdVan1":
                            TargetIdVan1 = int.Parse(keyValue[1]);
                            break;
                        case "targetIdVan2":
                            TargetIdVan2 = int.Parse(keyValue[1]);
                            break;
                        case "usePrecision":
                            UsePrecision = keyValue[1] == "Checked";
                            break;
                        case "useTargetId":
                            UseTargetId = keyValue[1] == "Checked";
                            break;
                        case "useUSB":
                            UseUsb = keyValue[1] == "Checked";
                            break;
                        case "useUhf":
                            UseUhf = keyValue[1] == "Checked";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception and shows a generic message box. The caller gets no
                // signal and carries on with whatever values were set before the failure.
                _logger.Error("Settings file could not be read: " + ex.Message, ex);
                MessageBox.Show("Error: Could not read the settings file.");
            }
        }
        /// <summary>
        /// Writes each control's current text as a key=value line, creating or replacing the target
        /// file, and then closes the form. Texts are written as typed with no checks, so an entry
        /// that does not parse stops the next SetVariables at that key.
        /// </summary>
        public void SaveInit(string overwrittenFileName = null)
        {
            using (var fileStream = new System.IO.FileStream(overwrittenFileName ?? Resources.IniFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                using (var writer = new StreamWriter(fileStream))
                {
                    // This blank first line becomes lines[0] on the next read. It contains no "="
                    // and matches no key, so it is skipped.
                    writer.WriteLine("");
                    writer.WriteLine("targetIdVan1=" + TbTargetIdVan1.Text);
                    writer.WriteLine("serialVan1=" + TbSerialVan1.Text);
                    writer.WriteLine("targetHeightVan1=" + TbTargetHeightVan1.Text);
                    writer.WriteLine("prnr1=" + TbPrnr1.Text);
                    writer.WriteLine("prnr3=" + TbPrnr3.Text);
                    writer.WriteLine("portTermometer=" + TbPortTermometer.Text);
                    writer.WriteLine("hostVan1=" + TbHostVan1.Text);
                    writer.WriteLine("psh1=" + TbPsh1.Text);
                    writer.WriteLine("psh2=" + TbPsh2.Text);
                    writer.WriteLine("psh3=" + TbPsh3.Text);
                    writer.WriteLine("psh1more=" + TbPsh1More.Text);
                    writer.WriteLine("portVan1=" + TbPortVan1.Text);
                    // Key order does not matter to SetVariables, which matches lines by key, so
                    // portVan2 can sit among the Van 1 keys.
                    writer.WriteLine("portVan2=" + TbPortVan2.Text);

                    writer.WriteLine("targetIdVan2=" + TbTargetIdVan2.Text);
                    writer.WriteLine("serialVan2=" + TbSerialVan2.Text);
                    writer.WriteLine("targetHeightVan2=" + TbTargetHeightVan2.Text);
                    writer.WriteLine("prnr2=" + TbPrnr2.Text);
                    writer.WriteLine("prnr4=" + TbPrnr4.Text);
                    writer.WriteLine("hostUHF=" + TbHostUhf.Text);
                    writer.WriteLine("hostLAN=" + TbHostLan.Text);
                    writer.WriteLine("psh4=" + TbPsh4.Text);
                    writer.WriteLine("psh5=" + TbPsh5.Text);
                    writer.WriteLine("psh6=" + TbPsh6.Text);
                    writer.WriteLine("psh2more=" + TbPsh2More.Text);
                    writer.WriteLine("AppAppriroriErrorConstantPrec=" + TbAppAppriroriErrorConstantPrec.Text);
                    writer.WriteLine("AppAppriroriErrorConstant=" + TbAppAppriroriErrorConstant.Text);
                    writer.WriteLine("DistanceCheckConstantPrec=" + TbDistanceCheckConstantPrec.Text);
                    writer.WriteLine("DistanceCheckConstant=" + TbDistanceCheckConstant.Text);
                    writer.WriteLine("HeightDiffCheckConstantPrec=" + TbHeightDiffCheckConstantPrec.Text);
                    writer.WriteLine("HeightDiffCheckConstant=" + TbHeightDiffCheckConstant.Text);
                    writer.WriteLine("HeightDevCheckConstantPrec=" + TbHeightDevCheckConstantPrec.Text);
                    writer.WriteLine("HeightDevCheckConstant=" + TbHeightDevCheckConstant.Text);
                    writer.WriteLine("TieInErrorConstantPrec=" + TbTieInErrorConstantPrec.Text);
                    writer.WriteLine("TieInErrorConstant=" + TbConnectionsErrorConstant.Text);
                    writer.WriteLine("RoundCheckErrorConstantPrec=" + TbRoundCheckErrorConstantPrec.Text);
                    writer.WriteLine("RoundCheckErrorConstant=" + TbRoundCheckErrorConstant.Text);
                    writer.WriteLine("RoundsCheckErrorConstantPrec=" + TbRoundsCheckErrorConstantPrec.Text);
                    writer.WriteLine("RoundsCheckErrorConstant=" + TbRoundsCheckErrorConstant.Text);
                    writer.WriteLine("AngleErrorConstantPrec=" + TbAngleErrorConstantPrec.Text);
                    writer.WriteLine("AngleErrorConstant=" + TbAngleErrorConstant.Text);
                    writer.WriteLine("EarthCurvation=" + TbEarthCurvation.Text);
                    writer.WriteLine("Refraction=" + TbRefraction.Text);
                    writer.WriteLine("SearchAngleHorizontal=" + TbSearchAnglesHorizontal.Text);
                    writer.WriteLine("SearchAngleVertical=" + TbSearchAnglesVertical.Text);
                    writer.WriteLine("Temperature=" + TbTemperature.Text);
                    // Value is a decimal. With the default of zero decimal places, a count of 5 is
                    // written as "5", which int.Parse reads back.
                    writer.WriteLine("NumberOfRounds=" + NumericUpDownNumberOfRounds.Value.ToString());
                    writer.WriteLine("TieNumberOfRounds=" + NumericUpDownTieInNumberOfRounds.Value.ToString());
                    writer.WriteLine("targetIdTieInVan1=" + TargetIdTieInVan1.ToString());
                    writer.WriteLine("targetIdTieInVan2=" + TargetIdTieInVan2.ToString());
                    // CheckState.ToString writes "Checked", "Unchecked" or "Indeterminate", and
                    // only "Checked" loads back as true.
                    writer.WriteLine("useUhf=" + CbUseUhf.CheckState.ToString());
                    writer.WriteLine("usePrecision=" + CbUsePrecision.CheckState.ToString());
                    writer.WriteLine("useTargetId=" + CbUseTargetId.CheckState.ToString());
                    writer.WriteLine("gpsPort=" + TbGpsPort.Text);
                    writer.WriteLine("useUSB=" + CbUseUsb.CheckState.ToString());
                    // Closing the writer also closes the underlying file stream, so the file is
                    // complete before the form is asked to close.
                    writer.Close();
                    writer.Dispose();
                    // Closes the form from inside SaveInit, so any caller, BtnSave_Click included,
                    // keeps running after the close request.
                    this.Close();
                }
            }
        }
        #endregion
        #region EVENTS
        /// <summary>
        /// Save writes the file first, then re-reads it through ShowVariables. The fields then show
        /// the values as parsed, in the fixed formats.
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnSave");
            SaveInit();
            ShowVariables();
        }
        #endregion

        #region DESIGNER
        /// <summary>
        /// The ToolTip is created with this container, so disposing the container in Dispose also
        /// releases the ToolTip.
        /// </summary>
        private IContainer components;
        private Button BtnSave;
        private GroupBox groupBox7;
        private Label label60;
        private Label label59;
        private Label label58;
        private Label label57;
        private Label label56;
        private Label label54;
        private TextBox TbAngleErrorConstant;
        private Label label55;
        private TextBox TbRoundsCheckErrorConstant;
        private Label label52;
        private TextBox TbRoundCheckErrorConstant;
        private Label label53;
        private TextBox TbConnectionsErrorConstant;
        private Label label50;
        private TextBox TbAppAppriroriErrorConstant;
        private TextBox TbDistanceCheckConstant;
        private Label label51;
        private GroupBox groupBox6;
        private NumericUpDown NumericUpDownNumberOfRounds;
        private Label label40;
        private Label label44;
        private Label label45;
        private TextBox TbTemperature;
        private Label label16;
        private Label label15;
        private Label label12;
        private TextBox TbSearchAnglesHorizontal;
        private Label label13;
        private TextBox TbSearchAnglesVertical;
        private GroupBox groupBox2;
        private Label label64;
        private Label label74;
        private Label label24;
        private Label label36;
        private TextBox TbPrnr4;
        private Label targetHeightDevice2Label;
        private Label label22;
        private Label label35;
        private TextBox TbPrnr2;
        private Label label9;
        private Label label34;
        private TextBox TbTargetHeightVan2;
        private TextBox TbPsh6;
        private TextBox TbTargetIdVan2;
        private TextBox TbPsh5;
        private Label label21;
        private TextBox TbPsh4;
        private TextBox TbSerialVan2;
        private Label label25;
        private Label label26;
        private Label label27;
        private GroupBox groupBox1;
        private Label label63;
        private Label label61;
        private Label targetHeightDevice1Label;
        private TextBox TbTargetHeightVan1;
        private Label label23;
        private Label label2;
        private TextBox TbPrnr3;
        private Label label33;
        private TextBox TbSerialVan1;
        private Label label32;
        private Label label14;
        private TextBox TbPrnr1;
        private Label label8;
        private Label label31;
        private TextBox TbTargetIdVan1;
        private Label label30;
        private TextBox TbPsh1;
        private TextBox TbPsh2;
        private Label label29;
        private Label label28;
        private TextBox TbPsh3;
        private GroupBox groupBox3;
        private Label label37;
        private Label label10;
        private TextBox TbRefraction;
        private Label label11;
        private TextBox TbEarthCurvation;
        private NumericUpDown NumericUpDownTieInNumberOfRounds;
        private Label label1;
        /// <summary>
        /// Public, unlike most controls on this form, so other classes holding an Init can read or
        /// set this box; the same holds for CbUsePrecision and CbUseUsb.
        /// </summary>
        public CheckBox CbUseTargetId;
        private GroupBox General;
        private CheckBox CbUseUhf;
        private TextBox TbPortTermometer;
        private Label label18;
        private TextBox TbPortVan1;
        private Label label3;
        private TextBox TbPortVan2;
        private Label label5;
        private Label label7;
        private TextBox TbPsh2More;
        private Label label4;
        private Label label6;
        private TextBox TbPsh1More;
        private Label label20;
        private Label label38;
        private Label label41;
        private Label label39;
        private Label label17;
        private Label label42;
        private TextBox TbAngleErrorConstantPrec;
        private TextBox TbRoundsCheckErrorConstantPrec;
        private TextBox TbRoundCheckErrorConstantPrec;
        private TextBox TbTieInErrorConstantPrec;
        private TextBox TbAppAppriroriErrorConstantPrec;
        private TextBox TbDistanceCheckConstantPrec;
        public CheckBox CbUsePrecision;
        private Label label43;
        private TextBox TbHostLan;
        private Label label46;
        private TextBox TbHostVan1;
        private Label label48;
        private TextBox TbHostUhf;
        private Label label19;
        private TextBox TbGpsPort;
        public CheckBox CbUseUsb;
        private TextBox TbHeightDiffCheckConstantPrec;
        private Label label49;
        private TextBox TbHeightDiffCheckConstant;
        private Panel panel1;
        private TextBox TbHeightDevCheckConstantPrec;
        private Label label47;
        private TextBox TbHeightDevCheckConstant;
        /// <summary>
        /// Attaches hover text to the height-deviation and height-difference boxes and to their
        /// labels.
        /// </summary>
        private ToolTip toolTip1;

        /// <summary>
        /// Disposes the designer container, and with it the ToolTip, before the base form disposes
        /// its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and the layout. The Text values and the starting counts of 5 and 3
        /// set here are overwritten by ShowVariables, which the constructor calls straight
        /// afterwards. Layout is suspended while controls are added and resumed at the end. The two
        /// NumericUpDown controls are wrapped in BeginInit and EndInit so their values settle only
        /// after all their properties are set. panel1 is docked left and holds the Van 1 group
        /// docked to its top and the Van 2 group docked to its bottom; the other groups and the
        /// Save button are placed at fixed points.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(Init));
            this.BtnSave = new Button();
            this.groupBox7 = new GroupBox();
            this.TbHeightDevCheckConstantPrec = new TextBox();
            this.label47 = new Label();
            this.TbHeightDevCheckConstant = new TextBox();
            this.TbHeightDiffCheckConstantPrec = new TextBox();
            this.label49 = new Label();
            this.TbHeightDiffCheckConstant = new TextBox();
            this.label42 = new Label();
            this.TbAngleErrorConstantPrec = new TextBox();
            this.TbRoundsCheckErrorConstantPrec = new TextBox();
            this.TbRoundCheckErrorConstantPrec = new TextBox();
            this.TbTieInErrorConstantPrec = new TextBox();
            this.TbAppAppriroriErrorConstantPrec = new TextBox();
            this.TbDistanceCheckConstantPrec = new TextBox();
            this.CbUsePrecision = new CheckBox();
            this.label60 = new Label();
            this.label59 = new Label();
            this.label58 = new Label();
            this.label57 = new Label();
            this.label56 = new Label();
            this.label54 = new Label();
            this.TbAngleErrorConstant = new TextBox();
            this.label55 = new Label();
            this.TbRoundsCheckErrorConstant = new TextBox();
            this.label52 = new Label();
            this.TbRoundCheckErrorConstant = new TextBox();
            this.label53 = new Label();
            this.TbConnectionsErrorConstant = new TextBox();
            this.label50 = new Label();
            this.TbAppAppriroriErrorConstant = new TextBox();
            this.TbDistanceCheckConstant = new TextBox();
            this.label51 = new Label();
            this.groupBox6 = new GroupBox();
            this.label44 = new Label();
            this.label16 = new Label();
            this.label15 = new Label();
            this.label12 = new Label();
            this.TbSearchAnglesHorizontal = new TextBox();
            this.label13 = new Label();
            this.TbSearchAnglesVertical = new TextBox();
            this.NumericUpDownTieInNumberOfRounds = new NumericUpDown();
            this.label1 = new Label();
            this.NumericUpDownNumberOfRounds = new NumericUpDown();
            this.label40 = new Label();
            this.label45 = new Label();
            this.TbTemperature = new TextBox();
            this.groupBox2 = new GroupBox();
            this.label48 = new Label();
            this.TbHostUhf = new TextBox();
            this.label43 = new Label();
            this.TbHostLan = new TextBox();
            this.label41 = new Label();
            this.label20 = new Label();
            this.label7 = new Label();
            this.label5 = new Label();
            this.label3 = new Label();
            this.TbPsh2More = new TextBox();
            this.TbPortVan2 = new TextBox();
            this.label64 = new Label();
            this.label74 = new Label();
            this.label24 = new Label();
            this.TbPrnr2 = new TextBox();
            this.label36 = new Label();
            this.label22 = new Label();
            this.TbPrnr4 = new TextBox();
            this.targetHeightDevice2Label = new Label();
            this.label35 = new Label();
            this.label9 = new Label();
            this.label34 = new Label();
            this.TbTargetHeightVan2 = new TextBox();
            this.TbPsh6 = new TextBox();
            this.TbTargetIdVan2 = new TextBox();
            this.TbPsh5 = new TextBox();
            this.label21 = new Label();
            this.TbPsh4 = new TextBox();
            this.TbSerialVan2 = new TextBox();
            this.label25 = new Label();
            this.label26 = new Label();
            this.label27 = new Label();
            this.groupBox1 = new GroupBox();
            this.CbUseUsb = new CheckBox();
            this.label19 = new Label();
            this.TbGpsPort = new TextBox();
            this.label46 = new Label();
            this.TbHostVan1 = new TextBox();
            this.label39 = new Label();
            this.label38 = new Label();
            this.label4 = new Label();
            this.label6 = new Label();
            this.TbPsh1More = new TextBox();
            this.label17 = new Label();
            this.TbPortTermometer = new TextBox();
            this.label18 = new Label();
            this.TbPortVan1 = new TextBox();
            this.label63 = new Label();
            this.label61 = new Label();
            this.targetHeightDevice1Label = new Label();
            this.TbTargetHeightVan1 = new TextBox();
            this.label23 = new Label();
            this.label2 = new Label();
            this.TbPrnr3 = new TextBox();
            this.label33 = new Label();
            this.TbSerialVan1 = new TextBox();
            this.label32 = new Label();
            this.label14 = new Label();
            this.TbPrnr1 = new TextBox();
            this.label8 = new Label();
            this.label31 = new Label();
            this.TbTargetIdVan1 = new TextBox();
            this.label30 = new Label();
            this.TbPsh1 = new TextBox();
            this.TbPsh2 = new TextBox();
            this.label29 = new Label();
            this.label28 = new Label();
            this.TbPsh3 = new TextBox();
            this.groupBox3 = new GroupBox();
            this.label37 = new Label();
            this.label10 = new Label();
            this.TbRefraction = new TextBox();
            this.label11 = new Label();
            this.TbEarthCurvation = new TextBox();
            this.CbUseTargetId = new CheckBox();
            this.General = new GroupBox();
            this.CbUseUhf = new CheckBox();
            this.panel1 = new Panel();
            this.toolTip1 = new ToolTip(this.components);
            this.groupBox7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            ((ISupportInitialize)this.NumericUpDownTieInNumberOfRounds).BeginInit();
            ((ISupportInitialize)this.NumericUpDownNumberOfRounds).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.General.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnSave
            // 
            this.BtnSave.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.BtnSave.Location = new Point(1179, 766);
            this.BtnSave.Name = "BtnSave";
            this.BtnSave.Size = new Size(157, 67);
            this.BtnSave.TabIndex = 1;
            this.BtnSave.Text = "Save";
            this.BtnSave.UseVisualStyleBackColor = true;
            this.BtnSave.Click += new EventHandler(this.BtnSave_Click);
            // 
            // groupBox7
            // 
            this.groupBox7.BackColor = SystemColors.Window;
            this.groupBox7.Controls.Add(this.TbHeightDevCheckConstantPrec);
            this.groupBox7.Controls.Add(this.label47);
            this.groupBox7.Controls.Add(this.TbHeightDevCheckConstant);
            this.groupBox7.Controls.Add(this.TbHeightDiffCheckConstantPrec);
            this.groupBox7.Controls.Add(this.label49);
            this.groupBox7.Controls.Add(this.TbHeightDiffCheckConstant);
            this.groupBox7.Controls.Add(this.label42);
            this.groupBox7.Controls.Add(this.TbAngleErrorConstantPrec);
            this.groupBox7.Controls.Add(this.TbRoundsCheckErrorConstantPrec);
            this.groupBox7.Controls.Add(this.TbRoundCheckErrorConstantPrec);
            this.groupBox7.Controls.Add(this.TbTieInErrorConstantPrec);
            this.groupBox7.Controls.Add(this.TbAppAppriroriErrorConstantPrec);
            this.groupBox7.Controls.Add(this.TbDistanceCheckConstantPrec);
            this.groupBox7.Controls.Add(this.CbUsePrecision);
            this.groupBox7.Controls.Add(this.label60);
            this.groupBox7.Controls.Add(this.label59);
            this.groupBox7.Controls.Add(this.label58);
            this.groupBox7.Controls.Add(this.label57);
            this.groupBox7.Controls.Add(this.label56);
            this.groupBox7.Controls.Add(this.label54);
            this.groupBox7.Controls.Add(this.TbAngleErrorConstant);
            this.groupBox7.Controls.Add(this.label55);
            this.groupBox7.Controls.Add(this.TbRoundsCheckErrorConstant);
            this.groupBox7.Controls.Add(this.label52);
            this.groupBox7.Controls.Add(this.TbRoundCheckErrorConstant);
            this.groupBox7.Controls.Add(this.label53);
            this.groupBox7.Controls.Add(this.TbConnectionsErrorConstant);
            this.groupBox7.Controls.Add(this.label50);
            this.groupBox7.Controls.Add(this.TbAppAppriroriErrorConstant);
            this.groupBox7.Controls.Add(this.TbDistanceCheckConstant);
            this.groupBox7.Controls.Add(this.label51);
            this.groupBox7.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox7.Location = new Point(730, 12);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new Size(601, 442);
            this.groupBox7.TabIndex = 12;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Check constants";
            // 
            // TbHeightDevCheckConstantPrec
            // 
            this.TbHeightDevCheckConstantPrec.Location = new Point(270, 102);
            this.TbHeightDevCheckConstantPrec.Name = "TbHeightDevCheckConstantPrec";
            this.TbHeightDevCheckConstantPrec.Size = new Size(95, 38);
            this.TbHeightDevCheckConstantPrec.TabIndex = 50;
            this.TbHeightDevCheckConstantPrec.Text = "0.02";
            this.TbHeightDevCheckConstantPrec.TextAlign = HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.TbHeightDevCheckConstantPrec, "Tjekket for afv. fra snittet.");
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new Point(18, 105);
            this.label47.Name = "label47";
            this.label47.Size = new Size(234, 31);
            this.label47.TabIndex = 49;
            this.label47.Text = "Height Dev Check";
            this.toolTip1.SetToolTip(this.label47, "Tjekket for afv. fra snittet.");
            // 
            // TbHeightDevCheckConstant
            // 
            this.TbHeightDevCheckConstant.Location = new Point(369, 102);
            this.TbHeightDevCheckConstant.Name = "TbHeightDevCheckConstant";
            this.TbHeightDevCheckConstant.Size = new Size(95, 38);
            this.TbHeightDevCheckConstant.TabIndex = 48;
            this.TbHeightDevCheckConstant.Text = "0.02";
            this.TbHeightDevCheckConstant.TextAlign = HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.TbHeightDevCheckConstant, "Tjekket for afv. fra snittet.");
            // 
            // TbHeightDiffCheckConstantPrec
            // 
            this.TbHeightDiffCheckConstantPrec.Location = new Point(270, 146);
            this.TbHeightDiffCheckConstantPrec.Name = "TbHeightDiffCheckConstantPrec";
            this.TbHeightDiffCheckConstantPrec.Size = new Size(95, 38);
            this.TbHeightDiffCheckConstantPrec.TabIndex = 47;
            this.TbHeightDiffCheckConstantPrec.Text = "0.02";
            this.TbHeightDiffCheckConstantPrec.TextAlign = HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.TbHeightDiffCheckConstantPrec, "Tjekket for højde forskel mellem van 1 og 2.");
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new Point(18, 149);
            this.label49.Name = "label49";
            this.label49.Size = new Size(227, 31);
            this.label49.TabIndex = 46;
            this.label49.Text = "Height Diff Check";
            this.toolTip1.SetToolTip(this.label49, "Tjekket for højde forskel mellem van 1 og 2.");
            // 
            // TbHeightDiffCheckConstant
            // 
            this.TbHeightDiffCheckConstant.Location = new Point(369, 146);
            this.TbHeightDiffCheckConstant.Name = "TbHeightDiffCheckConstant";
            this.TbHeightDiffCheckConstant.Size = new Size(95, 38);
            this.TbHeightDiffCheckConstant.TabIndex = 45;
            this.TbHeightDiffCheckConstant.Text = "0.02";
            this.TbHeightDiffCheckConstant.TextAlign = HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.TbHeightDiffCheckConstant, "Tjekket for højde forskel mellem van 1 og 2.");
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new Point(239, 24);
            this.label42.Name = "label42";
            this.label42.Size = new Size(234, 31);
            this.label42.TabIndex = 43;
            this.label42.Text = "Precision | Normal";
            // 
            // TbAngleErrorConstantPrec
            // 
            this.TbAngleErrorConstantPrec.Location = new Point(270, 363);
            this.TbAngleErrorConstantPrec.Name = "TbAngleErrorConstantPrec";
            this.TbAngleErrorConstantPrec.Size = new Size(95, 38);
            this.TbAngleErrorConstantPrec.TabIndex = 42;
            this.TbAngleErrorConstantPrec.Text = "0.0005";
            this.TbAngleErrorConstantPrec.TextAlign = HorizontalAlignment.Right;
            // 
            // TbRoundsCheckErrorConstantPrec
            // 
            this.TbRoundsCheckErrorConstantPrec.Location = new Point(270, 319);
            this.TbRoundsCheckErrorConstantPrec.Name = "TbRoundsCheckErrorConstantPrec";
            this.TbRoundsCheckErrorConstantPrec.Size = new Size(95, 38);
            this.TbRoundsCheckErrorConstantPrec.TabIndex = 41;
            this.TbRoundsCheckErrorConstantPrec.Text = "0.001";
            this.TbRoundsCheckErrorConstantPrec.TextAlign = HorizontalAlignment.Right;
            // 
            // TbRoundCheckErrorConstantPrec
            // 
            this.TbRoundCheckErrorConstantPrec.Location = new Point(270, 275);
            this.TbRoundCheckErrorConstantPrec.Name = "TbRoundCheckErrorConstantPrec";
            this.TbRoundCheckErrorConstantPrec.Size = new Size(95, 38);
            this.TbRoundCheckErrorConstantPrec.TabIndex = 40;
            this.TbRoundCheckErrorConstantPrec.Text = "0.001";
            this.TbRoundCheckErrorConstantPrec.TextAlign = HorizontalAlignment.Right;
            // 
            // TbTieInErrorConstantPrec
            // 
            this.TbTieInErrorConstantPrec.Location = new Point(270, 231);
            this.TbTieInErrorConstantPrec.Name = "TbTieInErrorConstantPrec";
            this.TbTieInErrorConstantPrec.Size = new Size(95, 38);
            this.TbTieInErrorConstantPrec.TabIndex = 39;
            this.TbTieInErrorConstantPrec.Text = "0.001";
            this.TbTieInErrorConstantPrec.TextAlign = HorizontalAlignment.Right;
            // 
            // TbAppAppriroriErrorConstantPrec
            // 
            this.TbAppAppriroriErrorConstantPrec.Location = new Point(270, 58);
            this.TbAppAppriroriErrorConstantPrec.Name = "TbAppAppriroriErrorConstantPrec";
            this.TbAppAppriroriErrorConstantPrec.Size = new Size(95, 38);
            this.TbAppAppriroriErrorConstantPrec.TabIndex = 37;
            this.TbAppAppriroriErrorConstantPrec.Text = "2.5";
            this.TbAppAppriroriErrorConstantPrec.TextAlign = HorizontalAlignment.Right;
            // 
            // TbDistanceCheckConstantPrec
            // 
            this.TbDistanceCheckConstantPrec.Location = new Point(270, 188);
            this.TbDistanceCheckConstantPrec.Name = "TbDistanceCheckConstantPrec";
            this.TbDistanceCheckConstantPrec.Size = new Size(95, 38);
            this.TbDistanceCheckConstantPrec.TabIndex = 38;
            this.TbDistanceCheckConstantPrec.Text = "0.02";
            this.TbDistanceCheckConstantPrec.TextAlign = HorizontalAlignment.Right;
            // 
            // CbUsePrecision
            // 
            this.CbUsePrecision.AutoSize = true;
            this.CbUsePrecision.Location = new Point(24, 401);
            this.CbUsePrecision.Name = "CbUsePrecision";
            this.CbUsePrecision.Size = new Size(323, 35);
            this.CbUsePrecision.TabIndex = 36;
            this.CbUsePrecision.Text = "Use precision constants";
            this.CbUsePrecision.UseVisualStyleBackColor = true;
            // 
            // label60
            // 
            this.label60.AutoSize = true;
            this.label60.Location = new Point(470, 366);
            this.label60.Name = "label60";
            this.label60.Size = new Size(103, 31);
            this.label60.TabIndex = 35;
            this.label60.Text = "/ 100 m";
            this.label60.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Location = new Point(470, 322);
            this.label59.Name = "label59";
            this.label59.Size = new Size(103, 31);
            this.label59.TabIndex = 34;
            this.label59.Text = "/ 100 m";
            this.label59.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label58
            // 
            this.label58.AutoSize = true;
            this.label58.Location = new Point(470, 278);
            this.label58.Name = "label58";
            this.label58.Size = new Size(103, 31);
            this.label58.TabIndex = 33;
            this.label58.Text = "/ 100 m";
            this.label58.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label57
            // 
            this.label57.AutoSize = true;
            this.label57.Location = new Point(470, 234);
            this.label57.Name = "label57";
            this.label57.Size = new Size(103, 31);
            this.label57.TabIndex = 32;
            this.label57.Text = "/ 100 m";
            this.label57.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label56
            // 
            this.label56.AutoSize = true;
            this.label56.Location = new Point(470, 191);
            this.label56.Name = "label56";
            this.label56.Size = new Size(103, 31);
            this.label56.TabIndex = 17;
            this.label56.Text = "/ 100 m";
            this.label56.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Location = new Point(18, 366);
            this.label54.Name = "label54";
            this.label54.Size = new Size(150, 31);
            this.label54.TabIndex = 31;
            this.label54.Text = "Angle Error";
            // 
            // TbAngleErrorConstant
            // 
            this.TbAngleErrorConstant.Location = new Point(369, 363);
            this.TbAngleErrorConstant.Name = "TbAngleErrorConstant";
            this.TbAngleErrorConstant.Size = new Size(95, 38);
            this.TbAngleErrorConstant.TabIndex = 30;
            this.TbAngleErrorConstant.Text = "0.0005";
            this.TbAngleErrorConstant.TextAlign = HorizontalAlignment.Right;
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Location = new Point(18, 322);
            this.label55.Name = "label55";
            this.label55.Size = new Size(193, 31);
            this.label55.TabIndex = 29;
            this.label55.Text = "Rounds Check";
            // 
            // TbRoundsCheckErrorConstant
            // 
            this.TbRoundsCheckErrorConstant.Location = new Point(369, 319);
            this.TbRoundsCheckErrorConstant.Name = "TbRoundsCheckErrorConstant";
            this.TbRoundsCheckErrorConstant.Size = new Size(95, 38);
            this.TbRoundsCheckErrorConstant.TabIndex = 28;
            this.TbRoundsCheckErrorConstant.Text = "0.001";
            this.TbRoundsCheckErrorConstant.TextAlign = HorizontalAlignment.Right;
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new Point(18, 278);
            this.label52.Name = "label52";
            this.label52.Size = new Size(179, 31);
            this.label52.TabIndex = 27;
            this.label52.Text = "Round Check";
            // 
            // TbRoundCheckErrorConstant
            // 
            this.TbRoundCheckErrorConstant.Location = new Point(369, 275);
            this.TbRoundCheckErrorConstant.Name = "TbRoundCheckErrorConstant";
            this.TbRoundCheckErrorConstant.Size = new Size(95, 38);
            this.TbRoundCheckErrorConstant.TabIndex = 26;
            this.TbRoundCheckErrorConstant.Text = "0.001";
            this.TbRoundCheckErrorConstant.TextAlign = HorizontalAlignment.Right;
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Location = new Point(18, 234);
            this.label53.Name = "label53";
            this.label53.Size = new Size(142, 31);
            this.label53.TabIndex = 25;
            this.label53.Text = "TieIn Error";
            // 
            // TbConnectionsErrorConstant
            // 
            this.TbConnectionsErrorConstant.Location = new Point(369, 231);
            this.TbConnectionsErrorConstant.Name = "TbConnectionsErrorConstant";
            this.TbConnectionsErrorConstant.Size = new Size(95, 38);
            this.TbConnectionsErrorConstant.TabIndex = 24;
            this.TbConnectionsErrorConstant.Text = "0.001";
            this.TbConnectionsErrorConstant.TextAlign = HorizontalAlignment.Right;
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new Point(18, 191);
            this.label50.Name = "label50";
            this.label50.Size = new Size(206, 31);
            this.label50.TabIndex = 23;
            this.label50.Text = "Distance Check";
            // 
            // TbAppAppriroriErrorConstant
            // 
            this.TbAppAppriroriErrorConstant.Location = new Point(369, 58);
            this.TbAppAppriroriErrorConstant.Name = "TbAppAppriroriErrorConstant";
            this.TbAppAppriroriErrorConstant.Size = new Size(95, 38);
            this.TbAppAppriroriErrorConstant.TabIndex = 20;
            this.TbAppAppriroriErrorConstant.Text = "2.5";
            this.TbAppAppriroriErrorConstant.TextAlign = HorizontalAlignment.Right;
            // 
            // TbDistanceCheckConstant
            // 
            this.TbDistanceCheckConstant.Location = new Point(369, 188);
            this.TbDistanceCheckConstant.Name = "TbDistanceCheckConstant";
            this.TbDistanceCheckConstant.Size = new Size(95, 38);
            this.TbDistanceCheckConstant.TabIndex = 22;
            this.TbDistanceCheckConstant.Text = "0.02";
            this.TbDistanceCheckConstant.TextAlign = HorizontalAlignment.Right;
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Location = new Point(18, 61);
            this.label51.Name = "label51";
            this.label51.Size = new Size(181, 31);
            this.label51.TabIndex = 21;
            this.label51.Text = "Reject criteria";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label44);
            this.groupBox6.Controls.Add(this.label16);
            this.groupBox6.Controls.Add(this.label15);
            this.groupBox6.Controls.Add(this.label12);
            this.groupBox6.Controls.Add(this.TbSearchAnglesHorizontal);
            this.groupBox6.Controls.Add(this.label13);
            this.groupBox6.Controls.Add(this.TbSearchAnglesVertical);
            this.groupBox6.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox6.Location = new Point(1011, 599);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new Size(325, 149);
            this.groupBox6.TabIndex = 11;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Search Angles";
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new Point(37, 168);
            this.label44.Name = "label44";
            this.label44.Size = new Size(0, 31);
            this.label44.TabIndex = 13;
            this.label44.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(230, 93);
            this.label16.Name = "label16";
            this.label16.Size = new Size(59, 31);
            this.label16.TabIndex = 9;
            this.label16.Text = "gon";
            this.label16.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new Point(81, 93);
            this.label15.Name = "label15";
            this.label15.Size = new Size(59, 31);
            this.label15.TabIndex = 8;
            this.label15.Text = "gon";
            this.label15.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(7, 56);
            this.label12.Name = "label12";
            this.label12.Size = new Size(152, 31);
            this.label12.TabIndex = 5;
            this.label12.Text = "Horizontal: ";
            // 
            // TbSearchAnglesHorizontal
            // 
            this.TbSearchAnglesHorizontal.Location = new Point(12, 90);
            this.TbSearchAnglesHorizontal.Name = "TbSearchAnglesHorizontal";
            this.TbSearchAnglesHorizontal.Size = new Size(63, 38);
            this.TbSearchAnglesHorizontal.TabIndex = 4;
            this.TbSearchAnglesHorizontal.Text = "0.05";
            this.TbSearchAnglesHorizontal.TextAlign = HorizontalAlignment.Right;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(154, 56);
            this.label13.Name = "label13";
            this.label13.Size = new Size(120, 31);
            this.label13.TabIndex = 7;
            this.label13.Text = "Vertical: ";
            // 
            // TbSearchAnglesVertical
            // 
            this.TbSearchAnglesVertical.Location = new Point(160, 93);
            this.TbSearchAnglesVertical.Name = "TbSearchAnglesVertical";
            this.TbSearchAnglesVertical.Size = new Size(64, 38);
            this.TbSearchAnglesVertical.TabIndex = 6;
            this.TbSearchAnglesVertical.Text = "0.05";
            this.TbSearchAnglesVertical.TextAlign = HorizontalAlignment.Right;
            // 
            // NumericUpDownTieInNumberOfRounds
            // 
            this.NumericUpDownTieInNumberOfRounds.Location = new Point(12, 145);
            this.NumericUpDownTieInNumberOfRounds.Name = "NumericUpDownTieInNumberOfRounds";
            this.NumericUpDownTieInNumberOfRounds.Size = new Size(70, 38);
            this.NumericUpDownTieInNumberOfRounds.TabIndex = 16;
            this.NumericUpDownTieInNumberOfRounds.TextAlign = HorizontalAlignment.Center;
            this.NumericUpDownTieInNumberOfRounds.Value = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(11, 112);
            this.label1.Name = "label1";
            this.label1.Size = new Size(183, 31);
            this.label1.TabIndex = 17;
            this.label1.Text = "Tie In Rounds";
            // 
            // NumericUpDownNumberOfRounds
            // 
            this.NumericUpDownNumberOfRounds.Location = new Point(12, 222);
            this.NumericUpDownNumberOfRounds.Name = "NumericUpDownNumberOfRounds";
            this.NumericUpDownNumberOfRounds.Size = new Size(70, 38);
            this.NumericUpDownNumberOfRounds.TabIndex = 10;
            this.NumericUpDownNumberOfRounds.TextAlign = HorizontalAlignment.Center;
            this.NumericUpDownNumberOfRounds.Value = 5;
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new Point(6, 187);
            this.label40.Name = "label40";
            this.label40.Size = new Size(235, 31);
            this.label40.TabIndex = 15;
            this.label40.Text = "Measure Rounds: ";
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new Point(6, 35);
            this.label45.Name = "label45";
            this.label45.Size = new Size(184, 31);
            this.label45.TabIndex = 12;
            this.label45.Text = "Temperature: ";
            // 
            // TbTemperature
            // 
            this.TbTemperature.Location = new Point(12, 71);
            this.TbTemperature.Name = "TbTemperature";
            this.TbTemperature.Size = new Size(70, 38);
            this.TbTemperature.TabIndex = 11;
            this.TbTemperature.Text = "15.0";
            this.TbTemperature.TextAlign = HorizontalAlignment.Right;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label48);
            this.groupBox2.Controls.Add(this.TbHostUhf);
            this.groupBox2.Controls.Add(this.label43);
            this.groupBox2.Controls.Add(this.TbHostLan);
            this.groupBox2.Controls.Add(this.label41);
            this.groupBox2.Controls.Add(this.label20);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.TbPsh2More);
            this.groupBox2.Controls.Add(this.TbPortVan2);
            this.groupBox2.Controls.Add(this.label64);
            this.groupBox2.Controls.Add(this.label74);
            this.groupBox2.Controls.Add(this.label24);
            this.groupBox2.Controls.Add(this.TbPrnr2);
            this.groupBox2.Controls.Add(this.label36);
            this.groupBox2.Controls.Add(this.label22);
            this.groupBox2.Controls.Add(this.TbPrnr4);
            this.groupBox2.Controls.Add(this.targetHeightDevice2Label);
            this.groupBox2.Controls.Add(this.label35);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label34);
            this.groupBox2.Controls.Add(this.TbTargetHeightVan2);
            this.groupBox2.Controls.Add(this.TbPsh6);
            this.groupBox2.Controls.Add(this.TbTargetIdVan2);
            this.groupBox2.Controls.Add(this.TbPsh5);
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Controls.Add(this.TbPsh4);
            this.groupBox2.Controls.Add(this.TbSerialVan2);
            this.groupBox2.Controls.Add(this.label25);
            this.groupBox2.Controls.Add(this.label26);
            this.groupBox2.Controls.Add(this.label27);
            this.groupBox2.Dock = DockStyle.Bottom;
            this.groupBox2.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox2.Location = new Point(5, 460);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(699, 397);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Van 2";
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Location = new Point(2, 289);
            this.label48.Name = "label48";
            this.label48.Size = new Size(135, 31);
            this.label48.TabIndex = 175;
            this.label48.Text = "Host UHF";
            // 
            // TbHostUhf
            // 
            this.TbHostUhf.Location = new Point(201, 286);
            this.TbHostUhf.Name = "TbHostUhf";
            this.TbHostUhf.Size = new Size(194, 38);
            this.TbHostUhf.TabIndex = 174;
            this.TbHostUhf.Text = "192.168.0.104";
            this.TbHostUhf.TextAlign = HorizontalAlignment.Right;
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new Point(2, 342);
            this.label43.Name = "label43";
            this.label43.Size = new Size(131, 31);
            this.label43.TabIndex = 173;
            this.label43.Text = "Host LAN";
            // 
            // TbHostLan
            // 
            this.TbHostLan.Location = new Point(201, 341);
            this.TbHostLan.Name = "TbHostLan";
            this.TbHostLan.Size = new Size(194, 38);
            this.TbHostLan.TabIndex = 172;
            this.TbHostLan.Text = "192.168.0.104";
            this.TbHostLan.TextAlign = HorizontalAlignment.Right;
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new Point(401, 149);
            this.label41.Name = "label41";
            this.label41.Size = new Size(36, 31);
            this.label41.TabIndex = 171;
            this.label41.Text = "m";
            this.label41.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new Point(465, 238);
            this.label20.Name = "label20";
            this.label20.Size = new Size(69, 31);
            this.label20.TabIndex = 169;
            this.label20.Text = "Psh:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = Color.Transparent;
            this.label7.Location = new Point(662, 237);
            this.label7.Name = "label7";
            this.label7.Size = new Size(36, 31);
            this.label7.TabIndex = 171;
            this.label7.Text = "m";
            this.label7.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(401, 196);
            this.label5.Name = "label5";
            this.label5.Size = new Size(36, 31);
            this.label5.TabIndex = 171;
            this.label5.Text = "m";
            this.label5.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(465, 344);
            this.label3.Name = "label3";
            this.label3.Size = new Size(72, 31);
            this.label3.TabIndex = 170;
            this.label3.Text = "Port:";
            // 
            // TbPsh2More
            // 
            this.TbPsh2More.Location = new Point(550, 235);
            this.TbPsh2More.Name = "TbPsh2More";
            this.TbPsh2More.Size = new Size(108, 38);
            this.TbPsh2More.TabIndex = 169;
            this.TbPsh2More.TextAlign = HorizontalAlignment.Right;
            // 
            // TbPortVan2
            // 
            this.TbPortVan2.Location = new Point(550, 341);
            this.TbPortVan2.Name = "TbPortVan2";
            this.TbPortVan2.Size = new Size(113, 38);
            this.TbPortVan2.TabIndex = 169;
            this.TbPortVan2.Text = "560";
            this.TbPortVan2.TextAlign = HorizontalAlignment.Right;
            // 
            // label64
            // 
            this.label64.AutoSize = true;
            this.label64.Location = new Point(465, 62);
            this.label64.Name = "label64";
            this.label64.Size = new Size(167, 31);
            this.label64.TabIndex = 19;
            this.label64.Text = "Connection: ";
            // 
            // label74
            // 
            this.label74.AutoSize = true;
            this.label74.Location = new Point(401, 240);
            this.label74.Name = "label74";
            this.label74.Size = new Size(36, 31);
            this.label74.TabIndex = 20;
            this.label74.Text = "m";
            this.label74.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new Point(2, 237);
            this.label24.Name = "label24";
            this.label24.Size = new Size(88, 31);
            this.label24.TabIndex = 17;
            this.label24.Text = "Prnr4:";
            // 
            // TbPrnr2
            // 
            this.TbPrnr2.Location = new Point(252, 193);
            this.TbPrnr2.Name = "TbPrnr2";
            this.TbPrnr2.Size = new Size(143, 38);
            this.TbPrnr2.TabIndex = 12;
            this.TbPrnr2.Text = "-0.0400";
            this.TbPrnr2.TextAlign = HorizontalAlignment.Right;
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.BackColor = Color.Transparent;
            this.label36.Location = new Point(662, 194);
            this.label36.Name = "label36";
            this.label36.Size = new Size(36, 31);
            this.label36.TabIndex = 19;
            this.label36.Text = "m";
            this.label36.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new Point(2, 196);
            this.label22.Name = "label22";
            this.label22.Size = new Size(88, 31);
            this.label22.TabIndex = 13;
            this.label22.Text = "Prnr2:";
            // 
            // TbPrnr4
            // 
            this.TbPrnr4.Location = new Point(252, 237);
            this.TbPrnr4.Name = "TbPrnr4";
            this.TbPrnr4.Size = new Size(143, 38);
            this.TbPrnr4.TabIndex = 16;
            this.TbPrnr4.Text = "-0.0113";
            this.TbPrnr4.TextAlign = HorizontalAlignment.Right;
            // 
            // targetHeightDevice2Label
            // 
            this.targetHeightDevice2Label.AutoSize = true;
            this.targetHeightDevice2Label.Location = new Point(2, 149);
            this.targetHeightDevice2Label.Name = "targetHeightDevice2Label";
            this.targetHeightDevice2Label.Size = new Size(180, 31);
            this.targetHeightDevice2Label.TabIndex = 11;
            this.targetHeightDevice2Label.Text = "TargetHeight:";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.BackColor = Color.Transparent;
            this.label35.Location = new Point(662, 147);
            this.label35.Name = "label35";
            this.label35.Size = new Size(36, 31);
            this.label35.TabIndex = 18;
            this.label35.Text = "m";
            this.label35.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(2, 62);
            this.label9.Name = "label9";
            this.label9.Size = new Size(129, 31);
            this.label9.TabIndex = 5;
            this.label9.Text = "TargetID:";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.BackColor = Color.Transparent;
            this.label34.Location = new Point(662, 105);
            this.label34.Name = "label34";
            this.label34.Size = new Size(36, 31);
            this.label34.TabIndex = 17;
            this.label34.Text = "m";
            this.label34.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TbTargetHeightVan2
            // 
            this.TbTargetHeightVan2.Location = new Point(252, 146);
            this.TbTargetHeightVan2.Name = "TbTargetHeightVan2";
            this.TbTargetHeightVan2.Size = new Size(143, 38);
            this.TbTargetHeightVan2.TabIndex = 10;
            this.TbTargetHeightVan2.Text = "0,2375";
            this.TbTargetHeightVan2.TextAlign = HorizontalAlignment.Right;
            // 
            // TbPsh6
            // 
            this.TbPsh6.Location = new Point(550, 191);
            this.TbPsh6.Name = "TbPsh6";
            this.TbPsh6.Size = new Size(107, 38);
            this.TbPsh6.TabIndex = 14;
            this.TbPsh6.Text = "3.0450";
            this.TbPsh6.TextAlign = HorizontalAlignment.Right;
            // 
            // TbTargetIdVan2
            // 
            this.TbTargetIdVan2.Location = new Point(252, 58);
            this.TbTargetIdVan2.Name = "TbTargetIdVan2";
            this.TbTargetIdVan2.Size = new Size(143, 38);
            this.TbTargetIdVan2.TabIndex = 4;
            this.TbTargetIdVan2.Text = "2";
            this.TbTargetIdVan2.TextAlign = HorizontalAlignment.Right;
            // 
            // TbPsh5
            // 
            this.TbPsh5.Location = new Point(550, 146);
            this.TbPsh5.Name = "TbPsh5";
            this.TbPsh5.Size = new Size(107, 38);
            this.TbPsh5.TabIndex = 13;
            this.TbPsh5.Text = "2.1334";
            this.TbPsh5.TextAlign = HorizontalAlignment.Right;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new Point(2, 105);
            this.label21.Name = "label21";
            this.label21.Size = new Size(249, 31);
            this.label21.TabIndex = 9;
            this.label21.Text = "Instrument 2 Serial:";
            // 
            // TbPsh4
            // 
            this.TbPsh4.Location = new Point(550, 102);
            this.TbPsh4.Name = "TbPsh4";
            this.TbPsh4.Size = new Size(107, 38);
            this.TbPsh4.TabIndex = 12;
            this.TbPsh4.Text = "1.0900";
            this.TbPsh4.TextAlign = HorizontalAlignment.Right;
            // 
            // TbSerialVan2
            // 
            this.TbSerialVan2.Location = new Point(252, 102);
            this.TbSerialVan2.Name = "TbSerialVan2";
            this.TbSerialVan2.Size = new Size(143, 38);
            this.TbSerialVan2.TabIndex = 8;
            this.TbSerialVan2.Text = "38110016";
            this.TbSerialVan2.TextAlign = HorizontalAlignment.Right;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new Point(465, 194);
            this.label25.Name = "label25";
            this.label25.Size = new Size(84, 31);
            this.label25.TabIndex = 11;
            this.label25.Text = "Psh6:";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new Point(465, 105);
            this.label26.Name = "label26";
            this.label26.Size = new Size(84, 31);
            this.label26.TabIndex = 5;
            this.label26.Text = "Psh4:";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new Point(465, 149);
            this.label27.Name = "label27";
            this.label27.Size = new Size(84, 31);
            this.label27.TabIndex = 9;
            this.label27.Text = "Psh5:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CbUseUsb);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.TbGpsPort);
            this.groupBox1.Controls.Add(this.label46);
            this.groupBox1.Controls.Add(this.TbHostVan1);
            this.groupBox1.Controls.Add(this.label39);
            this.groupBox1.Controls.Add(this.label38);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.TbPsh1More);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.TbPortTermometer);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.TbPortVan1);
            this.groupBox1.Controls.Add(this.label63);
            this.groupBox1.Controls.Add(this.label61);
            this.groupBox1.Controls.Add(this.targetHeightDevice1Label);
            this.groupBox1.Controls.Add(this.TbTargetHeightVan1);
            this.groupBox1.Controls.Add(this.label23);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.TbPrnr3);
            this.groupBox1.Controls.Add(this.label33);
            this.groupBox1.Controls.Add(this.TbSerialVan1);
            this.groupBox1.Controls.Add(this.label32);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.TbPrnr1);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label31);
            this.groupBox1.Controls.Add(this.TbTargetIdVan1);
            this.groupBox1.Controls.Add(this.label30);
            this.groupBox1.Controls.Add(this.TbPsh1);
            this.groupBox1.Controls.Add(this.TbPsh2);
            this.groupBox1.Controls.Add(this.label29);
            this.groupBox1.Controls.Add(this.label28);
            this.groupBox1.Controls.Add(this.TbPsh3);
            this.groupBox1.Dock = DockStyle.Top;
            this.groupBox1.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox1.Location = new Point(5, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(699, 449);
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Van 1";
            // 
            // CbUseUsb
            // 
            this.CbUseUsb.AutoSize = true;
            this.CbUseUsb.Location = new Point(12, 35);
            this.CbUseUsb.Name = "CbUseUsb";
            this.CbUseUsb.Size = new Size(270, 35);
            this.CbUseUsb.TabIndex = 44;
            this.CbUseUsb.Text = "Connect using USB";
            this.CbUseUsb.UseVisualStyleBackColor = true;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new Point(463, 338);
            this.label19.Name = "label19";
            this.label19.Size = new Size(133, 31);
            this.label19.TabIndex = 177;
            this.label19.Text = "GPS port:";
            // 
            // TbGpsPort
            // 
            this.TbGpsPort.Location = new Point(606, 335);
            this.TbGpsPort.Name = "TbGpsPort";
            this.TbGpsPort.Size = new Size(54, 38);
            this.TbGpsPort.TabIndex = 176;
            this.TbGpsPort.Text = "21";
            this.TbGpsPort.TextAlign = HorizontalAlignment.Right;
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Location = new Point(1, 390);
            this.label46.Name = "label46";
            this.label46.Size = new Size(131, 31);
            this.label46.TabIndex = 175;
            this.label46.Text = "Host LAN";
            // 
            // TbHostVan1
            // 
            this.TbHostVan1.Location = new Point(204, 387);
            this.TbHostVan1.Name = "TbHostVan1";
            this.TbHostVan1.Size = new Size(189, 38);
            this.TbHostVan1.TabIndex = 174;
            this.TbHostVan1.Text = "192.168.0.103";
            this.TbHostVan1.TextAlign = HorizontalAlignment.Right;
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new Point(399, 185);
            this.label39.Name = "label39";
            this.label39.Size = new Size(36, 31);
            this.label39.TabIndex = 170;
            this.label39.Text = "m";
            this.label39.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new Point(399, 238);
            this.label38.Name = "label38";
            this.label38.Size = new Size(36, 31);
            this.label38.TabIndex = 169;
            this.label38.Text = "m";
            this.label38.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(662, 286);
            this.label4.Name = "label4";
            this.label4.Size = new Size(36, 31);
            this.label4.TabIndex = 168;
            this.label4.Text = "m";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(463, 288);
            this.label6.Name = "label6";
            this.label6.Size = new Size(69, 31);
            this.label6.TabIndex = 167;
            this.label6.Text = "Psh:";
            // 
            // TbPsh1More
            // 
            this.TbPsh1More.Location = new Point(554, 283);
            this.TbPsh1More.Name = "TbPsh1More";
            this.TbPsh1More.Size = new Size(107, 38);
            this.TbPsh1More.TabIndex = 166;
            this.TbPsh1More.TextAlign = HorizontalAlignment.Right;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new Point(1, 335);
            this.label17.Name = "label17";
            this.label17.Size = new Size(242, 31);
            this.label17.TabIndex = 165;
            this.label17.Text = "Port Temp.Sensor:";
            // 
            // TbPortTermometer
            // 
            this.TbPortTermometer.Location = new Point(252, 335);
            this.TbPortTermometer.Name = "TbPortTermometer";
            this.TbPortTermometer.Size = new Size(141, 38);
            this.TbPortTermometer.TabIndex = 164;
            this.TbPortTermometer.Text = "21";
            this.TbPortTermometer.TextAlign = HorizontalAlignment.Right;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new Point(463, 390);
            this.label18.Name = "label18";
            this.label18.Size = new Size(72, 31);
            this.label18.TabIndex = 163;
            this.label18.Text = "Port:";
            // 
            // TbPortVan1
            // 
            this.TbPortVan1.Location = new Point(543, 387);
            this.TbPortVan1.Name = "TbPortVan1";
            this.TbPortVan1.Size = new Size(117, 38);
            this.TbPortVan1.TabIndex = 162;
            this.TbPortVan1.Text = "x";
            this.TbPortVan1.TextAlign = HorizontalAlignment.Right;
            // 
            // label63
            // 
            this.label63.AutoSize = true;
            this.label63.Location = new Point(463, 79);
            this.label63.Name = "label63";
            this.label63.Size = new Size(167, 31);
            this.label63.TabIndex = 18;
            this.label63.Text = "Connection: ";
            // 
            // label61
            // 
            this.label61.AutoSize = true;
            this.label61.Location = new Point(399, 288);
            this.label61.Name = "label61";
            this.label61.Size = new Size(36, 31);
            this.label61.TabIndex = 17;
            this.label61.Text = "m";
            this.label61.TextAlign = ContentAlignment.MiddleRight;
            // 
            // targetHeightDevice1Label
            // 
            this.targetHeightDevice1Label.AutoSize = true;
            this.targetHeightDevice1Label.Location = new Point(1, 185);
            this.targetHeightDevice1Label.Name = "targetHeightDevice1Label";
            this.targetHeightDevice1Label.Size = new Size(180, 31);
            this.targetHeightDevice1Label.TabIndex = 7;
            this.targetHeightDevice1Label.Text = "TargetHeight:";
            // 
            // TbTargetHeightVan1
            // 
            this.TbTargetHeightVan1.Location = new Point(252, 182);
            this.TbTargetHeightVan1.Name = "TbTargetHeightVan1";
            this.TbTargetHeightVan1.Size = new Size(141, 38);
            this.TbTargetHeightVan1.TabIndex = 6;
            this.TbTargetHeightVan1.Text = "0.2381";
            this.TbTargetHeightVan1.TextAlign = HorizontalAlignment.Right;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new Point(1, 286);
            this.label23.Name = "label23";
            this.label23.Size = new Size(88, 31);
            this.label23.TabIndex = 15;
            this.label23.Text = "Prnr3:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(1, 132);
            this.label2.Name = "label2";
            this.label2.Size = new Size(249, 31);
            this.label2.TabIndex = 5;
            this.label2.Text = "Instrument 1 Serial:";
            // 
            // TbPrnr3
            // 
            this.TbPrnr3.Location = new Point(252, 285);
            this.TbPrnr3.Name = "TbPrnr3";
            this.TbPrnr3.Size = new Size(141, 38);
            this.TbPrnr3.TabIndex = 14;
            this.TbPrnr3.Text = "-0.0113";
            this.TbPrnr3.TextAlign = HorizontalAlignment.Right;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new Point(662, 235);
            this.label33.Name = "label33";
            this.label33.Size = new Size(36, 31);
            this.label33.TabIndex = 16;
            this.label33.Text = "m";
            this.label33.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TbSerialVan1
            // 
            this.TbSerialVan1.Location = new Point(252, 129);
            this.TbSerialVan1.Name = "TbSerialVan1";
            this.TbSerialVan1.Size = new Size(141, 38);
            this.TbSerialVan1.TabIndex = 4;
            this.TbSerialVan1.Text = "38110015";
            this.TbSerialVan1.TextAlign = HorizontalAlignment.Right;
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new Point(662, 183);
            this.label32.Name = "label32";
            this.label32.Size = new Size(36, 31);
            this.label32.TabIndex = 15;
            this.label32.Text = "m";
            this.label32.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(1, 238);
            this.label14.Name = "label14";
            this.label14.Size = new Size(88, 31);
            this.label14.TabIndex = 11;
            this.label14.Text = "Prnr1:";
            // 
            // TbPrnr1
            // 
            this.TbPrnr1.Location = new Point(252, 235);
            this.TbPrnr1.Name = "TbPrnr1";
            this.TbPrnr1.Size = new Size(141, 38);
            this.TbPrnr1.TabIndex = 10;
            this.TbPrnr1.Text = "-0.0400";
            this.TbPrnr1.TextAlign = HorizontalAlignment.Right;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(1, 79);
            this.label8.Name = "label8";
            this.label8.Size = new Size(136, 31);
            this.label8.TabIndex = 3;
            this.label8.Text = "TargetID: ";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new Point(662, 132);
            this.label31.Name = "label31";
            this.label31.Size = new Size(36, 31);
            this.label31.TabIndex = 10;
            this.label31.Text = "m";
            this.label31.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TbTargetIdVan1
            // 
            this.TbTargetIdVan1.Location = new Point(252, 76);
            this.TbTargetIdVan1.Name = "TbTargetIdVan1";
            this.TbTargetIdVan1.Size = new Size(141, 38);
            this.TbTargetIdVan1.TabIndex = 2;
            this.TbTargetIdVan1.Text = "1";
            this.TbTargetIdVan1.TextAlign = HorizontalAlignment.Right;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new Point(463, 132);
            this.label30.Name = "label30";
            this.label30.Size = new Size(84, 31);
            this.label30.TabIndex = 3;
            this.label30.Text = "Psh1:";
            // 
            // TbPsh1
            // 
            this.TbPsh1.Location = new Point(554, 129);
            this.TbPsh1.Name = "TbPsh1";
            this.TbPsh1.Size = new Size(107, 38);
            this.TbPsh1.TabIndex = 2;
            this.TbPsh1.Text = "1,0900";
            this.TbPsh1.TextAlign = HorizontalAlignment.Right;
            // 
            // TbPsh2
            // 
            this.TbPsh2.Location = new Point(554, 180);
            this.TbPsh2.Name = "TbPsh2";
            this.TbPsh2.Size = new Size(107, 38);
            this.TbPsh2.TabIndex = 4;
            this.TbPsh2.Text = "2,1336";
            this.TbPsh2.TextAlign = HorizontalAlignment.Right;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new Point(463, 182);
            this.label29.Name = "label29";
            this.label29.Size = new Size(84, 31);
            this.label29.TabIndex = 5;
            this.label29.Text = "Psh2:";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new Point(463, 235);
            this.label28.Name = "label28";
            this.label28.Size = new Size(84, 31);
            this.label28.TabIndex = 7;
            this.label28.Text = "Psh3:";
            // 
            // TbPsh3
            // 
            this.TbPsh3.Location = new Point(553, 232);
            this.TbPsh3.Name = "TbPsh3";
            this.TbPsh3.Size = new Size(107, 38);
            this.TbPsh3.TabIndex = 6;
            this.TbPsh3.Text = "3.0450";
            this.TbPsh3.TextAlign = HorizontalAlignment.Right;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label37);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.TbRefraction);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.TbEarthCurvation);
            this.groupBox3.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox3.Location = new Point(1011, 460);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(325, 133);
            this.groupBox3.TabIndex = 16;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Coefficients";
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.BackColor = Color.Transparent;
            this.label37.Location = new Point(138, 81);
            this.label37.Name = "label37";
            this.label37.Size = new Size(36, 31);
            this.label37.TabIndex = 20;
            this.label37.Text = "m";
            this.label37.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(171, 41);
            this.label10.Name = "label10";
            this.label10.Size = new Size(147, 31);
            this.label10.TabIndex = 3;
            this.label10.Text = "Refraction:";
            // 
            // TbRefraction
            // 
            this.TbRefraction.Location = new Point(177, 78);
            this.TbRefraction.Name = "TbRefraction";
            this.TbRefraction.Size = new Size(138, 38);
            this.TbRefraction.TabIndex = 2;
            this.TbRefraction.Text = "0.13";
            this.TbRefraction.TextAlign = HorizontalAlignment.Right;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(6, 41);
            this.label11.Name = "label11";
            this.label11.Size = new Size(145, 31);
            this.label11.TabIndex = 1;
            this.label11.Text = "EarthCurv.";
            // 
            // TbEarthCurvation
            // 
            this.TbEarthCurvation.Location = new Point(12, 78);
            this.TbEarthCurvation.Name = "TbEarthCurvation";
            this.TbEarthCurvation.Size = new Size(123, 38);
            this.TbEarthCurvation.TabIndex = 0;
            this.TbEarthCurvation.Text = "6385000";
            this.TbEarthCurvation.TextAlign = HorizontalAlignment.Right;
            // 
            // CbUseTargetId
            // 
            this.CbUseTargetId.AutoSize = true;
            this.CbUseTargetId.Location = new Point(12, 333);
            this.CbUseTargetId.Name = "CbUseTargetId";
            this.CbUseTargetId.Size = new Size(196, 35);
            this.CbUseTargetId.TabIndex = 21;
            this.CbUseTargetId.Text = "Use TargetID";
            this.CbUseTargetId.UseVisualStyleBackColor = true;
            // 
            // General
            // 
            this.General.Controls.Add(this.CbUseUhf);
            this.General.Controls.Add(this.NumericUpDownTieInNumberOfRounds);
            this.General.Controls.Add(this.CbUseTargetId);
            this.General.Controls.Add(this.label1);
            this.General.Controls.Add(this.NumericUpDownNumberOfRounds);
            this.General.Controls.Add(this.label40);
            this.General.Controls.Add(this.label45);
            this.General.Controls.Add(this.TbTemperature);
            this.General.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.General.Location = new Point(730, 460);
            this.General.Name = "General";
            this.General.Size = new Size(271, 373);
            this.General.TabIndex = 22;
            this.General.TabStop = false;
            this.General.Text = "General";
            // 
            // CbUseUhf
            // 
            this.CbUseUhf.AutoSize = true;
            this.CbUseUhf.Location = new Point(12, 288);
            this.CbUseUhf.Name = "CbUseUhf";
            this.CbUseUhf.Size = new Size(227, 35);
            this.CbUseUhf.TabIndex = 161;
            this.CbUseUhf.Text = "Use UHF radios";
            this.CbUseUhf.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Dock = DockStyle.Left;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(5);
            this.panel1.Size = new Size(709, 862);
            this.panel1.TabIndex = 23;
            // 
            // Init
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(1348, 862);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.General);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.BtnSave);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox6);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Init";
            this.Text = "Init ";
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((ISupportInitialize)this.NumericUpDownTieInNumberOfRounds).EndInit();
            ((ISupportInitialize)this.NumericUpDownNumberOfRounds).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.General.ResumeLayout(false);
            this.General.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
