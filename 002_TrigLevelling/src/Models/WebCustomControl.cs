using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace TrigLevelling.Models
{
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:WebCustomControl runat=server></{0}:WebCustomControl>")]
    public class WebCustomControl : WebControl
    {
        private static int _pageOpened;

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)] 
        public WebCustomControl()
        {
            // Opens index.html from the application folder with its default handler the first time
            // an instance is created, so page requests do not start a process each.
            if (Interlocked.Exchange(ref _pageOpened, 1) == 0)
            {
                Process.Start(string.Format("{0}\\index.html", Application.StartupPath));
            }
        }

        public string Text
        {
            // Missing or non-string view state reads as an empty string, never null.
            get => ViewState["Text"] as string ?? string.Empty;
            set => ViewState["Text"] = value;
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            output.Write(Text);
        }
    }
}
