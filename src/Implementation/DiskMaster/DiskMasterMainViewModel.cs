/*
 * Builds the Disk Master feature menu, a fixed list of five entries with Ids 0 to 4, and swaps the
 * sub view to match the selected index. The parameterless constructor fills the list, selects the
 * first entry and calls FunctionalityChanged at once, so the Create page is shown on opening. The
 * bool constructor fills and selects the same way but loads no sub view.
 * FonctionalityChangedCommand reads SelectedFeatureIndex rather than its command parameter, so the
 * bound index must be set before the command runs. OpenBackCommand replaces the whole main view
 * with the home page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using STUICore;
using STUIViews.DiskMaster.Manage;
using STUIViews.DiskMaster.Repair;
using STUIViews.DiskMaster.Relink;
using BelmeRa.Helper;
using STUIViews;
using STUIViews.DiskMaster.Create;
using STUIViews.DiskMaster;
using System.Windows;
using STUIMvvmCommon.Service;
using BelmeRa.Implementation.DiskMaster.Create;
using BelmeRa.Implementation.DiskMaster.Manage;
using BelmeRa.Implementation.DiskMaster.Relink;
using BelmeRa.Implementation.DiskMaster.Repair;
using BelmeRa.Implementation.Scenarios;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;

namespace BelmeRa.Implementation.DiskMaster
{
    /// <summary>
    ///     DiskMasterMainViewModel
    /// </summary>
     class DiskMasterMainViewModel : ViewModelBase
     {
         #region Constructor(s)

         /// <summary>
         ///     Default constructor
         /// </summary>
         public DiskMasterMainViewModel()
         {
             // Both commands can always execute, because their can-execute methods return true;
             // nothing here ever disables them.
             OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
             FonctionalityChangedCommand = new DelegateCommand<object>(FunctionalityChanged, OnCanFunctionalityChanged);

             // Each Id equals the entry's position in the list, but FunctionalityChanged switches
             // on SelectedFeatureIndex, not on Id. Entry 2 (Migrate) has no case in that switch,
             // so choosing it leaves the current sub view in place.
             DiskMasterFunctionalities = new ObservableCollection<Fonctionnality>
                                              {
                                                  new Fonctionnality
                                                      {
                                                          Id = 0,
                                                          Title = "Create New Disk",
                                                          Description = "Create a new Rescue Disk to or add a new computer to an existing Rescue Disk"
                                                      },
                                                  new Fonctionnality
                                                      {
                                                          Id = 1,
                                                          Title = "Manage",
                                                          Description = "Delete a computer from an existing Rescue Disk"
                                                      },
                                                  new Fonctionnality
                                                      {
                                                          Id = 2,
                                                          Title = "Migrate",
                                                          Description = "Migrate your files to a new Rescue Disk"
                                                      },
                                                  new Fonctionnality
                                                      {
                                                          Id = 3,
                                                          Title = "Check",
                                                          Description = "Verify the file integrity of your Rescue Disk"
                                                      },
                                                  new Fonctionnality
                                                      {
                                                          Id = 4,
                                                          Title = "Relink",
                                                          Description = "Re-link an existing computer to your Rescue Disk"
                                                      }};
             // SelectedFeature and SelectedFeatureIndex are set separately here, and neither
             // setter updates the other. Only the index drives the sub view switch.
             SelectedFeature = DiskMasterFunctionalities[0];
             SelectedFeatureIndex = 0;

             //by default, load the first submenu
             FunctionalityChanged(SelectedFeatureIndex);
         }

         /// <summary>
         /// Same list and selection as the parameterless constructor, but without the call to
         /// FunctionalityChanged, so no sub view is loaded. The isMain argument is never read.
         /// </summary>
         public DiskMasterMainViewModel(bool isMain)
         {
             OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
             FonctionalityChangedCommand = new DelegateCommand<object>(FunctionalityChanged, OnCanFunctionalityChanged);
             DiskMasterFunctionalities = new ObservableCollection<Fonctionnality>
                                              {
                                                  new Fonctionnality
                                                      {
                                                          Id = 0,
                                                          Title = "Create New Disk",
                                                          Description = "Create a new Rescue Disk to or add a new computer to an existing Rescue Disk"
                                                      },
                                                  new Fonctionnality
                                                      {
                                                          Id = 1,
                                                          Title = "Manage",
                                                          Description = "Delete a computer from an existing Rescue Disk"
                                                      },
                                                  new Fonctionnality
                                                      {
                                                          Id = 2,
                                                          Title = "Migrate",
                                                          Description = "Migrate your files to a new Rescue Disk"
                                                      },
                                                  new Fonctionnality
                                                      {
                                                          Id = 3,
                                                          Title = "Check",
                                                          Description = "Verify the file integrity of your Rescue Disk"
                                                      },
                                                  new Fonctionnality
                                                      {
                                                          Id = 4,
                                                          Title = "Relink",
                                                          Description = "Re-link an existing computer to your Rescue Disk"
                                                      }};
             // Selects the first entry without loading its view, so whatever sub view the caller
             // shows stays in place until the command runs.
             SelectedFeature = DiskMasterFunctionalities[0];
             SelectedFeatureIndex = 0;
         }
         #endregion

         #region Public Properties
         /// <summary>
         ///     The command executed when we go back to the home view
         /// </summary>
         public ICommand OpenBackCommand { get; set; }

         /// <summary>
         ///     The list of all Disk Master Functionalities
         /// </summary>
         public ObservableCollection<Fonctionnality> DiskMasterFunctionalities { get; set; }

         /// <summary>
         ///     The slected feature index from the screen
         /// </summary>
         public int SelectedFeatureIndex
         {
             get
             {
                 return _selectedFeatureIndex;
             }
             set
             {
                 _selectedFeatureIndex = value;
                 // The notification lets a bound selection follow changes made in code, such as
                 // the reset to 0 in the constructors. Setting the index does not change the sub
                 // view by itself; that happens only when FunctionalityChanged runs.
                 OnPropertyChanged("SelectedFeatureIndex");
             }
         }


         /// <summary>
         ///     The SelectedFeature
         /// </summary>
         public Fonctionnality SelectedFeature
         {
             get
             {
                 return _selectedFeature;
             }
             set
             {
                 // Assigning SelectedFeature does not touch SelectedFeatureIndex, so the two can
                 // disagree if only this one is bound.
                 _selectedFeature = value;
                 OnPropertyChanged("SelectedFeature");
             }
         }

         /// <summary>
         ///     The command executed when we changed the fonctionality
         /// </summary>
         public ICommand FonctionalityChangedCommand { get; set; }
         #endregion

         #region Private Member(s)
         /// <summary>
         /// Backing field for the index that FunctionalityChanged switches on; it starts at 0 from
         /// both constructors.
         /// </summary>
         private int _selectedFeatureIndex;
         private Fonctionnality _selectedFeature;
         #endregion

         #region Private Method(s)

        /// <summary>
        ///     Command that change the dashboard view on based on a new feature selected
        /// </summary>
        /// <param name="o">The current command parameter</param>
        private void FunctionalityChanged(object o)
        {
            // Stays null for any index without a case, such as 2 or anything outside 0 to 4. The
            // early return below then keeps the current sub view.
            ViewBase currentView = null;
            // Switches on the bound property and ignores the parameter o. In the constructor the
            // index is passed in, but it is still this property that decides.
            switch (SelectedFeatureIndex)
            {
                case 0:
                    // Every call builds a fresh view and view model, so selecting a feature again
                    // resets its page state.
                    currentView = new MainView {VM = new CreateViewModel()};
                    break;
                case 1:
                    // Constructing DriveSelectionViewModel opens its modal scenario dialog
                    // straight away, so switching to index 1 blocks until that dialog is closed.
                    currentView = new DriveSelectionView
                        {
                            VM = new Manage.DriveSelectionViewModel()
                        };
                    break;
                case 3:
                    currentView = new RepairMainView { VM = new RepairMainViewModel() };
                    break;
                case 4:
                    // RelinkViewModel's constructor shows no dialog; its scenario window appears
                    // only when its relink command runs.
                    currentView = new RelinkMainView { VM = new RelinkViewModel() };
                    break;
                default:
                    break;
            }
            if (currentView == null) return;
            ViewBase.ChangeSubView(currentView, true);
        }

        /// <summary>
        ///     On Can Execute method
        /// </summary>
        /// <param name="o">The current command parameter</param>
        /// <returns>a boolean</returns>
        private static bool OnCanFunctionalityChanged(object o)
        {
            // Always true, so the feature list never disables the command.
            return true;
        }

         /// <summary>
         ///     Go back to the home view
         /// </summary>
         /// <param name="o">The incoming command parameter</param>
         private void OpenBack(object o)
         {
            // Replaces the main view itself, not just the sub view, with a new home page and view
            // model.
            ViewBase.ChangeMainView(new Home { VM = new HomeViewModel() }, true);
         }

         /// <summary>
         ///     Can go back to the home view
         /// </summary>
         /// <param name="o">The incoming command parameter</param>
         /// <returns>Simple Boolean</returns>
         private static bool OnCanOpenBack(object o)
         {
             // Always true, so going back is never blocked.
             return true;
         }
         #endregion
     }
}
