/*
 * Lets the user pick one of several scenarios and then close the dialog. The chosen item is held
 * in Scenario, and ApplyScenario replaces it with the first checked item before asking to close.
 */
using System;
using System.Collections.Generic;
using STUIMvvmCommon.ViewModel;

namespace BelmeRa.Implementation.Scenarios
{
    public class Scenario
    {
        public int Action { get; set; }
        public string Label { get; set; }
        public bool Checked { get; set; }
    }

    public class ScenarioViewModel : ViewModelBase
    {
        private List<Scenario> _scenarios;
        public List<Scenario> Scenarios 
        {
            get
            {
                return _scenarios;
            }

            set
            {
                _scenarios = value;
                // Assigning the list also makes its first element the current Scenario, so an
                // empty list throws ArgumentOutOfRangeException and a null list throws
                // NullReferenceException.
                Scenario = value[0];
            }
        }

        public Scenario Scenario { set; get; }

        public System.Windows.Input.ICommand ApplyCommand { get; set; }

        public ScenarioViewModel()
        {
            ApplyCommand = new DelegateCommand<object>(ApplyScenario, CanApply);
        }

        private void ApplyScenario(object o)
        {
            if (Scenarios != null)
            {
                foreach (Scenario s in Scenarios)
                {
                    // The first checked entry wins; if none is checked, Scenario keeps its earlier
                    // value, which is the first element unless it was changed since.
                    if (s.Checked == true)
                    {
                        Scenario = s;
                        break;
                    }
                }
            }
            OnRequestClose(o);
        }

        private static bool CanApply(object o)
        {
            return true;
        }
    }
}
