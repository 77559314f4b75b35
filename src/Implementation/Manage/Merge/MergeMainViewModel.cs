/*
 * Entry page of the merge feature: before the page is shown, its constructor opens a modal
 * scenario dialog and uses the chosen scenario's Action to set IsDeletionAllowed and, for some
 * actions, show a message. From there the process command swaps the sub-view to the merge progress
 * page, whose own constructor opens a second scenario dialog.
 */
using System.Windows.Input;
using STUIMvvmCommon.ViewModel;
using STUIViews.Manage.Merge;
using STUIViews.Manage.Quotas;
using System.Collections.Generic;
using System.Windows;
using BelmeRa.Implementation.Scenarios;
using STUIViews.Scenario;

using STUIMvvmCommon.View;

namespace BelmeRa.Implementation.Manage.Merge
{
	public class MergeMainViewModel : ViewModelBase
	{
        private readonly Scenario _scenar;
        private bool _isDeletionAllowed;
		public ICommand OpenProcessPageCommand { get; set; }
        private bool _isDetecting;

        public bool IsDeletionAllowed
        {
            get { return _isDeletionAllowed; } set { _isDeletionAllowed = value; OnPropertyChanged("IsDeletionAllowed"); }
        }
        public bool IsDetecting
        {
            get { return _isDetecting; }
            set { _isDetecting = value; OnPropertyChanged("IsDetecting"); }
        }

        /// <summary>
        /// Actions 1 to 3 are the codes the constructor branches on; the first entry starts
        /// checked.
        /// </summary>
        private List<Scenario> ConstructScenarios1()
        {
           return new List<Scenario>
                                  {new Scenario { Action = 1, Checked = true, Label = "All good" },
				                  new Scenario { Action = 2, Checked = false, Label = "Repo location is missing" },
                                  new Scenario { Action = 3, Checked = false, Label = "No FSB" }
				                  };
		}

        public MergeMainViewModel()
        {
            IsDetecting = false;
            OpenProcessPageCommand = new DelegateCommand<object>(OpenProcessPage, OnCanOpenProcessPage);

            var scenarioVm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            scenarioVm.RequestClose += (e, o) => view.Close();
            scenarioVm.Scenarios = ConstructScenarios1();
            view.VM = scenarioVm;
            // ShowDialog blocks until RequestClose closes the window, so _scenar is read only
            // after the user has picked, and creating this view model waits on that dialog.
            view.ShowDialog();
		    _scenar = scenarioVm.Scenario;

            IsDeletionAllowed = true;
            // Action 3 is checked first and returns, so only the no-backup message is shown and
            // deletion stays off; action 2 turns deletion off with a translated message, and
            // action 1 keeps it on.
            if (_scenar.Action == 3)
            {
                IsDeletionAllowed = false;
                ViewModelSimulationFactory.ShowMessageBox("There is no Full System Backup to archive", STUIMvvmCommon.Service.MessageBoxButton.OK, null);
                return;
            }
                
            if (_scenar.Action == 2)
            {
                IsDeletionAllowed = false;
                ViewModelSimulationFactory.ShowMessageBox(TranslateFrmk.GenericTranslateManager.GetInstance().getValueByKey("IDS_CONS_054"), STUIMvvmCommon.Service.MessageBoxButton.OK, null);
            }
        }

		private void OpenProcessPage(object o)
		{
			var newSubView = new MergeProcessView
								{
									VM = new MergeProcessViewModel()
								};
			ViewBase.ChangeSubView(newSubView);
		}

		private static bool OnCanOpenProcessPage(object o)
		{
			return true;
		}
	}
}
