using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// Answers the program's modal dialogs from a timer that ticks inside their message loop:
    /// a StartPrompt or FinishPrompt gets the given fields and OK, any other modal form (a
    /// message box) is closed and its caption kept. A file dialog is left to FileDialogAnswer.
    /// </summary>
    internal sealed class DialogAnswers : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 50 };
        private readonly HashSet<Form> _answered = new HashSet<Form>();
        public readonly List<string> Closed = new List<string>();

        public DialogAnswers(params (string Control, string Text)[] fields)
        {
            _timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Visible || !form.Modal || FileDialogAnswer.IsFileDialog(form) || !_answered.Add(form)) continue;
                    if (form is StartPrompt || form is FinishPrompt)
                    {
                        foreach (var field in fields) form.Controls.Find(field.Control, true)[0].Text = field.Text;
                        ((Button)form.Controls.Find("BtnOk", true)[0]).PerformClick();
                    }
                    else
                    {
                        Closed.Add(form.Text);
                        form.Close();
                    }
                }
            };
            _timer.Start();
        }

        public void Dispose() => _timer.Dispose();
    }

    /// <summary>The program's own members, reached as its windows reach them.</summary>
    internal static class ProgramMembers
    {
        private const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        public static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Flags).GetValue(owner);

        /// <summary>Runs the message loop until the program's background job shows its result.</summary>
        public static void PumpUntil(Func<bool> done, int seconds = 60)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Xunit.Assert.True(done(), "timed out");
        }

        /// <summary>Runs a control's event handler, as a click on it does.</summary>
        public static void Click(object owner, string handler) =>
            owner.GetType().GetMethod(handler, Flags).Invoke(owner, new object[] { null, EventArgs.Empty });
    }

    /// <summary>
    /// Answers the program's file dialog (under Mono a modal form) with a path and Open, after going
    /// to the path's folder: Mono's dialog opens no typed path while it shows its Desktop, where it
    /// starts when the program's initial folder and its own last folder (~/.mono/mwf_config) are missing.
    /// </summary>
    internal sealed class FileDialogAnswer : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 10 };

        public FileDialogAnswer(string path)
        {
            _timer.Tick += (sender, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && IsFileDialog(f));
                if (form == null) return;
                var name = form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = Path.GetDirectoryName(path);
                form.AcceptButton.PerformClick();
                name.Text = path;
                form.AcceptButton.PerformClick();
            };
            _timer.Start();
        }

        public void Dispose() => _timer.Dispose();

        /// <summary>Mono's file dialog is a modal form with the file name's combo box.</summary>
        public static bool IsFileDialog(Form form) => form.Controls.OfType<ComboBox>().Any();
    }
}
