/*
 * Hosts the restore area: a numeric feature index picks one of four restore pages, and a back
 * command returns to the home page. Changing the feature builds a fresh view and view model and
 * hands them to ViewBase.ChangeSubView, so the outer page stays and only the inner panel is
 * swapped. The constructor starts on index 0, which loads the system restore page at once.
 */
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using STUIViews.Restore.SystemRestore;
using STUIViews.Restore.DataRestore;
using STUIViews.Restore.AdrRestore;
using STUIViews.Restore.MyTorritixDownload;

namespace BelmeRa.Implementation.Restore
{
    class RestoreMainViewModel : ViewModelBase
    {
        private int _selectedFeatureIndex;
        /// <summary>
        /// Holds a Helper.Fonctionnality value for binding; FunctionalityChanged never reads it,
        /// and only SelectedFeatureIndex decides the page.
        /// </summary>
        private BelmeRa.Helper.Fonctionnality _selectedFeature;

        public global::System.Windows.Input.ICommand OpenBackCommand { get; set; }
        public global::System.Windows.Input.ICommand FonctionalityChangedCommand { get; set; }

        public int SelectedFeatureIndex
        {
            get
            {
                return this._selectedFeatureIndex;
            }
            set
            {
                this._selectedFeatureIndex = value;
                base.OnPropertyChanged("SelectedFeatureIndex");
            }
        }

        public BelmeRa.Helper.Fonctionnality SelectedFeature
        {
            get
            {
                return this._selectedFeature;
            }
            set
            {
                this._selectedFeature = value;
                base.OnPropertyChanged("SelectedFeature");
            }
        }


        public RestoreMainViewModel()
        {
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            // The command parameter is ignored, so the binding must update SelectedFeatureIndex
            // before the command runs; otherwise the previous page is rebuilt.
            FonctionalityChangedCommand = new DelegateCommand<object>(FunctionalityChanged, OnCanFunctionalityChanged);
            SelectedFeatureIndex = 0;

            // Charger par défaut la page RestaurationSystem
            FunctionalityChanged(SelectedFeatureIndex);
        }

        private void FunctionalityChanged(object o)
        {
            ViewBase view = null;
            // Index 0 gives system restore, 1 data restore, 2 Adr restore and 3 the
            // MyTorritixDownload view with an MddMainViewModel; any other value, such as -1,
            // leaves view null and the current sub-view untouched.
            switch (SelectedFeatureIndex)
            {
                case 0:
                    SystemRestoreMain mainView = new SystemRestoreMain();
                    mainView.VM = new BelmeRa.Implementation.Restore.System.SystemRestoreMainViewModel();
                    view = mainView;
                    break;
                case 1:
                    DataRestoreMain dataRestoreMainView = new DataRestoreMain();
                    dataRestoreMainView.VM = new BelmeRa.Implementation.Restore.Data.DataRestoreMainViewModel();
                    view = dataRestoreMainView;
                    break;
                case 2:
                    STUIViews.Restore.AdrRestore.MainView adrMainView = new STUIViews.Restore.AdrRestore.MainView();
                    adrMainView.VM = new BelmeRa.Implementation.Restore.Adr.AdrRestoreMainViewModel();
                    view = adrMainView;
                    break;
                case 3:
                    STUIViews.Restore.MyTorritixDownload.MainView mddMainView = new STUIViews.Restore.MyTorritixDownload.MainView();
                    mddMainView.VM = new BelmeRa.Implementation.Restore.Mdd.MddMainViewModel();
                    view = mddMainView;
                    break;
            }

            if (view == null) return;
            ViewBase.ChangeSubView(view);
        }

        private static bool OnCanFunctionalityChanged(object o)
        {
            return true;
        }

        private void OpenBack(object o)
        {
            // Going back replaces the whole main view with a new Home page and HomeViewModel
            // rather than an earlier instance.
            STUIViews.Home view = new STUIViews.Home();
            view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }
    }
}
