/*
 * Backs a screen listing items left out of the recovery media, opened from the disclaimer step.
 * The constructor wires BackCommand to return to the disclaimer and RecoverCommand to continue to
 * media creation, then fills ExcludedList with four fixed entries. The loading, drive, size and
 * description properties raise change notification but are never set in this class, so they keep
 * their defaults.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;

using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Common.Burning;
using STUIViews.RecoveryMedia.Adr;
using STUICore.RecoveryMedia;
using BelmeRa.Implementation.Scenarios;

namespace BelmeRa.Implementation.RecoveryMedia.ADR
{
	/// <summary>
	/// Lists the excluded items. Its BackCommand goes back to the disclaimer; RecoverCommand continues
	/// to media creation.
	/// </summary>
	internal class ExcludedViewViewModel : ViewModelBase
	{
		#region Properties

		/// <summary>
		/// Never assigned here, so it stays false unless a caller sets it.
		/// </summary>
		bool _isLoadingDrives;
		public bool IsLoadingDrives
		{
			get { return _isLoadingDrives;}
			set
			{
				_isLoadingDrives = value;
				OnPropertyChanged("IsLoadingDrives");
			}
		}

		RmcDrvInfo _selectedDrive;
		public RmcDrvInfo SelectedDrive
		{
			get { return _selectedDrive; }
			set
			{
				_selectedDrive = value;
				OnPropertyChanged("SelectedDrive");
			}
		}

		int _selectedIndex;
		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				_selectedIndex = value;
				OnPropertyChanged("SelectedIndex");
			}
		}

		long _contentSize;
		public long ContentSize
		{
			get { return _contentSize; }
			set
			{
				_contentSize = value;
				OnPropertyChanged("ContentSize");
			}
		}

		/// <summary>
		/// A plain auto-property; it is filled in the constructor before DisclaimerViewModel
		/// assigns this instance to the view, so the binding sees it. Replacing the whole
		/// collection later raises no notification, though adding or removing items does, through
		/// ObservableCollection.
		/// </summary>
		public ObservableCollection<ExcludedDescItem> ExcludedList { get; set; }

		#endregion

		#region Commands

		public ICommand BackCommand { get; set; }

    	/// <summary>
    	/// Notifies on change but is never set in this class, so it stays null.
    	/// </summary>
    	private string _recoverSpaceDescription;
		public string RecoverSpaceDescription
		{
			get { return _recoverSpaceDescription; }
			set { _recoverSpaceDescription = value;
			OnPropertyChanged("RecoverSpaceDescription"); }
		}

		public ICommand RecoverCommand { get; set; }
		public ICommand CancelRecoverCommand { get; set; }

		#endregion

		#region Constructor

		public ExcludedViewViewModel()
		{
			// CancelRecoverCommand is not assigned in this class.
			BackCommand = new DelegateCommand<object>(Back, OnCanRecoverSpace);
			// BackCommand also reuses OnCanRecoverSpace as its can-execute, so both commands are
			// always enabled.
			RecoverCommand = new DelegateCommand<object>(RecoverSpace, OnCanRecoverSpace);

			LoadExcludedItems();
		}

		#endregion

		#region RecoverSpace

		/// <summary>
		/// Four fixed entries named file1 to file4, each with the same archiving date text.
		/// </summary>
		private void LoadExcludedItems()
		{
			ExcludedList = new ObservableCollection<ExcludedDescItem>
			               	{
			               		new ExcludedDescItem
			               			{
			               				Description = "file1",
			               				LastArchivingDate = "20-02-2012"
			               			},
			               		new ExcludedDescItem
			               			{
			               				Description = "file2",
			               				LastArchivingDate = "20-02-2012"
			               			},
			               		new ExcludedDescItem
			               			{
			               				Description = "file3",
			               				LastArchivingDate = "20-02-2012"
			               			},
			               		new ExcludedDescItem
			               			{
			               				Description = "file4",
			               				LastArchivingDate = "20-02-2012"
			               			}
			               	};
		}

		#region RecoverSpace

		/// <summary>
		/// Leads to the same media creation step as DriveSelectionViewModel's validate command.
		/// </summary>
		private void RecoverSpace(object o)
		{
			MediaCreationView subView = new MediaCreationView();
			subView.VM = new MediaCreationViewModel();
            ViewBase.ChangeSubView(subView, true);
		}

		/// <summary>
		/// Goes back to the disclaimer, which opened this view.
		/// </summary>
		private void Back(object o)
		{
			ViewBase.ChangeSubView(new DisclaimerView { VM = new DisclaimerViewModel() }, true);
		}

		private static bool OnCanRecoverSpace(object o)
		{
			return true;
		}

		#endregion

		#endregion
	}
	/// <summary>
	/// One row of ExcludedList; the archiving date is kept as preformatted text, and neither
	/// property raises change notification, so edits after binding will not refresh the row.
	/// </summary>
	public class ExcludedDescItem
	{
		public string Description { get; set; }
		public string LastArchivingDate { get; set; }
	}
}
