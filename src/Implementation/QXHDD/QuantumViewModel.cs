/*
 * Backs a prompt screen that offers to use a QXHDD device as a rescue disk, with a second role as
 * a small navigation hub. The two constructors wire different command sets: the parameterless one
 * sets only the back, upgrade and rescue-disk navigation commands, while the string one sets
 * YesCommand, NoCommand and Text and leaves the navigation commands null. The Yes action either
 * creates a rescue disk or moves existing recovery points. Both Yes actions differ only in the
 * flag they write to the shared RescueDiskUserSelection before opening the burning process sub
 * view.
 */
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.DiskMaster;
using STUIViews.DiskMaster.Create;
using STUIViews.Upgrade;
using BelmeRa.Implementation.DiskMaster;
using BelmeRa.Implementation.DiskMaster.Create;
using BelmeRa.Implementation.Upgrade;
using STUIViews;
using STUIViews.Common.Burning;

namespace BelmeRa.Implementation.QXHDD
{
	public class QuantumViewModel : ViewModelBase
	{
		#region Properties

		private string _text;
		/// <summary>
		/// Raises change notification, so the prompt chosen in the string constructor reaches a
		/// view bound before or after construction.
		/// </summary>
		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				OnPropertyChanged("Text");
			}
		}

		#endregion

		#region Commands

		public ICommand YesCommand { get; set; }
		public ICommand NoCommand { get; set; }
		public ICommand OpenBackCommand { get; private set; }
		public ICommand OpenUpgradePageCommand{ get; set;}
		public ICommand OpenRescueDiskPageCommand { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// YesCommand and NoCommand stay null when this constructor is used.
		/// </summary>
		public QuantumViewModel()
		{
			OpenUpgradePageCommand = new DelegateCommand<object>(OpenUpgradePage, OnCanOpenUpgradePage);
			OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
			OpenRescueDiskPageCommand = new DelegateCommand<object>(OpenRescueDiskPage, OnCanOpenRescueDiskPage);
		}

		#endregion

		#region ChosenHome Methods

		/// <summary>
		/// Static because it touches no instance state; it does the same work as EndQXHDD.
		/// </summary>
		private static void OpenBack(object o)
		{
			Home view = new Home();
			view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view, true);
		}

		private static bool OnCanOpenBack(object o)
		{
			return true;
		}

		#endregion

		#region Open Upgrade Page

		private static bool OnCanOpenUpgradePage(object o)
		{
			return true;
		}

		private static void OpenUpgradePage(object o)
		{
			UpgradeMainView view = new UpgradeMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new UpgradeMainViewModel();
		}

		#endregion

		#region Open Rescue Disk Page

		private static bool OnCanOpenRescueDiskPage(object o)
		{
			return true;
		}

		private static void OpenRescueDiskPage(object o)
		{
			RescueMediaMain view = new RescueMediaMain();
			ViewBase.ChangeMainView(view, false);
			view.VM = new DiskMasterMainViewModel();
		}

		#endregion

		/// <summary>
		/// Both helper checks return false, so the final branch runs: YesCommand is
		/// CreateRescueDisk and Text is the plain suggestion. The outer check alone picks the Yes
		/// action (move when an FSB exists, create otherwise); the inner check only picks the
		/// prompt wording.
		/// </summary>
		public QuantumViewModel(string sd)
		{
			NoCommand = new DelegateCommand<object>(EndQXHDD);

			if (UserAlreadyCreatedFsb())
			{
				if (UserAlreadyCreatedRecueDisk())
				{
					YesCommand = new DelegateCommand<object>(MoveFsbToQXHDD);
					Text = "Ask the user if he wants to use thw QXHDD as rescue disk to replace the previous one....";
				}
				else
				{
					YesCommand = new DelegateCommand<object>(MoveFsbToQXHDD);
					Text = "Suggest the user to use the QXHDD as rescue disk and inform him that existing....";
				}
			}
			else
			{
				if (UserAlreadyCreatedRecueDisk())
				{
					YesCommand = new DelegateCommand<object>(CreateRescueDisk);
					Text = "Ask the uer if he wants to use the QXHDD as rescue disk to replace the previous one....";
				}
				else
				{
					YesCommand = new DelegateCommand<object>(CreateRescueDisk);
					Text = "Suggest the user to use the QXHDD as rescue disk....";
				}
			}
		}

		/// <summary>
		/// Order matters: the main view is replaced, then IsRecoveryPointsMoveRequested is set to
		/// false, and only then is ProcessViewModel constructed and pushed as a sub view on top of
		/// the rescue media page.
		/// </summary>
		private void CreateRescueDisk(object obj)
		{
			RescueMediaMain mainControl = new RescueMediaMain();
            ViewBase.ChangeMainView(mainControl, false);
			mainControl.VM = new DiskMasterMainViewModel();

			ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsMoveRequested = false;

			ProcessView view = new ProcessView();
			view.VM = new ProcessViewModel();
            ViewBase.ChangeSubView(view, true);
		}

		/// <summary>
		/// No action: returns to a fresh Home view, passing true as the back navigation does.
		/// </summary>
		private void EndQXHDD(object obj)
		{
			Home view = new Home();
			view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view, true);
		}

		#region MoveFsbToQXHDD
		private void MoveFsbToQXHDD(object obj)
		{
			RescueMediaMain mainControl = new RescueMediaMain();
            ViewBase.ChangeMainView(mainControl, false);
			mainControl.VM = new DiskMasterMainViewModel();

			// True marks this as a move of existing recovery points; CreateRescueDisk writes false
			// to the same shared flag.
			ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsMoveRequested = true;

			ProcessView view = new ProcessView();
			view.VM = new ProcessViewModel();
            ViewBase.ChangeSubView(view, true);
		}
		#endregion

		#region UserAlreadyCreatedFsb

		/// <summary>
		/// Fixed to false, which decides which Yes action the string constructor wires.
		/// </summary>
		private bool UserAlreadyCreatedFsb()
		{
			return false;
		}

		#endregion

		#region UserAlreadyCreatedRecueDisk

		private bool UserAlreadyCreatedRecueDisk()
		{
			return false;
		}

		#endregion
	}
}
