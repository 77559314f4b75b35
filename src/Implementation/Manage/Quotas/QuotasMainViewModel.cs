/*
 * Edits a storage quota: the constructor loads the stored StQuotaInfo into QuotasValue, with
 * bounds of 5 and 30 exposed for the UI. The value-changed command only sets IsQuotasChanged, and
 * the apply command writes QuotasValue back into the same loaded object, saves it and returns to
 * Home.
 */
using System.Windows.Input;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Manage.Quotas;
using System.Timers;
using STUICore.Manage.Quotas;
using STUICore.Logging;

using STUIMvvmCommon.View;

namespace BelmeRa.Implementation.Manage.Quotas
{
	public class QuotasMainViewModel : ViewModelBase
	{
		public ICommand ApplyQuotasCommand { get; set; }
		private double _quotasValue;
		private double _quotasMinimum;
		private double _quotasMaximum;
		public ICommand QuotasValueChangedCommand { get; set; }
		private bool _isQuotasChanged;
		/// <summary>
		/// Loaded once in LoadQuotas and reused by SaveQuotas, so fields other than AvailableSize
		/// keep their loaded values when saved.
		/// </summary>
		private StQuotaInfo _quotas;

		public double QuotasValue
		{
			get { return _quotasValue; }
			set { _quotasValue = value; OnPropertyChanged("QuotasValue"); }
		}

		public double QuotasMinimum
		{
			get { return _quotasMinimum; }
			set { _quotasMinimum = value; OnPropertyChanged("QuotasMinimum"); }
		}

		public double QuotasMaximum
		{
			get { return _quotasMaximum; }
			set { _quotasMaximum = value; OnPropertyChanged("QuotasMaximum"); }
		}

		public bool IsQuotasChanged
		{
			get { return _isQuotasChanged; }
			set { _isQuotasChanged = value; OnPropertyChanged("IsQuotasChanged"); }
		}

		public QuotasMainViewModel()
		{
			ApplyQuotasCommand = new DelegateCommand<object>(ApplyQuotas, OnCanApplyQuotas);
			QuotasValueChangedCommand = new DelegateCommand<object>(QuotasValueChanged, OnCanQuotasValueChanged);
			IsQuotasChanged = false;
			LoadQuotas();
		}

		private void LoadQuotas()
		{
			_quotas = StQuotaManagement.LoadStQuotaInfos();

			// When nothing is loaded, a default StQuotaInfo is used and QuotasValue starts at the
			// minimum of 5, so Apply never saves 0.
			if (_quotas != null)
				QuotasValue = _quotas.AvailableSize;
			else
			{
				UILoger.Log("Quotas object is not set. Creating a default one");
				_quotas = new StQuotaInfo();
				QuotasValue = 5;
			}

			QuotasMinimum = 5;
			QuotasMaximum = 30;
		}

		private void SaveQuotas()
		{
			// The cast truncates toward zero, so a value of 12.7 is saved as 12.
			_quotas.AvailableSize = (int)QuotasValue;
			StQuotaManagement.SaveStQuotaInfos(_quotas);
		}

		private void QuotasValueChanged(object o)
		{
			IsQuotasChanged = true;
		}

		private static bool OnCanQuotasValueChanged(object o)
		{
			return true;
		}

		private void ApplyQuotas(object o)
		{
			// Saving happens before the main view is replaced, so Home is built after the new
			// quota is stored.
			SaveQuotas();
			var newMainView = new Home
								  {
									  VM = new HomeViewModel()
								  };
			ViewBase.ChangeMainView(newMainView);
		}

		private static bool OnCanApplyQuotas(object o)
		{
			return true;
		}
	}
}
