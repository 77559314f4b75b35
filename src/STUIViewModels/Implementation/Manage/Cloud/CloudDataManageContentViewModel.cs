/*
 * Shows the cloud backup index as a tree, lets the user check items, and deletes cloud file
 * versions in two ways. Construction makes sure the context holds a server URL, initialises the
 * cloud profile context, and starts an unfiltered search through a new VMDataIndexManager. A
 * single tree item can be deleted on a BackgroundWorker that removes each of its file versions
 * through OLAccountManager and then refreshes the item's parent. A confirmed bulk delete sets
 * startDelete and asks the index manager to build its delete list; the resulting DeleteList change
 * notification then switches to the delete process view. The checkedItems collection, fed by the
 * check and uncheck commands, drives EnableNextStep.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Input;
using System.Windows.Controls;

using STUICore.Logging;
using STUIMvvmCommon.ViewModel;
using STUIViews.Manage;
using STUIViews.Manage.Cloud;
using STCommonData.Context;
using STUICore.Backup.Cloud;
using STDataManagementLogic.ViewModels;
using STOLIndexManagement;

using STCommonData.MVVMPatterns;
using STUIMvvmCommon.View;


namespace STUIViewModels.Implementation.Manage.Cloud
{
    public class CloudDataManageContentViewModel : ViewModelBase
    {
        #region Private Members
        /// <summary>
        /// Replaced by every StartSearchRequest call; the handlers and EnableNextStep read
        /// whichever instance is current.
        /// </summary>
        private VMDataIndexManager viewModelDataIndexManager;
        /// <summary>
        /// False until the user answers Yes in GoToDeleteProcess; VmIndexManagementPropertyChanged
        /// ignores DeleteList changes while it is false.
        /// </summary>
        private bool startDelete;
        /// <summary>
        /// Read only by GoBack: null or CloudMainViewModel navigates back, and any other type makes
        /// GoBack do nothing. The parameterless constructor leaves it null.
        /// </summary>
        private Type caller;

        /// <summary>
        /// Collection&lt;T&gt; keeps duplicates, so an item checked twice is held twice, and one
        /// uncheck removes only one copy.
        /// </summary>
        private Collection<MVVMTreeViewItemBase>
                                                checkedItems;
        #endregion
//------------------------------------------------------------

        #region constructor
        /// <summary>
        /// Creates a new instance of <see cref="CloudDataManageContentViewModel"/> class.
        /// </summary>
        public CloudDataManageContentViewModel()
        {
            // Both constructors run InitCommonComponent before InitTreeview, so the commands and
            // checkedItems exist before the first search is requested.
            InitCommonComponent();
            InitTreeview();
        }

        public CloudDataManageContentViewModel(Type targetCaller)
        {
            Caller = targetCaller;
            InitCommonComponent();
            InitTreeview();
        }

        #endregion
        //------------------------------------------------------------

        #region public Command Interface
        public ICommand DeleteSelectItemCommand 
        { 
          get; 
          private set;
        }

        public ICommand OpenBackCommand 
        { 
          get;
          private set;
        }

        public ICommand GoBackCommand 
        { 
          get;
          private set;
        }

        public ICommand IsCheckedCommand 
        { 
          get;
          private set;
        }

        public ICommand IsUnCheckedCommand 
        { 
          get;
          private set;
        }

        public ICommand ValidateContentSelectionCommand 
        { 
          get;
          private set;
        }

        #endregion
        //------------------------------------------------------------
        #region Public Properties

        /// <summary>
        /// Gets or sets the data index manager.
        /// </summary>
        public VMDataIndexManager VMIndexManagement
        {
            get
            {
                return viewModelDataIndexManager;
            }
            set
            {
                viewModelDataIndexManager = value;
                OnPropertyChanged("VMIndexManagement");
            }
        }

        /// <summary>
        /// Gets or sets the caller.
        /// </summary>
        public Type Caller
        {
            get
            {
                return caller;
            }
            // Unlike VMIndexManagement, this setter raises no change notification.
            set
            {
                caller = value;
            }
        }

        /// <summary>
        /// Gets EnableNextStep.
        /// </summary>
        public bool EnableNextStep
        {
            // Computed on each read with no backing field, so OpenIsChecked and OpenIsUnChecked
            // raise EnableNextStep themselves. Example: checking two items gives Count 2 and true;
            // unchecking both gives Count 0 and false.
            get
            {
                return (viewModelDataIndexManager != null && 
                        checkedItems != null && 
                        checkedItems.Count > 0);
            }
        }
        #endregion
        //------------------------------------------------------------

        #region public method

        /// <summary>
        /// Start search giving a filter.
        /// </summary>
        /// <param name="filterRequest">Gets the filter.</param>
        public void StartSearchRequest(string filterRequest)
        {
            // Each call builds a fresh manager for CloudFile targets and subscribes to it, so
            // results come from a new search rather than from filtering the previous one.
            VMIndexManagement = new VMDataIndexManager(ManageTargetType.CloudFile);

            // A null or empty filter leaves the new query's file name constraint as the manager
            // created it.
            if (!String.IsNullOrEmpty(filterRequest))
            {
                VMIndexManagement.SearchRoot.Query.FileNameConstraint = filterRequest;
            }
            // Subscribed before RequestSearch so that notifications raised by the search reach the
            // handler.
            VMIndexManagement.PropertyChanged += VmIndexManagementPropertyChanged;
            VMIndexManagement.SearchRoot.RequestSearch();
        }
        #endregion
        //------------------------------------------------------------

        #region private method

        private static void OpenBack(object o)
        {
            // Replaces the main view with a new Home screen; the method is static because it uses
            // no instance state.
            STUIViews.Home home = new STUIViews.Home { VM = new BelmeRa.Implementation.HomeViewModel() };
            STUIMvvmCommon.View.ViewBase.ChangeMainView(home, true);
        }

        private static bool OnCanOpenIsChecked(object o)
        {
            return true;
        }

        private static bool OnCanOpenIsUnChecked(object o)
        {
            return true;
        }

        private void InitCommonComponent()
        {
            startDelete = false;

            // Commands creation.
            DeleteSelectItemCommand = new DelegateCommand<object>(DeleteSelectItem);
            ValidateContentSelectionCommand = new DelegateCommand<object>(ValidateContentSelection);
            OpenBackCommand = new DelegateCommand<object>(OpenBack);
            GoBackCommand = new DelegateCommand<object>(GoBack);

            IsCheckedCommand = new DelegateCommand<object>(OpenIsChecked, OnCanOpenIsChecked);
            IsUnCheckedCommand = new DelegateCommand<object>(OpenIsUnChecked, OnCanOpenIsUnChecked);

            checkedItems = new Collection<MVVMTreeViewItemBase>();
        }

        private void InitTreeview()
        {
            string serverUrl;
            // A missing key leaves serverUrl null, so the IsNullOrEmpty test below treats an
            // absent entry and an empty one alike.
            WorkContext.Instance.ContextSettings.TryGetValue("OLServerURL", out serverUrl);
            if (String.IsNullOrEmpty(serverUrl))
            {
                if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["OnlineBackupDefaultServerURL"]))
                {
                    // The default is set only when the key has no non-empty value.
                    WorkContext.Instance.ContextSettings["OLServerURL"] = ConfigurationManager.AppSettings["OnlineBackupDefaultServerURL"];
                }
                else
                {
                    // Nothing is written to the context in this case, and construction still goes
                    // on to InitContext and the search.
                    UILoger.Log("Unable to find default URL for online backup remote server");
                }
            }

            CloudProfileManagement.InitContext();
            // An empty filter means StartSearchRequest leaves the file name constraint untouched.
            StartSearchRequest(string.Empty);
        }

        private void VmIndexManagementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Navigates only when the property is DeleteList and startDelete is true. The delete
            // view model receives DeleteListFileAndFolder as it stands at that notification.
            if ((e.PropertyName == "DeleteList") && (startDelete))
            {
                // Go to the delete process view.
                CloudDeleteFileProcessView cloudDeleteFileProcessView = new CloudDeleteFileProcessView
                {
                    VM = new CloudDeleteFileProcessViewModel(VMIndexManagement.DeleteListFileAndFolder)
                };

                STUIMvvmCommon.View.ViewBase.ChangeMainView(cloudDeleteFileProcessView, true);
            }
        }

        private void DeleteSelectItem(object targetItem)
        {
            // Any argument that is not a VMSavedItemTreeViewItem, including null, is ignored and
            // no worker starts.
            VMSavedItemTreeViewItem itemDeleted = targetItem as VMSavedItemTreeViewItem;
            if (itemDeleted != null)
            {
                // A new worker is created per call, so several deletions can run at once. DoWork
                // runs on a thread-pool thread, and RunWorkerCompleted goes through the
                // synchronization context captured by RunWorkerAsync, which on the UI thread puts
                // the refresh back there.
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += BgDeleteFileListDoWork;
                backgroundWorker.RunWorkerCompleted += BgDeleteFileListRunWorkerCompleted;
                backgroundWorker.WorkerSupportsCancellation = true;

                // The item is passed as the argument and echoed back as the result so that the
                // completion handler knows which parent to refresh.
                backgroundWorker.RunWorkerAsync(itemDeleted);
            }
        }

    

        private void BgDeleteFileListRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If DoWork threw, reading e.Result would rethrow the exception, so the tree is
            // refreshed only after a successful run.
            VMSavedItemTreeViewItem itemDeleted = e.Error == null ? e.Result as VMSavedItemTreeViewItem : null;
            if (itemDeleted != null)
            {
                VMIndexManagement.RefreshParentChildren(itemDeleted);
            }
        }

        private void BgDeleteFileListDoWork(object sender, DoWorkEventArgs e)
        {
            VMSavedItemTreeViewItem itemDeleted = e.Argument as VMSavedItemTreeViewItem;
            if (itemDeleted != null)
            {
                // The index manager turns the item into a list of file versions, which are deleted
                // one at a time in list order; an exception from any call ends the loop and
                // reaches the completion handler as e.Error.
                List<STCommonData.BackupManagement.IFileVersion> lstDeleteFile = VMIndexManagement.StartBuildDeleteFile(itemDeleted);
                OLAccountManager accountManager = new OLAccountManager();
                foreach (STCommonData.BackupManagement.IFileVersion myTargetIFileVersion in lstDeleteFile)
                {
                    accountManager.StartDeleteFile(myTargetIFileVersion);
                }

                // Set only after every delete call has returned. When the argument is not a
                // VMSavedItemTreeViewItem, the result stays null and no refresh happens.
                e.Result = e.Argument;
            }
        }


        private void GoBack(object o)
        {
            if (caller == null || caller == typeof(BelmeRa.Implementation.Manage.Cloud.CloudMainViewModel))
            {
                //Go back to manage main view
                ManageMainView manageMainView = new ManageMainView();
                // The main view is switched first, and its view model is assigned after the
                // switch. The cloud main view then gets its view model before being placed as the
                // sub view.
                STUIMvvmCommon.View.ViewBase.ChangeMainView(manageMainView, false);
                manageMainView.VM = new BelmeRa.Implementation.Manage.ManageMainViewModel();

                // Switch to main UI.
                CloudMainView cloudMainView = new CloudMainView
                {
                    VM = new BelmeRa.Implementation.Manage.Cloud.CloudMainViewModel()
                };

                STUIMvvmCommon.View.ViewBase.ChangeSubView(cloudMainView, false);

            }
        }

        /// <summary>
        /// Shows IDS_MNGE_048 with Yes and No; nothing is deleted until GoToDeleteProcess receives
        /// Yes.
        /// </summary>
        private void ValidateContentSelection(object o)
        {
            BelmeRa.ViewModelSimulationFactory.ShowMessageBox(
                                TranslateFrmk.GenericTranslateManager.Instance.getValueByKey("IDS_MNGE_048"), 
                                STUIMvvmCommon.Service.MessageBoxButton.YesNo, 
                                    GoToDeleteProcess);
        }


        /// <summary>
        /// startDelete is set before StartBuildDeleteList because the DeleteList notification that
        /// triggers navigation is checked against the flag and may be raised while the list is
        /// built. Returns true for Yes and false for any other answer.
        /// </summary>
        private bool GoToDeleteProcess(STUIMvvmCommon.Service.MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult == STUIMvvmCommon.Service.MessageBoxResult.Yes)
            {
                startDelete = true;
                VMIndexManagement.StartBuildDeleteList();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a checked MVVMTreeViewItemBase object to the selection.
        /// </summary>
        private void OpenIsChecked(object o)
        {
            // Objects that are not tree items are not added, but the EnableNextStep notification
            // is raised in every case.
            MVVMTreeViewItemBase mvvmTree = o as MVVMTreeViewItemBase;
            if (mvvmTree != null)
            {
                checkedItems.Add(mvvmTree);
            }
            OnPropertyChanged("EnableNextStep");
        }

        /// <summary>
        /// Removes an unchecked object from the selection.
        /// </summary>
        private void OpenIsUnChecked(object o)
        {
            MVVMTreeViewItemBase mvvmTree = o as MVVMTreeViewItemBase;
            // Removing an item that is not in the collection leaves the count unchanged, so
            // unchecking an item that was never checked does not affect EnableNextStep.
            if (mvvmTree != null && (checkedItems.Count > 0))
            {
                checkedItems.Remove(mvvmTree);
            }
            OnPropertyChanged("EnableNextStep");
        }

        #endregion
    }
}
