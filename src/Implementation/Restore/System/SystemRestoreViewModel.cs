/*
 * Backs a simpler system restore page whose list is filled with two fixed sample entries when the
 * view model is built. The view binds to RepoList, SelectedRepo and IsSelectionStarted. Both
 * commands lead back to the home page by replacing the main view.
 */
using System;
using System.Collections.ObjectModel;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using STUICore.Backup.SystemBackup;
using STUIViews;

namespace BelmeRa.Implementation.Restore.System
{
    class SystemRestoreViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until the view selects an entry; no command here reads it.
        /// </summary>
        private Description _selectedRepo;
        public global::System.Windows.Input.ICommand OpenBackCommand { get; set; }
        public global::System.Windows.Input.ICommand RestartCommand { get; set; }

        public ObservableCollection<Description> RepoList { set; get; }

        public Description SelectedRepo
        {
            get
            {
                return this._selectedRepo;
            }
            set
            {
                this._selectedRepo = value;
                base.OnPropertyChanged("SelectedRepo");
            }
        }

        private bool _isSelectionStarted;

        public bool IsSelectionStarted
        {
            get
            {
                return this._isSelectionStarted;
            }
            set
            {
                this._isSelectionStarted = value;
                base.OnPropertyChanged("IsSelectionStarted");
            }
        }

        public SystemRestoreViewModel()
        {
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            RestartCommand = new DelegateCommand<object>(RestartComputer, OnCanRestartComputer);

            // Starts false here, while SystemRestoreMainViewModel starts its flag of the same name
            // as true.
            IsSelectionStarted = false;

            // The list is fixed at construction with two entries, Id 1 and Id 2, each with 42
            // files and a size of 42. The setter is public, so a caller can swap in another
            // collection, but no change notification is raised when it does.
            RepoList = new ObservableCollection<Description>
                       {
                           new Description
                               {
                                   Id = 1,
                                   CreationDate = new DateTime(2012, 10, 21),
                                   Location = DriveTypeEnum.Sata,
                                   NbFiles = 42,
                                   Size = 42,
                                   Value="Repo1"
                               },
                           new Description
                               {
                                   Id = 2,
                                   CreationDate = new DateTime(2010, 10, 10),
                                   Location = DriveTypeEnum.Sata,
                                   NbFiles = 42,
                                   Size = 42,
                                   Value="Repo2"
                               }

                       };
        }

        private void OpenBack(object o)
        {
            Home view = new Home();
            view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        /// <summary>
        /// Does the same as OpenBack: it builds a new Home view with a new HomeViewModel and makes
        /// it the main view.
        /// </summary>
        private void RestartComputer(object o)
        {
            Home view = new Home();
            view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view);
        }

        private static bool OnCanRestartComputer(object o)
        {
            return true;
        }
    }
}
