/*
 * Checks the JavaScript command strings sent to the map page: numbers keep a decimal point under a
 * culture that writes a comma, quotes and backslashes in names are escaped, and every function the
 * commands call is defined in the shipped index.html.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TrigLevelling.Models;
using Xunit;

namespace TrigLevelling.Tests
{
    public class JavaScriptBuilderTests
    {
        [Fact]
        public void CommandsKeepTheDecimalPointAndEscapeQuotesInACommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // da-DK writes decimals with a comma, which would break the JavaScript argument lists.
            CultureInfo.CurrentCulture = new CultureInfo("da-DK");
            try
            {
                Assert.Equal("setCenter(9.500000,55.250000);", JavaScriptBuilder.SetCenterCommand(9.5, 55.25));
                // The name's single quote becomes \' and its backslash \\; SetCenter uses six
                // decimals, the layer commands the shortest form.
                Assert.Equal(@"setupHSLayer('POINT(512345.67 6123456.89)','O\'Brien\\', '7', 2);",
                    JavaScriptBuilder.SetupHsLayerCommand(512345.67, 6123456.89, @"O'Brien\", "7", 2));
                Assert.Equal(@"setupGPSLayer('POINT(512345.5 6123456)','G\'1', '3');",
                    JavaScriptBuilder.SetupGpsLayerCommand(512345.5, 6123456, "G'1", "3"));
            }
            finally
            {
                // Put back in finally, so a failed assertion does not leave other tests in a comma
                // culture.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MapPageDefinesEveryFunctionTheCommandsCall()
        {
            var page = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "index.html"));
            var commands = new[]
            {
                JavaScriptBuilder.SetCenterCommand(9, 56), JavaScriptBuilder.SetupGpsLayerCommand(0, 0, "", ""),
                JavaScriptBuilder.SetupGmgiLayerCommand(0, 0, "", ""), JavaScriptBuilder.SetupHsLayerCommand(0, 0, "", "", 1),
                JavaScriptBuilder.SetupHsLostLayerCommand(0, 0, "", ""), JavaScriptBuilder.DrawGpsLayerCommand(),
                JavaScriptBuilder.DrawGmgiLayerCommand(), JavaScriptBuilder.DrawHsLayerCommand(),
                JavaScriptBuilder.DrawHsLostLayerCommand(), JavaScriptBuilder.ClearGpsLayerCommand(),
                JavaScriptBuilder.ClearGmgiLayerCommand(), JavaScriptBuilder.ClearHsLayerCommand(),
                JavaScriptBuilder.ClearHsLostLayerCommand(), JavaScriptBuilder.ZoomInCommand(), JavaScriptBuilder.ZoomOutCommand()
            };

            // Takes each command's name up to its first parenthesis and looks for "function name("
            // in the page.
            var missing = commands.Select(c => c.Substring(0, c.IndexOf('(')))
                .Where(name => !page.Contains("function " + name + "(")).ToList();

            Assert.Empty(missing);
        }
    }
}
