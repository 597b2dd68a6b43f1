using CefSharp;
using CefSharp.WinForms;

namespace TrigLevelling
{
    // This object is passed to CefSharp and the methods are made available to JavaScript via javascriptObjectRepository.Register
    internal class CefCustomObject
    {
        private readonly ChromiumWebBrowser _browser;
        private readonly Browser _mapForm;


        public CefCustomObject(ChromiumWebBrowser browser, Browser mapForm)
        {
            _browser = browser;
            _mapForm = mapForm;
        }

        /// <summary>
        /// The description is loaded before the point is updated.
        /// </summary>
        public void Clicked(string name, string id)
        {
            _mapForm.GetDescription(id);
            _mapForm.UpdatePoint(name, id);
        }
    }
}
