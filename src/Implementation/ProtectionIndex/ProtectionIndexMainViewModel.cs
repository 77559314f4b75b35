/*
 * Drives a protection summary screen whose feature flags, availability flags and index value are
 * fixed in the constructor, plus commands that each swap the main view for another page. The flags
 * and ProtectionIndex are plain auto-properties that never call OnPropertyChanged, so a bound view
 * only sees what the constructor assigned. Every page command follows one pattern: build a new
 * view, hand it to ViewBase.ChangeMainView, then attach a new view model. The back command returns
 * to Home instead. Every can-execute method returns true, so no button here is ever disabled.
 */
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Backup;
using BelmeRa.Implementation.DiskMaster;
using BelmeRa.Implementation.Restore;

namespace BelmeRa.Implementation.ProtectionIndex
{
	public class ProtectionIndexMainViewModel : ViewModelBase
	{
		#region Properties

		/// <summary>
		/// Goes back to Home; it is the only command in this class that passes true to
		/// ChangeMainView, as the back actions in QuantumViewModel also do.
		/// </summary>
		public ICommand OpenBackCommand { get; set; }

		/// <summary>
		/// Feature states; setting any of these after a view has bound raises no change
		/// notification from this class.
		/// </summary>
		public bool RMC { get; set; }
		public bool ADR { get; set; }
		public bool OSMedia { get; set; }
		public bool Upgrade { get; set; }
		public bool FSBSchedule { get; set; }
		public bool FSBLocation { get; set; }
		public bool RescueDisk { get; set; }
		public bool CloudActivation { get; set; }
		public bool Cdp { get; set; }

		#endregion

		#region Availabilities

		/// <summary>
		/// UpgradeIsAvailable and CloudActivationIsAvailable are never assigned in the constructor,
		/// so they keep the default false while the other seven are set to true.
		/// </summary>
		public bool RMCIsAvailable { get; set; }
		public bool ADRIsAvailable { get; set; }
		public bool OSMediaIsAvailable { get; set; }
		public bool RescueDiskIsAvailable { get; set; }
		public bool UpgradeIsAvailable { get; set; }
		public bool FSBScheduleIsAvailable { get; set; }
		public bool FSBLocationIsAvailable { get; set; }
		public bool CloudActivationIsAvailable { get; set; }
		public bool CdpIsAvailable { get; set; }

		#endregion


		#region action Properties

		/// <summary>
		/// Set to 6 in the constructor; nothing in this class derives it from the flags above.
		/// </summary>
		public int ProtectionIndex { get; set; }

		#endregion

		#region Commands

		public ICommand OpenBackupPageCommand { get; set; }
		public ICommand OpenRescueDiskPageCommand { get; set; }
		public ICommand OpenRecoveryMediaPageCommand { get; set; }
		public ICommand OpenRestorePageCommand { get; set; }
		public ICommand OpenManagePageCommand { get; set; }
		public ICommand OpenUpgradePageCommand { get; set; }

		#endregion

		#region Constructor

		public ProtectionIndexMainViewModel()
		{
			// The same DelegateCommand<object> wiring is used for every command here, with a
			// static can-execute that always returns true.
			OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);

		    RMC = true;
		    ADR = false;
		    OSMedia = true;
		    this.Upgrade = false;
		    FSBLocation = true;
		    FSBSchedule = false;
		    RescueDisk = true;
		    CloudActivation = true;
		    Cdp = true;
            
			#region Availabilities

			RMCIsAvailable = true;
			ADRIsAvailable = true;
			OSMediaIsAvailable = true;
			RescueDiskIsAvailable = true;
			FSBScheduleIsAvailable = true;
			FSBLocationIsAvailable = true;
            CdpIsAvailable = true;

			#endregion

			// Assigned once, with no notification, so changing it later will not update a bound
			// display.
			ProtectionIndex = 6;

