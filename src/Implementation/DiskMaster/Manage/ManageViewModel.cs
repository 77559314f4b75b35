/*
 * Shows a fixed sample list of two computers and lets the user delete the selected one after a
 * yes/no confirmation. Selecting a computer sets IsDeleteCommandEnable. The delete command shows a
 * Yes/No box through ViewModelSimulationFactory, and its callback removes the current
 * SelectedComputerInfo only on Yes. The list is an ObservableCollection, so a removal shows up in
 * the bound view without reassigning ComputersList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using STUIViews;
using STUIViews.DiskMaster;
using STUIViews.DiskMaster.Manage;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.ViewModel;
using STUICore.MasterDisk;
using TranslateFrmk;

namespace BelmeRa.Implementation.DiskMaster.Manage
{
    /// <summary>
    ///     ManageViewModel
    /// </summary>
    public class ManageViewModel : ViewModelBase
    {
    #region Public Property(ies)

        /// <summary>
        /// Replacing the whole collection raises ComputersList; removing an item raises the
        /// collection's own change event instead.
        /// </summary>
        private ObservableCollection<ComputerInfo> _computersList;

        private ComputerInfo _selectedComputerInfo;

        private bool _isDeleteCommandEnable;

        private bool _isLoadingDrives;

        /// <summary>
        ///     The List of Rescue Disk computers
        /// </summary>
        public ObservableCollection<ComputerInfo> ComputersList
        {
            get { return _computersList; }
            set
            {
                _computersList = value;
                OnPropertyChanged("ComputersList");
            }
        }

        /// <summary>
        ///     The selected Rescue Disk computer
        /// </summary>
        public ComputerInfo SelectedComputerInfo
        {
            get { return _selectedComputerInfo; }
            set
            {
                _selectedComputerInfo = value;
                // Any assignment enables delete, including null, because the value is not checked.
                // No code in this class sets the flag back to false.
                IsDeleteCommandEnable = true;
                OnPropertyChanged("SelectedComputerInfo");
            }
        }

        /// <summary>
        ///     Get or set if the delete command is enable
        /// </summary>
        public bool IsDeleteCommandEnable
        {
            get
            {
                return _isDeleteCommandEnable;
            }
            set
            {
                _isDeleteCommandEnable = value;
                OnPropertyChanged("IsDeleteCommandEnable");
            }
        }
        /// <summary>
        ///     IsLoadingDrives set if the system is loading
        /// </summary>
        public bool IsLoadingDrives
        {
            get
            {
                return _isLoadingDrives;
            }
            set
            {
                _isLoadingDrives = value;
                OnPropertyChanged("IsLoadingDrives");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        ///     The delete a selected computer from the Rescue Disk and Mini PC backup command
        /// </summary>
        public ICommand DeleteComputerFromDiskCommand { get; set; }

        #endregion

        #region Constructor(s)

        /// <summary>
        ///     Default constructor
        /// </summary>
        public ManageViewModel()
        {
            DeleteComputerFromDiskCommand = new DelegateCommand<object>(DeleteComputerEntry, OnCanDeleteComputerEntry);
            // Delete starts enabled before anything is selected, which is why DeleteComputerEntry
            // has to check for a null selection itself.
            IsDeleteCommandEnable = true;
            //Only for test
            //Create the computers List
            ComputersList = new ObservableCollection<ComputerInfo>
                                {
                                    new ComputerInfo
                                        {
                                            // Index is only display data here; deletion removes by
                                            // object reference, not by Index.
                                            Index = 1,
                                            Size = 100000,
                                            MotherBoard = "Computer1",
                                            Name = "Computer1",
                                            Path = "/rescue/cp1/",
                                            ServiceTag = "tag1"
                                        },
                                    new ComputerInfo
                                        {
                                            Index = 2,
                                            Size = 1000010,
                                            MotherBoard = "Computer2",
                                            Name = "Computer2",
                                            Path = "/rescue/cp2/",
                                            ServiceTag = "tag2"
                                        },
                                };
        }
        #endregion
        #region Private method(s)

        /// <summary>
        ///     Command that delete an entry in the computers list
        /// </summary>
        /// <param name="o">The current command parameter</param>
        private void DeleteComputerEntry(object o)
        {
            // With no selection, the command returns without showing the confirmation box.
            if (SelectedComputerInfo == null) return;
            ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.Instance.getValueByKey("IDS_RDIS_028"), MessageBoxButton.YesNo,
                                             ConfirmDeletionCallback);
        }
        /// <summary>
        /// Reads SelectedComputerInfo when the answer arrives, not when Delete was pressed. If the
        /// selection changes in between, the newer one is removed.
        /// </summary>
        private bool ConfirmDeletionCallback(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                // ObservableCollection.Remove does nothing when the item is not in the list, for
                // example after it was already removed. The callback still returns true in that
                // case.
                ComputersList.Remove(SelectedComputerInfo);
                return true;
            }
            // A No answer leaves the list unchanged and returns false.
            return false;
        }
        /// <summary>
        ///     On Can Execute method
        /// </summary>
        /// <param name="o">The incoming command parameter</param>
        /// <returns>Simple Boolean</returns>
        private static bool OnCanDeleteComputerEntry(object o)
        {
            // Always true; whether the button is enabled is driven by IsDeleteCommandEnable in the
            // view instead.
            return true;
        }
        #endregion
    }
}
