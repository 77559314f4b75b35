using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using BelmeRa;
using BelmeRa.Implementation.Scenarios;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STCommonData.Context;
using TranslateFrmk;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelmeRa.Tests
{
    /// <summary>
    /// Plays the host and the user for a test: picks the queued scenarios in the scenario dialogs, answers
    /// message boxes with the queued results, keeps the stand-ins' data in a fresh folder, and records what
    /// is shown.
    /// </summary>
    public class Ui : IDisposable
    {
        public readonly Queue<int> ScenarioPicks = new Queue<int>();
        public readonly Queue<MessageBoxResult> Answers = new Queue<MessageBoxResult>();
        public readonly List<string> Messages = new List<string>();
        public readonly List<object> Dialogs = new List<object>();
        public readonly string DataRoot = Path.Combine(Path.GetTempPath(), "BelmeRa.Tests", Guid.NewGuid().ToString("N"));

        public Ui()
        {
            Stubs.StubSettings.DataRoot = DataRoot;
            Stubs.DialogHost.Show = AnswerDialog;
            ViewModelSimulationFactory.ShowMessageBox = (caption, buttons, callback) =>
            {
                lock (Messages) Messages.Add(caption);
                if (Answers.Count > 0 && callback != null)
                    callback(Answers.Dequeue());
            };
        }

        private void AnswerDialog(object dialog)
        {
            Dialogs.Add(dialog);
            var window = dialog as Stubs.DialogWindow;
            var scenarios = window == null ? null : window.VM as ScenarioViewModel;
            if (scenarios == null)
                return;
            int pick = ScenarioPicks.Count > 0 ? ScenarioPicks.Dequeue() : 0;
            scenarios.Scenarios.ForEach(s => s.Checked = false);
            scenarios.Scenarios[pick].Checked = true;
            scenarios.ApplyCommand.Execute(null);
            Assert.True(window.IsClosed);
        }

        public static object MainVM { get { return ViewBase.CurrentMainView == null ? null : ViewBase.CurrentMainView.VM; } }

        public static object SubVM { get { return ViewBase.CurrentSubView == null ? null : ViewBase.CurrentSubView.VM; } }

        public static void Run(object vm, string command, object parameter = null)
        {
            ((ICommand)vm.GetType().GetProperty(command).GetValue(vm)).Execute(parameter);
        }

        /// <summary>
        /// Waits up to the given time for a condition that the timers make true.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
                System.Threading.Thread.Sleep(50);
            return condition();
        }

        /// <summary>
        /// Stops the view model's timers: under Mono their ticks stop on WPF names and would run on after a test.
        /// </summary>
        public static void StopTimers(object vm)
        {
            foreach (var field in vm.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                                    .Where(f => f.FieldType == typeof(System.Timers.Timer)))
            {
                var timer = (System.Timers.Timer)field.GetValue(vm);
                if (timer != null)
                    timer.Stop();
            }
        }

        /// <summary>
        /// Gives the translation manager a file of key/text pairs until the Ui is disposed.
        /// </summary>
        public void Texts(params string[] pairs)
        {
            var manager = (TranslateManager)GenericTranslateManager.Instance;
            string file = Path.Combine(DataRoot, "texts.xml");
            Directory.CreateDirectory(DataRoot);
            new XElement("Translations", Enumerable.Range(0, pairs.Length / 2).Select(i => new XElement("Entry",
                new XAttribute("key", pairs[2 * i]), new XElement("Text", new XAttribute("lang", manager.BaseLanguage), pairs[2 * i + 1])))).Save(file);
            WorkContext.Instance.ContextSettings["TranslateFilePath"] = file;
            manager.Refresh();
        }

        public void Dispose()
        {
            Stubs.DialogHost.Show = null;
            ViewModelSimulationFactory.ShowMessageBox = null;
            WorkContext.Instance.ContextSettings.Remove("TranslateFilePath");
            ((TranslateManager)GenericTranslateManager.Instance).Refresh();
        }
    }
}