			// Each page command gets a fresh view and view model on every execution, so no page
			// state carries over between visits.
			OpenBackupPageCommand = new DelegateCommand<object>(OpenBackupPage, OnCanOpenBackupPage);
			OpenRescueDiskPageCommand = new DelegateCommand<object>(OpenRescueDiskPage, OnCanOpenRescueDiskPage);
			OpenRecoveryMediaPageCommand = new DelegateCommand<object>(OpenRecoveryMediaPage, OnCanOpenRecoveryMediaPage);
			OpenRestorePageCommand = new DelegateCommand<object>(OpenRestorePage, OnCanOpenRestorePage);
			OpenUpgradePageCommand = new DelegateCommand<object>(OpenUpgradePage, OnCanOpenUpgradePage);
			OpenManagePageCommand = new DelegateCommand<object>(OpenManagePage, OnCanOpenManagePage);

		}

		#endregion

		#region Methods

		#region Open Back

		/// <summary>
		/// Unlike the page openers, VM is attached before ChangeMainView is called, and the second
		/// argument is true rather than false.
		/// </summary>
		private void OpenBack(object o)
		{
			STUIViews.Home view = new STUIViews.Home();
			view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view, true);
		}

		private static bool OnCanOpenBack(object o)
		{
			return true;
		}

		#endregion

		#region Open Backup Page

		/// <summary>
		/// ChangeMainView runs before VM is assigned, so the view is already swapped in when it
		/// receives its data context.
		/// </summary>
		private void OpenBackupPage(object o)
		{
			STUIViews.Backup.BackupMainView view = new STUIViews.Backup.BackupMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new Backup.BackupMainViewModel();
		}

		private static bool OnCanOpenBackupPage(object o)
		{
			return true;
		}

		#endregion

		#region Open Rescue Disk Page

		/// <summary>
		/// Rescue disk page uses DiskMasterMainViewModel, the same pairing QuantumViewModel uses
		/// for RescueMediaMain.
		/// </summary>
		private void OpenRescueDiskPage(object o)
		{
			STUIViews.DiskMaster.RescueMediaMain view = new STUIViews.DiskMaster.RescueMediaMain();
            ViewBase.ChangeMainView(view, false);
            view.VM = new DiskMasterMainViewModel();
		}

		private static bool OnCanOpenRescueDiskPage(object o)
		{
			return true;
		}

		#endregion

		#region Open Recovery Media Page

		private void OpenRecoveryMediaPage(object o)
		{
			STUIViews.RecoveryMedia.RecoveryMediaMainView view = new STUIViews.RecoveryMedia.RecoveryMediaMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new RecoveryMedia.RecoveryMediaMainViewModel();
		}

		private static bool OnCanOpenRecoveryMediaPage(object o)
		{
			return true;
		}

		#endregion

		#region Open Restore Page

		private void OpenRestorePage(object o)
		{
            STUIViews.Restore.RestoreMain view = new STUIViews.Restore.RestoreMain();
            ViewBase.ChangeMainView(view, false);
            view.VM = new RestoreMainViewModel();
		}

		private static bool OnCanOpenRestorePage(object o)
		{
			return true;
		}

		#endregion

		#region Open Manage Page

		private void OpenManagePage(object o)
		{
			STUIViews.Manage.ManageMainView view = new STUIViews.Manage.ManageMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new Manage.ManageMainViewModel();
		}

		private static bool OnCanOpenManagePage(object o)
		{
			return true;
		}

		#endregion

		#region Open Upgrade Page

		/// <summary>
		/// The namespace is qualified with Implementation because inside this class the simple name
		/// Upgrade resolves to the bool Upgrade property, not to the namespace.
		/// </summary>
		private void OpenUpgradePage(object o)
		{
			STUIViews.Upgrade.UpgradeMainView view = new STUIViews.Upgrade.UpgradeMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new Implementation.Upgrade.UpgradeMainViewModel();
		}

		private static bool OnCanOpenUpgradePage(object o)
		{
			return true;
		}

		#endregion


		#endregion

	}
}
