/*
 * Sets up the archive page from a scenario chosen in a modal dialog while the view model is built.
 * "All good" leaves deletion allowed. "Repo location is missing" and "No FSB" turn deletion off
 * and show a translated message. The process command opens the drive-selection sub-view, whose
 * view model starts its drive scan as soon as it is created.
 */
using System.Collections.Generic;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Common.Burning;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using TranslateFrmk;

namespace BelmeRa.Implementation.Manage.Archive
{
    public class ArchiveMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Readonly, so it is set once in the constructor from the dialog's result and never
        /// replaced.
        /// </summary>
        private readonly Scenario _scenar;
        private bool _isDeletionAllowed;
        /// <summary>
        /// Set to false in the constructor and not changed anywhere in this class.
        /// </summary>
        private bool _isDetecting;

        public System.Windows.Input.ICommand OpenProcessPageCommand { get; set; }

        public bool IsDeletionAllowed
        {
            get { return _isDeletionAllowed; }
            set
            {
                _isDeletionAllowed = value;
                OnPropertyChanged("IsDeletionAllowed");
            }
        }

        public bool IsDetecting
        {
            get { return _isDetecting; }
            set
            {
                _isDetecting = value;
                OnPropertyChanged("IsDetecting");
            }
        }

        private List<Scenario> ConstructScenarios1()
        {
            return new List<Scenario>
                {
                       new Scenario {Action = 1, Checked = true,  Label="All good"},
                       new Scenario {Action = 2, Checked = false, Label="Repo location is missing"},
                       new Scenario {Action = 3, Checked = false, Label="No FSB"}
                };
        }

        public ArchiveMainViewModel()
        {
            IsDetecting = false;
            OpenProcessPageCommand = new DelegateCommand<object>(OpenProcessPage, OnCanOpenProcessPage);
            {
                var scenarioVm = new ScenarioViewModel();
                var view = new ScenariosMainView();
                scenarioVm.RequestClose += (e, o) => view.Close();
                scenarioVm.Scenarios = ConstructScenarios1();
                view.VM = scenarioVm;
                view.ShowDialog();
                _scenar = scenarioVm.Scenario;
            }

            // Deletion is allowed by default, and only scenarios 2 and 3 turn it off. Example:
            // Action 3 sets IsDeletionAllowed to false and shows IDS_ERR_010, while Action 1 skips
            // both branches and deletion stays allowed.
            IsDeletionAllowed = true;
            if (_scenar.Action == 3)
            {
                IsDeletionAllowed = false;
                ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.GetInstance().getValueByKey("IDS_ERR_010"), MessageBoxButton.OK, null);
            }
            else if (_scenar.Action == 2)
            {
                IsDeletionAllowed = false;
                ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.GetInstance().getValueByKey("IDS_CONS_054"), MessageBoxButton.OK, null);
            }
        }


        /// <summary>
        /// Building DriveSelectionViewModel immediately starts its background drive scan, before
        /// the sub-view is swapped in.
        /// </summary>
        private void OpenProcessPage(object o)
        {
            var sv = new DriveSelectionView();
            sv.VM = new DriveSelectionViewModel();
            ViewBase.ChangeSubView(sv, false);
        }

        /// <summary>
        /// Always true, so the process page can be opened even when deletion is not allowed.
        /// </summary>
        static bool OnCanOpenProcessPage(object o)
        {
            return true;
        }
    }
}
