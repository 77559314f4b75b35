/*
 * Deletes a list of cloud items (file versions, folders and other objects) in the background and
 * then guides the user through the outcome. The constructor locks the UI, sets up one process step
 * and starts a BackgroundWorker whose work hands the list to OLAccountManager. That manager's
 * progress and end events feed Progression, the step's current file and the shared result fields.
 * On completion the UI is unlocked, the taskbar state is ended and a message chosen from
 * resultErrorCode is shown. Closing that message either returns home or asks a yes/no question,
 * which opens the backup view or updates attributes of local copies of the items not reported as
 * failed before returning home.
 */
namespace STUIViewModels.Implementation.Manage.Cloud
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using STUICore.Logging;

    using STUIMvvmCommon.Service;
    using STUIMvvmCommon.TaskBar;
    using STUIMvvmCommon.View;
    using STUIMvvmCommon.ViewModel;

    using BelmeRa;

    using STUIViews;
    using STUIViews.Backup;

    using STCommonData.BackupManagement;

    using STOLIndexManagement;

    using BelmeRa.Implementation.Backup;

    using TranslateFrmk;

    using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
    using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

    public class CloudDeleteFileProcessViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Items given to the constructor, which may mix IFileVersion, IFolder and other objects;
        /// when it is null or empty the worker cancels itself instead of deleting.
        /// </summary>
        private readonly List<object> targetDeleteFileList;

        private int progression;

        private float onlineFileRestoreProgress;

        private bool isCancelationAllowed;

        private Visibility deleteSpinnerVisibility = Visibility.Collapsed;

        private string onlineFileRestoreNotification = string.Empty;

        /// <summary>
        /// Stays null unless the delete end event reports at least one failed item; both the
        /// keep-question decision and the filtering in ConfirmKeepFilesCallback read it.
        /// </summary>
        private List<object> resultErrorDeleteFileList;

        /// <summary>
        /// Set after full success, or after a partial failure that did not fail every item;
        /// GoToHomePage uses it to choose between going home and asking the follow-up question.
        /// </summary>
        private bool doKeepFileQuestion = false;

        /// <summary>
        /// Starts as Success and is overwritten by the delete end event, or by the worker when the
        /// list is empty; the completion handler branches on it.
        /// </summary>
        private DeleteReasonCodeError resultErrorCode = DeleteReasonCodeError.Success;

        #endregion

        #region Constructors

        public CloudDeleteFileProcessViewModel(List<object> deleteFileList)
        {
            // Paired with UnLockUI in the completion handler, so the UI stays locked for the whole
            // run.
            ViewBase.LockUI(false);

            targetDeleteFileList = deleteFileList;

            Progression = 0;
            IsCancelationAllowed = false;

            CancelCreationCommand = new DelegateCommand<object>(CancelDeletion);
            OpenBackCommand = new DelegateCommand<object>(OpenBack);

            // Exactly one step is added, and every handler addresses it as ProcessInfos[0].
            ProcessInfos = new List<ProcessInfo>();

            ProcessInfos.Add(new ProcessInfo
            {
                Description = GenericTranslateManager.Instance.getValueByKey("IDS_MNGE_042"),
                DescriptionEx = GenericTranslateManager.Instance.getValueByKey("IDS_MNGE_044"),
                State = ProcessControlState.Wait
            });

            BackgroundWorker deleteFileListBackgroundWorker = new BackgroundWorker();

            deleteFileListBackgroundWorker.DoWork += BgDeleteFileListDoWork;
            deleteFileListBackgroundWorker.RunWorkerCompleted += BgDeleteFileListRunWorkerCompleted;

            // A cancelled completion comes from DoWork setting e.Cancel when the list is null or
            // empty.
            deleteFileListBackgroundWorker.WorkerSupportsCancellation = true;
            deleteFileListBackgroundWorker.RunWorkerAsync();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the progression.
        /// </summary>
        public int Progression
        {
            get
            {
                return progression;
            }
            set
            {
                progression = value;
                // Every assignment is also pushed to the taskbar progress, so the completion
                // handler's 100 fills the taskbar as well.
                TaskBarManagerInfoView.GetInstance().ProgressValue = progression;

                OnPropertyChanged("Progression");
            }
        }

        public Visibility DeleteSpinnerVisibility
        {
            get
            {
                return deleteSpinnerVisibility;
            }
            set
            {
                deleteSpinnerVisibility = value;
                OnPropertyChanged("DeleteSpinnerVisibility");
            }
        }

        public float OnlineFileRestoreProgress
        {
            get
            {
                return onlineFileRestoreProgress;
            }

            set
            {
                onlineFileRestoreProgress = value;
                OnPropertyChanged("OnlineFileRestoreProgress");
            }
        }

        public string OnlineFileRestoreNotification
        {
            get 
            {
                return onlineFileRestoreNotification; 
            }

            set 
            {
                onlineFileRestoreNotification = value;
                OnPropertyChanged("OnlineFileRestoreNotification");
            }
        }

        public bool IsCancelationAllowed
        {
            get
            {
                return isCancelationAllowed;
            }

            set
            {
                isCancelationAllowed = value;
                OnPropertyChanged("IsCancelationAllowed");
            }
        }

        public ICommand CancelCreationCommand { get; private set; }

        public ICommand OpenBackCommand { get; private set; }

        public List<ProcessInfo> ProcessInfos { get; private set; }

        #endregion

        #region Event Handlers

        static void OpenBack(object o)
        {
            Home home = new Home();

            home.VM = new BelmeRa.Implementation.HomeViewModel();

            ViewBase.ChangeMainView(home, true);
        }

        void BgDeleteFileListDoWork(object sender, DoWorkEventArgs e)
        {
            // The step is shown by the view, so its switch to Processing is queued on the UI
            // dispatcher and the worker does not wait for it.
            MainDispatcher.BeginInvoke(
                new Action(
                    () =>
                        {
                            ProcessInfos[0].State = ProcessControlState.Processing;
                            ProcessInfos[0].CurrentFile = string.Empty;                            
                        }));

            System.Threading.Thread.Sleep(1000);
            UILoger.Log("Start Deleting files ", LogLevelEnum.Info);

            if (targetDeleteFileList != null && targetDeleteFileList.Count > 0)
            {
                var olaccountManager = new OLAccountManager();

                // Both handlers are attached before the start call, so the progress and the end
                // result reach this instance and are kept for the completion handler.
                olaccountManager.OnNotifyDeleteFileProgressInfo += OnlineAccountManagerOnNotifyDeleteFileProgressInfo;

                olaccountManager.OnDeleteEnd += OnlineAccountManagerOnDeleteEnd;

                olaccountManager.StartDeleteFileAndFolderCollection(targetDeleteFileList);
            }
            else
            {
                // Records ErrorAllFile together with the cancel flag, which makes the completion
                // handler keep the default error key rather than the cancelled key.
                e.Cancel = true;
                resultErrorCode = DeleteReasonCodeError.ErrorAllFile;
            }
        }

        void BgDeleteFileListRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ProcessInfos[0].State = ProcessControlState.Done;
            ProcessInfos[0].CurrentFile = string.Empty;

            ViewBase.UnLockUI();
            Progression = 100;

            // This default covers three cases: cancelled with ErrorAllFile (empty input),
            // ErrorTimeOut and a failed worker.
            string messageKey = "IDS_ERR_003";

            // For example, an empty list arrives here with Cancelled true and ErrorAllFile, so
            // messageKey stays at the default.
            if (e.Cancelled)
            {
                TaskBarManagerInfoView.GetInstance().EndState(false);

                if(resultErrorCode != DeleteReasonCodeError.ErrorAllFile)
                {
                    messageKey = "IDS_DSFS_OPERATION_CANCELLED";
                }                
            }
            else
            {
                if (e.Error != null)
                {
                    // The worker failed: the default error message is kept.
                    TaskBarManagerInfoView.GetInstance().EndState(false);
                }
                else if (resultErrorCode == DeleteReasonCodeError.Success)
                {
                    // Only the Success path reports a successful end to the taskbar; every other
                    // path ends it as failed.
                    TaskBarManagerInfoView.GetInstance().EndState(true);

                    messageKey = "IDS_MNGE_046";

                    doKeepFileQuestion = true;
                }
                else if(resultErrorCode == DeleteReasonCodeError.ErrorAllFile)
                {
                    messageKey = "IDS_MNGE_047";

                    TaskBarManagerInfoView.GetInstance().EndState(false);
                }
                else if (resultErrorCode == DeleteReasonCodeError.ErrorSomeFile)
                {   
                    messageKey = "IDS_MNGE_045";

                    TaskBarManagerInfoView.GetInstance().EndState(false);
                    
                    // Asks the keep question only when some items survived: with 5 targets and 2
                    // failures, 5 != 2 sets the flag, while 5 failures out of 5 leaves it false.
                    if(resultErrorDeleteFileList == null || targetDeleteFileList.Count != resultErrorDeleteFileList.Count)
                    {
                        doKeepFileQuestion = true;
                    }
                }
                else if(resultErrorCode == DeleteReasonCodeError.ErrorTimeOut)
                {
                    TaskBarManagerInfoView.GetInstance().EndState(false);

                    messageKey = "IDS_ERR_003";
                }
            }
            

            // GoToHomePage runs when the box is closed; any flag set above decides what it does
            // next.
            ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.Instance.getValueByKey(messageKey), MessageBoxButton.OK, GoToHomePage);
           
        }

        private void OnlineAccountManagerOnDeleteEnd(List<object> errorDeleteList, DeleteReasonCodeError errorCode)
        {
            // The end event supplies both values that the completion handler later reads.
            resultErrorCode = errorCode;

            ProcessInfos[0].CurrentFile = string.Empty;

            // An empty list leaves resultErrorDeleteFileList untouched (null on a first run), so
            // later checks treat the run as having no failures.
            if (errorDeleteList.Count > 0)
            {
                UILoger.Log("Deleting files and folder failed on some ", LogLevelEnum.Error);

                resultErrorDeleteFileList = errorDeleteList;

                foreach (object errorFile in errorDeleteList)
                {
                    // Entries that are neither IFile nor IFolder are kept in the error list but
                    // not logged.
                    if(errorFile is IFile)
                    {
                        IFile file = errorFile as IFile;

                        UILoger.Log("file " + file.Name, LogLevelEnum.Error);
                    }
                    else if(errorFile is IFolder)
                    {
                        IFolder folder = errorFile as IFolder;

                        UILoger.Log("folder : " + folder.Name, LogLevelEnum.Error);
                    }
                }
            }           
        }

        private void OnlineAccountManagerOnNotifyDeleteFileProgressInfo(int newProgression, string lastStatusFile)
        {
            // The setter also forwards the value to the taskbar.
            Progression = newProgression;

            ProcessInfos[0].CurrentFile = lastStatusFile;
        }

        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            // Without the flag the taskbar is reset and the home view replaces this one.
            if (!doKeepFileQuestion)
            {
                TaskBarManagerInfoView.GetInstance().ResetState();

                Home home = new Home();

                home.VM = new BelmeRa.Implementation.HomeViewModel();

                ViewBase.ChangeMainView(home, true);
                
            }
            else
            {
                ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.Instance.getValueByKey("IDS_OCDP_138"), MessageBoxButton.YesNo, ConfirmKeepFilesCallback);

                // Returns false after opening the second question, and true when going straight
                // home.
                return false;
            }

            return true;
        }

        private void CancelDeletion(object o)
        {
            ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.Instance.getValueByKey("IDS_HOME_024"), MessageBoxButton.YesNo, ConfirmCancellationCallback);
        }

        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult)
        {
            // Only Yes clears IsCancelationAllowed; this callback changes nothing else and returns
            // true for either answer.
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                IsCancelationAllowed = false;
            }

            return true;
        }

        private bool ConfirmKeepFilesCallback(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                // The new view is shown first and only then given its view model.
                BackupMainView newView = new BackupMainView();
                ViewBase.ChangeMainView(newView, false);
                newView.VM = new BackupMainViewModel();
            }
            else
            {
                // Collects existing local files and folders for the items that were not reported
                // as failed, to hand to the attribute update below.
                List<FileSystemInfo> fileSystemList = new List<FileSystemInfo>();

                IEnumerable<IFileVersion> targetRestoreFileversionlist = null;

                // Only IFileVersion entries of the original list are considered; the query is lazy
                // and runs inside the foreach.
                IEnumerable<IFileVersion> fileVersionList = targetDeleteFileList.OfType<IFileVersion>().Select(o => o);
                    
                if(resultErrorDeleteFileList != null && resultErrorDeleteFileList.Count>0)
                {
                    var tmpFileErrorquery = resultErrorDeleteFileList.OfType<IFile>().Select(o => o);

                    // Keeps versions whose File is not among the failed IFile entries, compared by
                    // the default equality of those objects; for example, three versions with one
                    // failed file leave two.
                    targetRestoreFileversionlist = fileVersionList.Where(x => !tmpFileErrorquery.Contains(x.File));
                }
                else
                {
                    targetRestoreFileversionlist = fileVersionList;
                }
                    

                // An exception ends the file loop but keeps the entries already added, and the
                // folder pass below still runs.
                try
                {
                    foreach (IFileVersion fileVersion in targetRestoreFileversionlist)
                    {
                       
                            // For example, ParentFolder.FullPath "C:\Docs" and Name "a.txt" give
                            // "C:\Docs\a.txt".
                            string path = System.IO.Path.Combine(fileVersion.File.ParentFolder.FullPath, fileVersion.File.Name);

                            // Missing local files are logged and skipped rather than treated as
                            // errors.
                            if (System.IO.File.Exists(path))
                            {
                                fileSystemList.Add(new FileInfo(path));
                            }
                            else
                            {
                                UILoger.Log("File not found : " + fileVersion.File.Name, LogLevelEnum.Warn);
                            }    
                        
                    }
                }
                catch (Exception e)
                {
                    UILoger.Log("Unable to update list " + e.Message, LogLevelEnum.Warn);
                }



                {
                    IEnumerable<IFolder> targetRestoreFolderlist = null;

                    // Folders are filtered the same way, comparing each folder directly with the
                    // failed IFolder entries.
                    IEnumerable<IFolder> folderlistTMP = targetDeleteFileList.OfType<IFolder>().Select(o => o);                       

                    if (resultErrorDeleteFileList != null && resultErrorDeleteFileList.Count>0)
                    {
                        var tmpFolderErrorquery = resultErrorDeleteFileList.OfType<IFolder>().Select(o => o);

                        targetRestoreFolderlist = folderlistTMP.Where(x => !tmpFolderErrorquery.Contains(x));
                    }
                    else
                    {
                        targetRestoreFolderlist = folderlistTMP;
                    }

                    try
                    {
                        foreach (IFolder folder in targetRestoreFolderlist)
                        {
                         
                            // Only folders that still exist on disk are added; the rest are logged
                            // as warnings.
                            if (Directory.Exists(folder.FullPath))
                            {   
                                fileSystemList.Add(new DirectoryInfo(folder.FullPath));
                            }
                            else
                            {
                                UILoger.Log("Folder not found : " + folder.FullPath, LogLevelEnum.Warn);
                            }                           
                        }                       
                    }
                    catch (Exception e)
                    {
                        UILoger.Log("Unable to update list " + e.Message, LogLevelEnum.Warn);
                    }
                }

                // The attribute update is launched only when at least one file or folder exists
                // locally.
                if (fileSystemList.Count > 0)
                {
                    STUICore.Backup.Cloud.CloudProfileManagement.LaunchUpdateFileAttribute(fileSystemList);
                }

                // Both answers end by resetting the taskbar and leaving this view, going to the
                // backup view or home.
                TaskBarManagerInfoView.GetInstance().ResetState();

                Home home = new Home();

                home.VM = new BelmeRa.Implementation.HomeViewModel();

                ViewBase.ChangeMainView(home, true);
                
            }

            return true;
            
        }


        #endregion
    }
}
