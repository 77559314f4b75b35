/*
 * Drives the backup section: an index chooses which backup page (system, local data or cloud)
 * fills the sub-view area, and the back command swaps the main view for Home. Both constructors
 * create the two commands; the default one shows the system page at once, while the int one stores
 * the index first and then calls FunctionalityChanged, which reads it. Setting
 * SelectedFeatureIndex only notifies the binding; the page changes when
 * FonctionalityChangedCommand or updateView runs FunctionalityChanged.
 */
using System.Windows.Controls;
using System.Windows.Input;
using STUIMvvmCommon;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.Service;
using TranslateFrmk;
using STUIViews;
using STUIViews.Backup;
using STUIViews.Backup.CDP;
using STUIViews.Backup.SystemBackup;
using STUIViews.Backup.LocalDataBackup;
using STUIViews.Backup.CloudBackup;

namespace BelmeRa.Implementation.Backup
{
    class BackupMainViewModel : ViewModelBase
    {
               
        #region Fields
        
        private int _selectedFeatureIndex =0;
        #endregion

        #region CTor
        /// <summary>
        /// Ctor
        /// </summary>
        public BackupMainViewModel()
        {
            FonctionalityChangedCommand = new DelegateCommand<object>(FunctionalityChanged, OnCanFunctionalityChanged);
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            // Same view and view model as case 0 of FunctionalityChanged, built directly so the
            // section opens on system backup.
            ViewBase view = new SystemBackupMainView()
                            {
                                VM = new BelmeRa.Implementation.Backup.System.SystemBackupMainViewModel()
                            };
            ViewBase.ChangeSubView(view);
            // Keeps the selector in step with the page just shown; the setter itself does not
            // switch pages.
            SelectedFeatureIndex = 0;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public BackupMainViewModel(int feature)
        {
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            FonctionalityChangedCommand = new DelegateCommand<object>(FunctionalityChanged, OnCanFunctionalityChanged);
            // Must precede the call below, because FunctionalityChanged picks the page from this
            // index; for example feature 1 shows LocalDataBackupMainView.
            SelectedFeatureIndex = feature;
            FunctionalityChanged(null);
        }

        #endregion

        #region Properties
                
        /// <summary>
        /// Gets /sets the back command
        /// </summary>
        public ICommand OpenBackCommand { get; set; }

        /// <summary>
        /// Gets / sets the command for fonctionnality change
        /// </summary>
        public ICommand FonctionalityChangedCommand { get; set; }

        /// <summary>
        /// Gets / sets the selected feature index
        /// </summary>
        public int SelectedFeatureIndex
        {
            get { return _selectedFeatureIndex; }
            set 
            { 
                _selectedFeatureIndex = value;
                OnPropertyChanged("SelectedFeatureIndex");
            }
        }

        #endregion
        #region Method

        /// <summary>
        /// Update the view to trigger language change
        /// </summary>
        public void updateView()
        {
            // Builds new view and view model instances for the current index, so text bound
            // through translations is produced again.
            FunctionalityChanged(null);
        }

        #endregion
        #region Events

        private void OpenBack(object o)
        {
            //Going to back home
            var view = new Home();
            view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view);
        }

        /// <summary>
        /// The back and change commands are never disabled.
        /// </summary>
        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        private void FunctionalityChanged(object o)
        {
            ViewBase view = null;
            // Indexes 0, 1 and 2 map to system, local data and cloud backup; any other value
            // leaves view null.
            switch(SelectedFeatureIndex)
            {

                case 0: view = new SystemBackupMainView() 
                              {
                                  VM = new BelmeRa.Implementation.Backup.System.SystemBackupMainViewModel()
                              };
                    break;
                case 1:view = new LocalDataBackupMainView()
                              {
                                  VM = new BelmeRa.Implementation.Backup.Data.LocalDataBackupMainViewModel()
                              };
                    break;
                case 2: view = new CloudBackupMainView()
                               {
                                   VM = new BelmeRa.Implementation.Backup.CloudBackup.CloudBackupMainViewModel()
                               };
                    break;
                    
            }
            // Leaves the current sub-view in place for an unknown index rather than passing null
            // on.
            if(view==null)
            {
                return;
            }
            ViewBase.ChangeSubView(view);
        }

        private static bool OnCanFunctionalityChanged(object o)
        {
            return true;
        }

        #endregion
    }
}
