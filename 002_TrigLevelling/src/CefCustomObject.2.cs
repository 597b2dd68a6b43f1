using CefSharp.WinForms;

namespace TrigLevelling
{
    class CefCustomObject
    {
        ChromiumWebBrowser browser;
        Browser connectForm;

        public CefCustomObject(ChromiumWebBrowser browser, Browser connectForm)
        {
            this.browser = browser;
            this.connectForm = connectForm;
        }

        /// <summary>
        /// The description is requested before the point is updated, in that order, for the element
        /// the browser reports as clicked.
        /// </summary>
        public void Clicked(string name, string id)
        {
            connectForm.GetDescription(id);
            connectForm.UpdatePoint(name ,id);
        }
    }
}
