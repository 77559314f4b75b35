/*
 * Drives the manage screen: a selected feature index picks which of five sub-pages (quotas,
 * delete, merge, archive, cloud) fills the sub-view, and a back command returns to Home. The
 * constructor wires both commands, then shows the quotas page at once by calling the switch
 * directly with index 0. FonctionalityChangedCommand ignores its parameter and reads
 * SelectedFeatureIndex, so the binding must have stored the new index before the command runs.
 */
using System.Windows;
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Manage.Archive;
using BelmeRa.Implementation.Manage.Cloud;
using BelmeRa.Implementation.Manage.Delete;
using BelmeRa.Implementation.Manage.Merge;
using BelmeRa.Implementation.Manage.Quotas;
using STUIViews;
using STUIViews.Manage.Archive;
using STUIViews.Manage.Cloud;
using STUIViews.Manage.Delete;
using STUIViews.Manage.Merge;
using STUIViews.Manage.Quotas;
using System.Windows.Forms;

namespace BelmeRa.Implementation.Manage
{
	public class ManageMainViewModel : ViewModelBase
	{
		private int _selectedFeatureIndex;
		public ICommand FonctionalityChangedCommand { get; set; }
		public ICommand OpenBackCommand { get; set; }

		public int SelectedFeatureIndex
		{
			get { return _selectedFeatureIndex; }
			set
			{
				_selectedFeatureIndex = value;
				OnPropertyChanged("SelectedFeatureIndex");
			}
		}

		public Visibility ShowCloudFeatures
		{
			// Always returns Visible, so any control bound to it is shown.
			get { return Visibility.Visible; }
		}

		public ManageMainViewModel()
		{
			OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
			FonctionalityChangedCommand = new DelegateCommand<object>(FunctionalityChanged, OnCanFunctionalityChanged);
			SelectedFeatureIndex = 0;
			FunctionalityChanged(SelectedFeatureIndex);
		}

		private void FunctionalityChanged(object o)
		{
			ViewBase newSubView = null;
			// Each case builds a fresh view and view model, so the earlier page's state is not
			// kept; an index outside 0 to 4 leaves newSubView null and the current sub-view stays.
			switch (SelectedFeatureIndex)
			{
				case 0:
					newSubView = new QuotasMainView
					{
						VM = new QuotasMainViewModel()
					};
					break;
				case 1:
					newSubView = new DeleteMainView
					{
						VM = new DeleteMainViewModel()
					};
					break;
				case 2:
					newSubView = new MergeMainView
					{
						VM = new MergeMainViewModel()
					};
					break;
				case 3:
					newSubView = new ArchiveMainView
					{
                        VM = new ArchiveMainViewModel()
					};
					break;
				case 4:
					newSubView = new CloudMainView
					{
                        VM = new CloudMainViewModel()
					};
					break;
			}

            if (newSubView != null)
			    ViewBase.ChangeSubView(newSubView);
		}

		private static bool OnCanFunctionalityChanged(object o)
		{
			return true;
		}

		private void OpenBack(object o)
		{
			var newMainView = new Home
			{
				VM = new HomeViewModel()
			};
			ViewBase.ChangeMainView(newMainView);
		}

		private static bool OnCanOpenBack(object o)
		{
			return true;
		}
	}
}
