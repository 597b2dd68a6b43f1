/*
 * Writes a geo-reference test database to the path the map window opens, shows that window, and
 * checks the layer scripts it hands to the embedded browser and what a point click does to its
 * text box and label. Constants.DEBUG is saved, forced to true, and restored in the finally block,
 * which also deletes the database even when an assertion fails.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefSharp.WinForms;
using Xunit;

namespace TrigLevelling.Tests
{
    [Collection("WinForms")]
    public class BrowserTests
    {
        // The map window opens this name; under Mono it is one file name in the working folder.
        private const string _databasePath = @"C:\TrigLevelling\DB\geo_ref.sqlite";

        [Fact]
        public void MapWindowSendsTheLayersOnLoadAndAClickShowsThePointsHeight()
        {
            GeoReferenceTestDatabase.Create(_databasePath);
            var debug = Constants.DEBUG;
            // No GPS receiver here: in DEBUG the failed port open shows no message box.
            Constants.DEBUG = true;
            try
            {
                using (var browser = new Browser())
                {
                    // Showing the window creates the control handles; the stub ChromiumWebBrowser
                    // raises its initialized and load-end events once its handle exists.
                    browser.Show();
                    Application.DoEvents();
                    // Single throws unless the window has exactly one Panel holding exactly one
                    // ChromiumWebBrowser.
                    var chromium = browser.Controls.OfType<Panel>().Single().Controls.OfType<ChromiumWebBrowser>().Single();

                    // The stub records scripts in call order, and Assert.Equal compares the
                    // sequences element by element, so the order is checked too.
                    Assert.Equal(new[]
                    {
                        "setupGMGILayer('POINT(500200 6206100)','GM2', '2');",
                        "setupGPSLayer('POINT(500100.25 6206000.5)','G1', '1');",
                        "setupHSLayer('POINT(500100.25 6206000.5)','1234567890', '1', 1);",
                        "setupHSLayer('POINT(500200 6206100)','HS2', '2', 2);",
                        "setupHSLayerTabte('POINT(500300 6206200)','HS3', '3');"
                    }, chromium.ExecutedScripts);

                    // Invoke finds the host object's two-argument method named "clicked", ignoring
                    // case, just as a click on the page would.
                    chromium.JavascriptObjectRepository.Invoke("cefCustomObject", "clicked", "1234567890", "1");

                    // 12.345 is joined to the string with the current culture's decimal separator.
                    Assert.Equal("Punkt: 1234567890 G1  Højde: " + 12.345 + " (DVR90)",
                        browser.Controls.OfType<TextBox>().Single().Text);

                    // A point the database lacks clears the last point's description.
                    chromium.JavascriptObjectRepository.Invoke("cefCustomObject", "clicked", "HS9", "99");
                    Assert.Equal(("Højde: Ikke koteret", ""),
                        (browser.Controls.OfType<TextBox>().Single().Text, browser.Controls.OfType<Label>().Single().Text));
                }
            }
            finally
            {
                Constants.DEBUG = debug;
                File.Delete(_databasePath);
            }
        }
    }
}
