/*
 * Backs the cloud backup account settings screen. On construction it first shows a modal scenario
 * picker, and the chosen scenario fixes the proxy host, the proxy port and whether the proxy test
 * will report success. It then loads the profile and the exclusion list, overwrites the proxy
 * fields with the scenario values, and builds a fixed table that maps slider positions 25, 50, 75
 * and 100 to CPU allocation levels. Commands run a simulated proxy test on a background worker,
 * edit the sorted list of excluded extensions, and either save the profile or leave it before
 * returning to the main cloud view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using BelmeRa.Implementation.Scenarios;
using TranslateFrmk;
using STUICore.Backup.Cloud;
using System.Collections.ObjectModel;
using System.Threading;
using STUIMvvmCommon.Service;
using System.Windows.Controls;
using STUIViews.Backup.CloudBackup;
using STUIViews.Scenario;

namespace BelmeRa.Implementation.Backup.CloudBackup.UserAccount
{
    public class CloudBackupUserAccountSettingsViewModel : ViewModelBase
    {
        #region attributes

        /// <summary>
        /// Holds the slider-position-to-level table built in Init. Both directions of
        /// IntCloudCPUAllocation read it, so they need Init to have run first.
        /// </summary>
        private Dictionary<int, CloudBackupCPUAllocation> _CloudCPUAllocationList;

        #endregion

        #region properties
        public ICommand ValidateCommand
        {
            get;
            private set;
        }

        public ICommand CancelCommand
        {
            get;
            private set;
        }

        public ICommand TestProxyCommand
        {
            get;
            private set;
        }

        public ICommand AddExtensionCommand
        {
            get;
            set;
        }

        public ICommand RemoveExtensionCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the scenario picked in the modal dialog at construction. Its Action value drives
        /// InitScenar.
        /// </summary>
        readonly Scenario _scenar;
        /// <summary>
        /// Set by InitScenar and read on the worker thread in bgtestProxy_DoWork, so it alone
        /// decides the outcome of the proxy test. An Action outside 1 to 3 leaves it at its default
        /// of false.
        /// </summary>
        private bool ProxyResultTestSucceed;

        public Dictionary<int, CloudBackupCPUAllocation> CloudCPUAllocationList
        {
            get
            {
                return _CloudCPUAllocationList;
            }
            set
            {
                _CloudCPUAllocationList = value;
                OnPropertyChanged("CloudCPUAllocationList");
            }
        }

        public CloudProfileInfo CurrentCloudProfileInfo
        {
            get;
            private set;
        }

        public CLoudExcludeInfo CurrentExcludeProfileInfo
        {
            get;
            private set;
        }

        public ObservableCollection<STUIMvvmCommon.ViewModel.ProcessInfo> ProcessInfos
        {
            get;
            set;
        }

        public string TemporaryExtension
        {
            get;
            set;
        }

        /// <summary>
        /// Maps the profile's string flag to a bool. Only the exact string "1" reads as true, so
        /// "0", null or any other text reads as false. The setter always writes back "1" or "0".
        /// </summary>
        public bool bEnableBrowser
        {
            get
            {
                return string.Compare(CurrentCloudProfileInfo.EnableBrowser, "1") == 0;
            }
            set
            {
                CurrentCloudProfileInfo.EnableBrowser = value ? "1" : "0";
                OnPropertyChanged("bEnableBrowser");
            }
        }

        /// <summary>
        /// Converts between the slider's numeric position and the profile's allocation level. The
        /// getter scans the table for the current level, so Medium gives 75, and a level absent
        /// from the table falls back to 25. The setter looks up the key, so 50 gives Low, while an
        /// off-table value such as 30 stores VeryLow.
        /// </summary>
        public int IntCloudCPUAllocation
        {
            get
            {
                int intres = 25;
                foreach (KeyValuePair<int, CloudBackupCPUAllocation> p in CloudCPUAllocationList)
                {
                    if (p.Value == CurrentCloudProfileInfo.CloudCPUAllocation)
                    {
                        intres = p.Key;
                        break;
                    }
                }

                return intres;
            }
            set
            {
                CloudBackupCPUAllocation allocation;                

                if (!CloudCPUAllocationList.TryGetValue(value, out allocation))
                {
                    //Valeur par défaut
                    CurrentCloudProfileInfo.CloudCPUAllocation = CloudBackupCPUAllocation.VeryLow;
                }
                else
                {
                    CurrentCloudProfileInfo.CloudCPUAllocation = allocation;
                }
                OnPropertyChanged("IntCloudCPUAllocation");
            }
        }

        /// <summary>
        /// The Action codes 1, 2 and 3 here must match the cases in InitScenar. Only the first
        /// entry starts checked.
        /// </summary>
        List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
                                     {
                                         new Scenario() { Action = 1, Checked = true, Label = "Default" },
                                         new Scenario() { Action = 2, Checked = false, Label = "User uses a proxy (Test Succeed)" },
                                         new Scenario() { Action = 3, Checked = false, Label = "User uses a proxy (Test Failed)" },
                                     };
        }

        /// <summary>
        /// Case 1 clears the proxy and makes the test pass. Case 2 sets host "MyProxy" on port 8080
        /// with a passing test, and case 3 uses the same proxy with a failing test. Any other code
        /// leaves both proxy strings empty.
        /// </summary>
        private void InitScenar(int ActionType)
        {
            switch (ActionType)
            {
                case 1:
                    ScenarProxyHost = string.Empty;
                    ScenarProxyPort = string.Empty;
                    ProxyResultTestSucceed = true;
                    break;
                case 2:
                    ScenarProxyHost = "MyProxy";
                    ScenarProxyPort = "8080";
                    ProxyResultTestSucceed = true;
                    break;
                case 3:
                    ScenarProxyHost = "MyProxy";
                    ScenarProxyPort = "8080";
                    ProxyResultTestSucceed = false;
                    break;
            }

        }
        /// <summary>
        /// Filled by InitScenar and copied into the profile by UpdateDefaultProxySettings, so
        /// InitScenar must run before Init.
        /// </summary>
        string ScenarProxyHost = string.Empty;
        string ScenarProxyPort = string.Empty;

        #endregion

        #region methods

        #region constructor
        public CloudBackupUserAccountSettingsViewModel()
        {
            // ShowDialog blocks until the picker closes. RequestClose is wired to close the view,
            // so the scenario is read only after the user has finished choosing.
            ScenarioViewModel svm = new ScenarioViewModel();
            
            {
                ScenariosMainView view = new ScenariosMainView();
                svm.RequestClose += new EventHandler((x, y) => view.Close());
                svm.Scenarios = ConstructScenarios();

                view.VM = svm;
                view.ShowDialog();
            }
            _scenar = svm.Scenario;
            
            // The order matters. InitScenar sets the proxy strings and the test flag, and Init
            // then loads the profile and overwrites its proxy fields with those strings.
            InitScenar(_scenar.Action);

            this.InitCommand();

            this.Init();
        }

        /// <summary>
        /// Every CanExecute callback returns true, so all five commands are always enabled.
        /// </summary>
        private void InitCommand()
        {
            ValidateCommand = new DelegateCommand<object>(this.Validate, OnCanValidate);
            CancelCommand = new DelegateCommand<object>(this.Cancel, OnCanCancel);
            TestProxyCommand = new DelegateCommand<object>(this.TestProxy, OnCanTestProxy);
            AddExtensionCommand = new DelegateCommand<object>(this.AddExtension, OnCanAddExtension);
            RemoveExtensionCommand = new DelegateCommand<object>(this.RemoveExtension, OnCanRemoveExtension);
        }

        private void Init()
        {
            // The profile is loaded before UpdateDefaultProxySettings, so any stored proxy host
            // and port are replaced by the scenario values.
            CurrentCloudProfileInfo = CloudProfileManagement.LoadProfileInfo();

            UpdateDefaultProxySettings();
            CurrentExcludeProfileInfo = CLoudExcludeInfo.GetExcludeInfo();

            // The keys match MinBackupCPUAllocation, MaximumBackupCPUAllocation and FrequencyStep
            // (25 to 100 in steps of 25), so every slider stop has an entry.
            CloudCPUAllocationList = new Dictionary<int, CloudBackupCPUAllocation>()
                                         {
                                             {25, CloudBackupCPUAllocation.VeryLow},
                                             {50, CloudBackupCPUAllocation.Low},
                                             {75, CloudBackupCPUAllocation.Medium},
                                             {100, CloudBackupCPUAllocation.High},
                                         };

            ProcessInfos =
                new ObservableCollection<STUIMvvmCommon.ViewModel.ProcessInfo>();

            // TestProxy and its completion handler address ProcessInfos[0], so this single entry
            // must exist before either runs.
            ProcessInfos.Add(new ProcessInfo() { Description = GenericTranslateManager.Instance.getValueByKey("IDS_RDIS_042"), State = STUIMvvmCommon.ViewModel.ProcessControlState.nonselected });
        }

        #endregion

        #region bounds

        public int MaximumBackupCPUAllocation
        {
            get
            {
                return 100;
            }
        }

        public int MinBackupCPUAllocation
        {
            get
            {
                return 25;
            }
        }

        public int FrequencyStep
        {
            get
            {
                return 25;
            }
        }
        #endregion

        /// <summary>
        /// Drives the progress indicator. TestProxy sets it to true, and the completion handler
        /// sets it back to false.
        /// </summary>
        bool _VisibleProgress;

        public bool VisibleProgress
        {
            get
            {
                return _VisibleProgress;
            }
            set
            {
                _VisibleProgress = value;
                OnPropertyChanged("VisibleProgress");
            }
        }

        #region aux

        //Mettre à jour les paramètres de proxy par défaut
        private void UpdateDefaultProxySettings()
        {
            // Any exception from these assignments is swallowed, and the profile then keeps
            // whatever proxy values it had when loaded.
            try
            {
                CurrentCloudProfileInfo.ProxyHost = ScenarProxyHost;
                CurrentCloudProfileInfo.ProxyPort = ScenarProxyPort;
            }
            catch
            {
                //Rien
            }
        }

        #endregion

        #region "Parameter controls"
        //Commands relevant to controlling teh different actions on this view model

        /// <summary>
        /// Tester le proxy
        /// </summary>
        /// <param name="o"></param>
        private void TestProxy(object o)
        {
            // DoWork runs on a pool thread. RunWorkerCompleted is raised back on the thread that
            // started the worker, so the handler may touch bound state and show a message box. The
            // worker is never cancelled, even though cancellation is enabled.
            BackgroundWorker bgtestProxy = new BackgroundWorker();
            bgtestProxy.WorkerSupportsCancellation = true;
            bgtestProxy.DoWork += new DoWorkEventHandler(bgtestProxy_DoWork);
            bgtestProxy.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgtestProxy_RunWorkerCompleted);
            bgtestProxy.RunWorkerAsync(o);
            VisibleProgress = true;

            // Marks the test step as in progress. The completion handler moves it to ok or back to
            // nonselected.
            ProcessInfos[0].State = STUIMvvmCommon.ViewModel.ProcessControlState.selected;
        }

        private void bgtestProxy_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string toTell = string.Empty;

            if (e.Error != null)
            {
                ProcessInfos[0].State = STUIMvvmCommon.ViewModel.ProcessControlState.nonselected;
                toTell = "An error occured";
            }
            else if (e.Result != null && e.Result is bool)
            {
                if ((bool)e.Result)
                {
                    ProcessInfos[0].State = STUIMvvmCommon.ViewModel.ProcessControlState.ok;
                    toTell = "Proxy settings are OK!";
                }
                else
                {
                    ProcessInfos[0].State = STUIMvvmCommon.ViewModel.ProcessControlState.nonselected;
                    toTell = "Incorrect proxy settings!";
                }
            }

            // If e.Error is null and Result is not a bool, toTell stays empty and an empty message
            // box is still shown.
            VisibleProgress = false;
            ViewModelSimulationFactory.ShowMessageBox(toTell, MessageBoxButton.OK, null);
        }

        void bgtestProxy_DoWork(object sender, DoWorkEventArgs e)
        {
            // Waits one second, then returns the scenario flag as a bool. The completion handler
            // therefore always reaches the success or failure branch unless an exception occurs.
            Thread.Sleep(1000);

            e.Result = ProxyResultTestSucceed;
        }

        static bool OnCanTestProxy(object o)
        {
            return true;
        }

        private void RemoveExtension(object o)
        {
            // A non-string or empty parameter is ignored. List.Remove is case-sensitive and drops
            // only the first match.
            string extRemove = o as string;
            if (!string.IsNullOrEmpty(extRemove))
            {
                CurrentExcludeProfileInfo.ListExcludedExtensions.Remove(extRemove);
                // Replaces the list with a newly sorted instance instead of sorting it in place.
                CurrentExcludeProfileInfo.ListExcludedExtensions =
                    CurrentExcludeProfileInfo.ListExcludedExtensions.AsParallel().OrderBy(x => x).ToList();
            }
        }

        private void AddExtension(object o)
        {
            if (!string.IsNullOrEmpty(TemporaryExtension))
            {
                string res;

                // Strips every dot, not just a leading one, so ".tmp" becomes "tmp" and "a.b"
                // becomes "ab". Input made only of dots ends up empty and is skipped.
                string extension = TemporaryExtension.Replace(".", string.Empty);

                if (!string.IsNullOrEmpty(extension))
                {

                    // The comparison ignores case, as file extensions do, so "TMP" is skipped
                    // when "tmp" is already kept.
                    res =
                        CurrentExcludeProfileInfo.ListExcludedExtensions.Where(x => string.Equals(x, extension, StringComparison.OrdinalIgnoreCase)).
                            FirstOrDefault();

                    if (string.IsNullOrEmpty(res))
                    {
                        CurrentExcludeProfileInfo.ListExcludedExtensions.Add(extension);
                        // Keeps the list in sorted order after each addition, in the same way as
                        // RemoveExtension.
                        CurrentExcludeProfileInfo.ListExcludedExtensions =
                            CurrentExcludeProfileInfo.ListExcludedExtensions.AsParallel().OrderBy(x => x).ToList();

                    }
                }
            }

            // The input box is cleared whether or not anything was added. TemporaryExtension is an
            // auto-property and raises no notification itself, so the change is announced by hand.
            TemporaryExtension = string.Empty;

            OnPropertyChanged("TemporaryExtension");
        }

        private static bool OnCanAddExtension(object o)
        {
            return true;
        }

        private static bool OnCanRemoveExtension(object o)
        {
            return true;
        }

        #endregion "installation controls"

        /// <summary>
        /// Cancel and Validate each build a new main view model and switch to it; only Validate
        /// saves the edited profile.
        /// </summary>
        private void Cancel(object o)
        {
            CloudBackupMainView view = new CloudBackupMainView();
            view.VM = new CloudBackupMainViewModel();
            ViewBase.ChangeSubView(view, true);
        }

        /// <summary>
        /// The profile is saved before the view switch, so the edits persist even though this view
        /// model is then left behind.
        /// </summary>
        void Validate(object o)
        {
            /* Retourner à la vue principale du cloud */
            CloudProfileManagement.SaveProfileInfo(CurrentCloudProfileInfo);
            //Forcer l'inité du viewmodel principal du cloud
            CloudBackupMainView view = new CloudBackupMainView();
            view.VM = new CloudBackupMainViewModel();//Force le rafraichissement des données
            ViewBase.ChangeSubView(view, true);
        }

        private static bool OnCanValidate(object o)
        {
            return true;
        }

        private static bool OnCanCancel(object o)
        {
            return true;
        }
        #endregion
    }
}
