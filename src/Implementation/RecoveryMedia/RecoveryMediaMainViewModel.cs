/*
 * Hosts the recovery media page. It maps the selected feature index to one of three device-type
 * selection view models, from the RMC, OsMedia and ADR namespaces, and shows it as the sub-view.
 * Its back command returns to the home view. The constructor sets index 0 and calls the same
 * handler, so the RMC flow is showing as soon as the page is created.
 */
using STUIMvvmCommon.ViewModel;
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUIViews;
using BelmeRa.Helper;
using BelmeRa.Implementation.RecoveryMedia.ADR;
using BelmeRa.Implementation.RecoveryMedia.RMC;
using BelmeRa.Implementation.RecoveryMedia.OsMedia;
using STUIViews.Common.Burning;

namespace BelmeRa.Implementation.RecoveryMedia
{
    // ReSharper disable once InconsistentNaming
    internal class RecoveryMediaMainViewModel : ViewModelBase
    {
        public ICommand FonctionalityChangedCommand { get; set; }

        public ICommand OpenBackCommand { get; set; }

        private int _selectedFeatureIndex;
        /// <summary>
        /// Values 0, 1 and 2 pick the RMC, OsMedia and ADR flows in FunctionalityChanged. Setting
        /// the index does not swap the view; the command has to run after it.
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

        private Fonctionnality _selectedFeature;
        public Fonctionnality SelectedFeature { get { return _selectedFeature; } set { _selectedFeature = value; OnPropertyChanged("SelectedFeature"); } }

        private bool _isOsMediaVisible;
        public bool IsOsMediaVisible { get { return _isOsMediaVisible; } set { _isOsMediaVisible = value; OnPropertyChanged("IsOsMediaVisible"); } }
        private bool _isAdrVisible;
        public bool IsAdrVisible { get { return _isAdrVisible; } set { _isAdrVisible = value; OnPropertyChanged("IsAdrVisible"); } }


        public RecoveryMediaMainViewModel()
        {
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            FonctionalityChangedCommand = new DelegateCommand<object>(FunctionalityChanged, OnCanFunctionalityChanged);
            // Both visibility flags start true and nothing in this class changes them.
            IsOsMediaVisible = true;
            IsAdrVisible = true;
            SelectedFeatureIndex = 0;
            FunctionalityChanged(SelectedFeatureIndex);
        }

        /// <summary>
        /// The command argument is not read; the switch uses SelectedFeatureIndex, so the binding
        /// must update the index before the command runs. The same DeviceTypeSelectionView is
        /// paired with a view model from a different namespace for each feature.
        /// </summary>
        private void FunctionalityChanged(object o)
        {
            ViewBase newview = null;
            switch (SelectedFeatureIndex)
            {
                case 0:
                    newview = new DeviceTypeSelectionView { VM = new BelmeRa.Implementation.RecoveryMedia.RMC.DeviceTypeSelectionViewModel() };
                    break;
                case 1:
                    newview = new DeviceTypeSelectionView { VM = new BelmeRa.Implementation.RecoveryMedia.OsMedia.DeviceTypeSelectionViewModel() };
                    break;
                case 2:
                    newview = new DeviceTypeSelectionView { VM = new BelmeRa.Implementation.RecoveryMedia.ADR.DeviceTypeSelectionViewModel() };
                    break;
            }
            // An index outside 0 to 2 leaves the current sub-view in place.
            if (newview == null)
                return;

            ViewBase.ChangeSubView(newview, true);
        }

        // ReSharper disable once UnusedParameter.Local
        private static bool OnCanFunctionalityChanged(object o)
        {
            return true;
        }

        // ReSharper disable once UnusedParameter.Local
        private void OpenBack(object o)
        {
            // Replaces the whole main view, not only the sub-view, with a new home page.
            ViewBase.ChangeMainView(new Home { VM = new HomeViewModel() }, true);
        }

        // ReSharper disable once UnusedParameter.Local
        private static bool OnCanOpenBack(object o)
        {
            return true;
        }
    }
}
