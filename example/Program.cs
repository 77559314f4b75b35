// Example host: does the part of the maker's WPF program that this code needs, on the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using BelmeRa;
using BelmeRa.Implementation.Scenarios;
using STUIMvvmCommon;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;

namespace Example
{
    /// <summary>
    /// Usage: Example SCREEN [ACTION ...], SCREEN a ViewModelEnum name or a view model's class name. An action is a command's name (runs
    /// that ICommand), Name=value (sets a property as a binding would), wait:N (waits N seconds for the
    /// timers), or main / sub (acts on the view model of the main or sub view shown now). Dialogs and
    /// message boxes are answered on standard input.
    /// </summary>
    public static class Program
    {
        private static readonly List<Tuple<ViewBase, bool>> Shown = new List<Tuple<ViewBase, bool>>();

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Screens: " + string.Join(", ", Enum.GetNames(typeof(ViewModelEnum))));
                return 1;
            }
            ViewBase.ViewShown += (view, isMain) => { lock (Shown) Shown.Add(Tuple.Create(view, isMain)); };
            ViewModelSimulationFactory.ShowMessageBox = AskMessageBox;
            ViewModelSimulationFactory.ShowQuotasMessage = (message, callback, option) =>
                Console.WriteLine("Quotas message ({0}): {1}", option, message);
            Stubs.DialogHost.Show = AnswerDialog;

            object vm;
            try
            {
                vm = CreateScreen(args[0]);
            }
            catch (Exception e)
            {
                Console.WriteLine("The screen stops: {0}", (e.InnerException ?? e).Message);
                return 2;
            }
            Console.WriteLine("Screen {0}: {1}", args[0], vm == null ? "none" : vm.GetType().FullName);
            vm = PrintShown() ?? vm;
            foreach (string action in args.Skip(1))
            {
                Console.WriteLine("> " + action);
                if (action.StartsWith("wait:"))
                    Thread.Sleep(int.Parse(action.Substring(5)) * 1000);
                else if (action == "main" || action == "sub")
                    vm = ((action == "main" ? ViewBase.CurrentMainView : ViewBase.CurrentSubView as ViewBase) ?? new ViewBase()).VM ?? vm;
                else if (action.Contains("="))
                    SetProperty(vm, action.Substring(0, action.IndexOf('=')), action.Substring(action.IndexOf('=') + 1));
                else
                    ((ICommand)vm.GetType().GetProperty(action).GetValue(vm)).Execute(null);
                vm = PrintShown() ?? vm;
            }
            if (vm != null)
                foreach (var p in vm.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                    Console.WriteLine("  {0} = {1}", p.Name, Describe(vm, p));
            return 0;
        }

        /// <summary>
        /// A ViewModelEnum name asks the factory; a view model's class name with an optional argument, e.g.
        /// BelmeRa.Implementation.Backup.BackupMainViewModel(1), builds that view model as its opener's constructor call does.
        /// </summary>
        private static object CreateScreen(string screen)
        {
            if (!screen.Contains("."))
                return ViewModelSimulationFactory.GetInstance().GetViewModel((ViewModelEnum)Enum.Parse(typeof(ViewModelEnum), screen));
            string[] parts = screen.TrimEnd(')').Split('(');
            Type type = typeof(ViewModelSimulationFactory).Assembly.GetType(parts[0], true);
            object[] arguments = parts.Length > 1 ? new object[] { int.Parse(parts[1]) } : new object[0];
            return Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, arguments, null);
        }

        /// <summary>
        /// Prints the views shown since the last call and gives the view model of the last one.
        /// </summary>
        private static object PrintShown()
        {
            object last = null;
            lock (Shown)
            {
                foreach (var shown in Shown)
                {
                    object vm = shown.Item1.VM;
                    Console.WriteLine("{0} view: {1} ({2})", shown.Item2 ? "Main" : "Sub", shown.Item1.GetType().FullName,
                        vm == null ? "no VM" : vm.GetType().FullName);
                    last = vm ?? last;
                }
                Shown.Clear();
            }
            return last;
        }

        private static void SetProperty(object vm, string name, string text)
        {
            var property = vm.GetType().GetProperty(name);
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object value = type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type);
            property.SetValue(vm, value);
        }

        private static string Describe(object vm, System.Reflection.PropertyInfo p)
        {
            try
            {
                object value = p.GetValue(vm);
                return value == null ? "null" : value.ToString();
            }
            catch (Exception e)
            {
                return "(" + (e.InnerException ?? e).GetType().Name + ")";
            }
        }

        private static void AskMessageBox(string caption, MessageBoxButton buttons, DialogCallbackDelegate callback)
        {
            Console.WriteLine("Message box: {0} [{1}]", caption, buttons);
            Console.Write("Button (OK, Cancel, Yes, No): ");
            string answer = Console.ReadLine();
            var result = (MessageBoxResult)Enum.Parse(typeof(MessageBoxResult), string.IsNullOrEmpty(answer) ? "OK" : answer, true);
            if (callback != null)
                callback(result);
        }

        private static void AnswerDialog(object dialog)
        {
            var vm = dialog.GetType().GetProperty("VM") == null ? null : dialog.GetType().GetProperty("VM").GetValue(dialog);
            var scenarios = vm as ScenarioViewModel;
            if (scenarios != null)
            {
                for (int i = 0; i < scenarios.Scenarios.Count; i++)
                    Console.WriteLine("  {0}. {1}", i + 1, scenarios.Scenarios[i].Label);
                Console.Write("Scenario: ");
                int typed = int.Parse(Console.ReadLine()) - 1;
                for (int i = 0; i < scenarios.Scenarios.Count; i++)
                    scenarios.Scenarios[i].Checked = i == typed;
                scenarios.ApplyCommand.Execute(null);
                return;
            }
            var path = dialog.GetType().GetProperty("FullName");
            if (path != null)
            {
                Console.Write("Folder ({0}): ", dialog.GetType().Name);
                string answer = Console.ReadLine();
                path.SetValue(dialog, string.IsNullOrEmpty(answer) ? null : answer);
                return;
            }
            Console.WriteLine("Dialog {0} ({1}); press Enter to close", dialog.GetType().FullName, vm == null ? "no VM" : vm.GetType().FullName);
            Console.ReadLine();
            dialog.GetType().GetMethod("Close").Invoke(dialog, null);
        }
    }
}
