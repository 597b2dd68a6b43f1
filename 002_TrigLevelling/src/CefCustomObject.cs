using CefSharp;
using CefSharp.WinForms;

namespace TrigLevelling
{
    // This object is passed to CefSharp and the methods are made available to JavaScript via javascriptObjectRepository.Register
    internal class CefCustomObject
    {
        private readonly ChromiumWebBrowser _browser;
        private readonly Browser _connectForm;


        public CefCustomObject(ChromiumWebBrowser browser, Browser connectForm)
        {
            _browser = browser;
            _connectForm = connectForm;
        }

        /// <summary>
        /// The description is loaded before the point is updated.
        /// </summary>
        public void Clicked(string name, string id)
        {
            _connectForm.GetDescription(id);
            _connectForm.UpdatePoint(name, id);
        }
    }
}
