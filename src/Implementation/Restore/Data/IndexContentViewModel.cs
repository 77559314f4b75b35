using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using TranslateFrmk;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STDataManagementLogic.ViewModels;
using STCommonData.MVVMPatterns;
using System.Collections.ObjectModel;
using System;
using BelmeRa.Implementation.Scenarios;
using STUIComponents.SelectiveRecovery;
using STUIViews;

namespace BelmeRa.Implementation.Restore.Data
{
    /// <summary>
    /// Index-based restore: in test mode it first asks for a network scenario, then searches the
    /// index.
    /// </summary>
    internal class IndexContentViewModel : ViewModelBase
    {
        private VMDataIndexManager _vmIndexManagement;
        /// <summary>
        /// Scenario action 1 means the network is up and 2 means it is down, as set in
        /// ConstructScenarios.
        /// </summary>
        Scenario scenar;
        Visibility showNetworkMsg;
        string backLabel;

        /// <summary>
        /// This collection is never filled or read in this class.
        /// </summary>
        private Collection<MVVMTreeViewItemBase> tmpSelectRestItem = new Collection<MVVMTreeViewItemBase>();


        public VMDataIndexManager VMIndexManagement
        {
            get { return _vmIndexManagement; }
            set
            {
                _vmIndexManagement = value;
                OnPropertyChanged("VMIndexManagement");
            }

        }


        /// <summary>
        /// Gets or sets the command used to validate the content selection.
        /// </summary>
        /// <value>The validation command.</value>
        public ICommand ValidateContentSelectionCommand { get; set; }

        /// <summary>
        /// Gets or sets the command used to cancel the content selection.
        /// </summary>
        /// <value>The cancellation command.</value>
        public ICommand CancelContentSelectionCommand { get; set; }

        /// <summary>
        /// Gets or sets the command used to bind to the "Back" button.
        /// </summary>
        /// <value>The back command.</value>
        public ICommand OpenBackCommand { get; set; }

        /// <summary>
        /// These properties are never set in this class, so they stay false.
        /// </summary>
        public bool LocalNetWorkIsAvaible { get; private set; }

        public bool OnlineNetWorkIsAvaible { get; private set; }


        public Visibility ShowNetworkMsg
        {
            get
            {
                return showNetworkMsg;
            }
            set
            {
                if (showNetworkMsg == value) return;
                showNetworkMsg = value;
                OnPropertyChanged("ShowNetworkMsg");
            }
        }
        /// <summary>
        /// Constructs the list of test scenarios.
        /// </summary>
        public List<Scenario> ConstructScenarios()
        {

            // "Network ok" is checked first so it acts as the default scenario.
            return new List<Scenario>()
            {
                new Scenario {Action = 1, Checked = true, Label = "Network ok"},
                new Scenario {Action = 2, Checked = false, Label = "Network ko"}
            };
        }

        public string BackLabel
        {
            get
            {
                // The getter always returns the translated text, so a value given to the setter
                // only raises the change notification.
                return GenericTranslateManager.GetInstance().getValueByKey("IDS_DS_005");
            }
            set
            {
                backLabel = value;
                OnPropertyChanged("BackLabel");
            }
        }
        public IndexContentViewModel()
        {

            // ShowDialog is modal, so the constructor waits here until the scenario dialog closes.
            ScenarioViewModel vm;
            {
                vm = new ScenarioViewModel();
                var dlg = new STUIViews.Scenario.ScenariosMainView();
                vm.RequestClose += delegate { dlg.Close(); };
                vm.Scenarios = ConstructScenarios();
                dlg.VM = vm;

                dlg.ShowDialog();
            }

            // This assumes the dialog leaves a scenario selected. If vm.Scenario is null, the next
            // check throws.
            this.scenar = vm.Scenario;


            // Only the "Network ko" scenario shows the network message. Every other action hides
            // it.
            if (scenar.Action == 2)
            {
                ShowNetworkMsg = Visibility.Visible;
            }
            else
            {
                ShowNetworkMsg = Visibility.Collapsed;
            }
            ValidateContentSelectionCommand = new DelegateCommand<object>(ValidateContentSelection, OnCanValidateContentSelection);
            CancelContentSelectionCommand = new DelegateCommand<object>(CancelContentSelection, OnCanCancelContentSelection);
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
          
            // A null filter searches without a file-name constraint.
            StartSearchRequest(null); 
        }

        /// <summary>
        /// Searches with the file filter and reconstructs the current list of predefined searches.
        /// </summary>
        /// <param name="filterRequest">The user specified search file filter.</param>
        public void StartSearchRequest(
            string filterRequest)
        {
            // A new manager is built on each search, so results from earlier searches are dropped.
            VMIndexManagement = new VMDataIndexManager();

            // Null or empty input leaves the default query as it is.
            if (!string.IsNullOrEmpty(filterRequest))
                VMIndexManagement.SearchRoot.Query.FileNameConstraint = filterRequest;   

           VMIndexManagement.SearchRoot.RequestSearch();
        }


        /// <summary>
        /// Method called when we validate content selection
        /// 
        /// </summary>
        /// <param name="o">Object passed from the command</param>
        /// <see cref="ICommand"/>
        private void ValidateContentSelection(object o)
        {
            // The settings screen gets a new, empty profile, so nothing chosen in the index view
            // is passed on.
            ViewBase.ChangeMainView(new DataRestoreSettings { VM = new DataRestoreSettingsViewModel(new FileRestorationProfile()) }, true);
        }

        private static bool OnCanValidateContentSelection(object o)
        {
            return true;
        }

        /// <summary>
        /// Method called when we cancel content selection
        /// We go back to home
        /// </summary>
        /// <param name="o">Object passed from the command</param>
        /// <see cref="ICommand"/>
        private void CancelContentSelection(object o)
        {
            ViewBase.ChangeMainView(new STUIViews.Home { VM = new HomeViewModel() }, true);
        }


        private static bool OnCanCancelContentSelection(object o)
        {
            return true;
        }

        /// <summary>
        /// Goes back to home
        /// </summary>
        /// <param name="o"></param>
        private void OpenBack(object o)
        {
            ViewBase.ChangeMainView(new STUIViews.Home { VM = new HomeViewModel() }, true);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }
    }
}
