using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenneTec;
using MivaTix.Print.Forms;
using MivaTix.Print.Forms.Forms;

namespace PrintDriver
{
    /// <summary>
    /// Starts the zForm print client as its Main does (PrintClass.ShowReport with the print commands and the
    /// caller's id) and plays the user: on the preview it runs the actions of the script (print; select:QUEUE
    /// picks a printer in the printer settings), confirms the print dialog, answers yes/no questions as told
    /// and closes the preview at the end. It writes what the windows showed to standard output.
    /// args: commands (JSON), caller id, actions (comma list, may be empty), answer to questions (Yes/No)
    /// </summary>
    internal static class Program
    {
        private static readonly HashSet<Form> _handled = new HashSet<Form>();
        private static Queue<string> _actions;
        private static DialogResult _answer;
        private static string _queue = "";
        private static bool _actionRunning;
        private static bool _previewSeen;
        private static Stopwatch _sinceAction;

        [STAThread]
        private static int Main(string[] args)
        {
            _actions = new Queue<string>(args[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            _answer = (DialogResult)Enum.Parse(typeof(DialogResult), args[3]);
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += Tick;
            timer.Start();
            Stopwatch watch = Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                if (watch.ElapsedMilliseconds > 90000)
                {
                    Say("timeout");
                    Environment.Exit(2);
                }
            };
            new PrintClass().ShowReport(new[] { args[0], args[1] });
            Say("done");
            return 0;
        }

        private static void Tick(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.Visible && !_handled.Contains(form) && !(form is CustomPreviewFrm))
                {
                    _handled.Add(form);
                    Answer(form);
                    return;
                }
            }
            CustomPreviewFrm preview = PrintClass.custPreview;
            if (preview == null || !preview.Visible || _actionRunning)
            {
                return;
            }
            if (!_previewSeen)
            {
                _previewSeen = true;
                Say("preview " + preview.sRptID);
                Say("template " + preview.report.ReportResourceString);
                foreach (string table in new[] { "dtDocument", "dtCommodity", "dtMark" })
                {
                    FastReport.Data.DataSourceBase source = preview.report.GetDataSource(table);
                    Say("data " + table + " " + (source == null ? -1 : source.RowCount));
                }
            }
            if (_sinceAction != null && preview.tbPrint.Enabled && _sinceAction.ElapsedMilliseconds < 5000)
            {
                return;
            }
            _sinceAction = null;
            if (_actions.Count == 0)
            {
                preview.Close();
                return;
            }
            string action = _actions.Dequeue();
            Say("action " + action);
            _actionRunning = true;
            Later(preview, () =>
            {
                if (action == "print")
                {
                    preview.tbPrint.PerformClick();
                    _sinceAction = Stopwatch.StartNew();
                }
                else if (action.StartsWith("select:"))
                {
                    _queue = action.Substring("select:".Length);
                    Field<ToolStripButton>(preview, "tbSelectPrinter").PerformClick();
                }
                _actionRunning = false;
            });
        }

        /// <summary>
        /// Runs a click from the message loop, not from the timer's tick: Mono fires no tick inside a tick, so
        /// a dialog the click opens could not be answered
        /// </summary>
        private static void Later(Control control, MethodInvoker click)
        {
            control.BeginInvoke(click);
        }

        private static void Answer(Form form)
        {
            if (form is FrmPreferentialPrint)
            {
                FrmPreferentialPrint confirm = (FrmPreferentialPrint)form;
                Say("confirm " + confirm.PrintSerialNo + " " + confirm.CopySendDesc);
                Later(confirm, confirm.btnPrint.PerformClick);
            }
            else if (form is PrinterSettingsFrm)
            {
                ComboBox printers = Field<ComboBox>(form, "cmbPrinters");
                Say("printers " + string.Join(";", printers.Items.Cast<object>()));
                printers.SelectedItem = _queue;
                Later(form, () =>
                {
                    Field<Button>(form, "btnAdd").PerformClick();
                    if (form.DialogResult == DialogResult.None)
                    {
                        Say("settings open");
                        form.Close();
                    }
                });
            }
            else if (form is ReportTemplateFrm)
            {
                ListBox templates = Field<ListBox>(form, "_list");
                Say("templates " + string.Join(";", templates.Items.Cast<object>()));
                templates.SelectedIndex = templates.Items.Count - 1;
                Later(form, form.Controls.OfType<Button>().First().PerformClick);
            }
            else if (form is MsgBoxEx)
            {
                Say("msgboxex");
                form.Close();
            }
            else if (form.GetType().Name == "MessageBoxForm")
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Say("message " + (text == null ? form.Text : text.GetValue(form)));
                form.DialogResult = HasButton(form, "No") ? _answer : DialogResult.OK;
            }
            else if (!(form is WaitFrm))
            {
                Say("form " + form.GetType().Name + " " + form.Text);
            }
        }

        private static bool HasButton(Form form, string text)
        {
            FieldInfo buttons = form.GetType().GetField("buttons", BindingFlags.Instance | BindingFlags.NonPublic);
            Button[] all = buttons == null ? new Button[0] : ((Button[])buttons.GetValue(form)).Where(b => b != null).ToArray();
            return all.Any(b => b.DialogResult == DialogResult.No);
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void Say(string line)
        {
            Console.WriteLine(line.Replace("\r", " ").Replace("\n", " "));
            Console.Out.Flush();
        }
    }
}
