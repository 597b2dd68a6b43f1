/*
 * Checks the settings window and the settings file: the window opens with the file's values,
 * reports a value it cannot parse, writes every key back on Save, and HeightDev values are read
 * back halved. Each test copies the shipped Init.txt into its own temp folder and makes it the
 * working folder, so the program's relative settings paths land there. Dispose puts the working
 * folder back and deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TrigLevelling.Properties;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// The settings window and the settings file behind it. Each test works in its own folder,
    /// where the program's Windows paths are plain file names (as under Mono).
    /// </summary>
    [Collection("Program working folder")]
    public class InitSettingsTests : IDisposable
    {
        private readonly string _previousFolder = Environment.CurrentDirectory;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "InitSettingsTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read from the output folder by absolute path, so it does not depend on the working
        /// folder.
        /// </summary>
        private readonly string[] _shipped = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Init.txt"));

        public InitSettingsTests()
        {
            Directory.CreateDirectory(_folder);
            Environment.CurrentDirectory = _folder;
            File.WriteAllLines(Resources.IniFilePath, _shipped);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previousFolder;
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Replaces the value of each line whose key matches exactly; lines with other keys are
        /// kept as they are.
        /// </summary>
        private static string[] With(string[] lines, string key, string value) =>
            lines.Select(l => l.StartsWith(key + "=") ? key + "=" + value : l).ToArray();

        private static Control Find(Form form, string name) => form.Controls.Find(name, true).Single();

        private static void Save(Init init)
        {
            // The window is shown first: PerformClick only clicks a button that can be selected,
            // and a hidden form's button cannot.
            init.Show();
            ((Button)Find(init, "BtnSave")).PerformClick();
        }

        /// <summary>
        /// Takes a snapshot of every public static property of Init, so two loads of the settings
        /// can be compared.
        /// </summary>
        private static Dictionary<string, object> Values() => typeof(Init)
            .GetProperties(BindingFlags.Public | BindingFlags.Static).ToDictionary(p => p.Name, p => p.GetValue(null));

        [Fact]
        public void Init_OpensWithTheFilesValues()
        {
            File.WriteAllLines(Resources.IniFilePath, With(With(With(_shipped, "portVan2", "6002"), "Refraction", "0.14"), "hostLAN", "localhost"));

            using (var init = new Init())
            {
                Assert.Equal("6002", Find(init, "TbPortVan2").Text);
                Assert.Equal("0.14", Find(init, "TbRefraction").Text);
                Assert.Equal("localhost", Find(init, "TbHostLan").Text);
            }
        }

        [Fact]
        public void Init_ReportsASettingsFileItCannotRead()
        {
            // "x" cannot be read as a port, so opening the window shows one message box.
            File.WriteAllLines(Resources.IniFilePath, With(_shipped, "portVan2", "x"));

            using (var answers = new DialogAnswers())
            using (new Init())
            {
                Assert.Single(answers.Closed);
            }
        }

        [Fact]
        public void Save_WritesEveryKeyBack_SoSetVariablesReadsTheSameValues()
        {
            Init.SetVariables(false);
            var before = Values();

            using (var init = new Init())
            {
                Find(init, "TbPortVan2").Text = "6002";
                Save(init);
            }

            // Keys are compared sorted and without empty lines, so only the key set counts, not
            // the order.
            string[] Keys(IEnumerable<string> lines) => lines.Where(l => l.Length > 0).Select(l => l.Split('=')[0]).OrderBy(k => k).ToArray();
            Assert.Equal(Keys(_shipped), Keys(File.ReadAllLines(Resources.IniFilePath)));
            Init.SetVariables(false);
            // Only the changed port may differ between the two loads.
            before["PortVan2"] = 6002;
            Assert.Equal(before, Values());
        }

        [Fact]
        public void SetAppriori_ReplacesOnlyTheAppAppriroriErrorConstantLine()
        {
            Init.SetAppriori("3.5");

            // The whole file must match the shipped one except for that one line.
            Assert.Equal(With(_shipped, "AppAppriroriErrorConstant", "3.5"), File.ReadAllLines(Resources.IniFilePath));
            Assert.Equal(3.5, Init.AppAppriroriErrorConstant);
        }

        [Fact]
        public void Reset_ReadsTheOriginalFile()
        {
            File.WriteAllLines(Resources.IniFilePath, With(_shipped, "portVan1", "6001"));
            File.WriteAllLines(Resources.IniOriginalFilePath, With(_shipped, "portVan1", "7001"));

            // true loads the original settings file, false the working one.
            Init.SetVariables(true);
            Assert.Equal(7001, Init.PortVan1);
            Init.SetVariables(false);
            Assert.Equal(6001, Init.PortVan1);
        }

        [Fact]
        public void HeightDev_ReadsBackHalved_AndSaveKeepsTheFullValue()
        {
            File.WriteAllLines(Resources.IniFilePath, With(With(_shipped, "HeightDevCheckConstant", "0.0040"), "HeightDevCheckConstantPrec", "0.0020"));

            using (var init = new Init())
            {
                Save(init);
            }

            Init.SetVariables(false);
            // Stored as 0.0040 and 0.0020, the values read back as 0.0020 and 0.0010.
            Assert.Equal(0.0020, Init.HeightDevCheckConstant, 10);
            Assert.Equal(0.0010, Init.HeightDevCheckConstantPrec, 10);
            Assert.Contains("HeightDevCheckConstant=0.0040", File.ReadAllLines(Resources.IniFilePath));
        }
    }
}
