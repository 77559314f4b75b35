/*
 * Backs the activity log screen with an observable list of LogInfo entries that the clear command
 * empties in place and the back command leaves for Home. The constructor fills the list with two
 * entries stamped with the current time, one recovery media entry marked successful over USB and
 * one failed restoration system entry of type 2.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Controls;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using STUIMvvmCommon.Service;
using STUIViews;
using STUIViews.Backup;
using STUIViews.Restore;
using STUICore.Backup.Cdp;
using STUICore.ActivityLog;
using BelmeRa.Implementation;

namespace STUIViewModels.Implementation.ActivityLog
{
    class ActivityLogViewModel :ViewModelBase
    {

        private ActivityLogHandler handler;

        #region Properties

        /// <summary>
        /// Private auto-property used as the backing store for ActivityList; only the public setter
        /// raises the change notification.
        /// </summary>
        ObservableCollection<LogInfo> _activityList { get; set; }
        public ObservableCollection<LogInfo> ActivityList 
        {
            get { return _activityList; }
            set 
            { 
                _activityList = value;
                OnPropertyChanged("ActivityList");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets /sets the back command
        /// </summary>
        public ICommand OpenBackCommand { get; set; }

        
        /// <summary>
        /// Get /Sets the command to clear the logs
        /// </summary>
        public ICommand ClearLogCommand { get; set; }

        #endregion
        #region CTor

        public ActivityLogViewModel()
        {
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            // Created without a can-execute predicate, unlike the back command.
            ClearLogCommand = new DelegateCommand<object>(ClearLog);
            ActivityList = new ObservableCollection<LogInfo>() 
                           { 
                             new RecoveryMediaInfo(){ComponentID = Component.RecoveryMedia, Date = DateTime.Now,Success = true,IsUSB=true},
                             new RestorationSystemInfo(){ComponentID = Component.RestorationSystem, Date = DateTime.Now,Success = false,Type = 2}
                           };
        }

        #endregion
        #region Events

        private void ClearLog(object o)
        {            
            // Clearing the existing collection raises its own change event, so the bound list
            // empties without ActivityList being reassigned.
            ActivityList.Clear();
        }

        private void OpenBack(object o)
        {
            //Going to back home
            var view= new Home();
            view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        #endregion

    }
}
