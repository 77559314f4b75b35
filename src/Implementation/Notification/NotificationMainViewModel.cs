/*
 * Shows a list of notifications: the constructor builds three fixed entries (welcome, overview,
 * tips and tricks) from translated labels. It gives each an id, date, criticality and a delete
 * command bound to this view model, sorts them and marks notifications as viewed. Changing
 * SelectedIndex resorts the same collection in place, and deleting the last entry returns to Home.
 * The three factory methods are also kept in a static type-to-factory dictionary, filled on first
 * construction.
 */
using STUIMvvmCommon.ViewModel;
using System.Collections.Generic;
using STUIViews;
using System.Collections.ObjectModel;
using TranslateFrmk;
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUICore.Notification;
using System;
using STUIViewModels.Implementation.Notification;
using System.Linq;

namespace BelmeRa.Implementation.Notification
{
    public class NotificationMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Data source for the notification list
        /// </summary>
        private ObservableCollection<NotifDescription> notifications;

        /// <summary>
        /// Index of the current sort mode
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// List of the sort modes' labels
        /// </summary>
        public List<string> SortByItems { get; private set; }

        /// <summary>
        /// Resorts only when the index actually changes; since the field starts at 0, the
        /// constructor calls SortBy itself to get the first order.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    SortBy();
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }

        public ObservableCollection<NotifDescription> Notifications
        {
            get { return notifications; }
            set {
                if (notifications != value)
                {
                    notifications = value;
                    OnPropertyChanged("Notifications");
                }
            }
        }

        public ICommand OpenBackCommand { get; set; }

        public NotificationMainViewModel()
        {
            // assoc is static, so only the first instance in the process fills it; later instances
            // find it non-empty and keep it.
            if (assoc.Count == 0)
            {
                 FillAssoc();
            }
            OpenBackCommand = new DelegateCommand<object>(OpenBack);
            Notifications = new ObservableCollection<NotifDescription>();
            // The three labels are in the order of the SortBy cases, so positions 0, 1 and 2 must
            // keep matching those cases.
            SortByItems = new List<string>() { GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_004"),
                                                     GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_005"),
                                                     GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_006")
            };

            var notif = GetWelcomeNotif();
            notif.CreationDate = DateTime.Now;
            notif.Criticality = CriticalityEnum.Important;
            notif.DeleteCommand = new DelegateCommand<object>(DeleteCommand);
            // Ids 0, 1 and 2 must stay distinct, since DeleteCommand looks an entry up with
            // SingleOrDefault, which throws when two match.
            notif.NotificationID = 0;
            notif.NotifType = NotificationType.Welcome;
            this.Notifications.Add(notif);        

            notif = GetOverviewNotif();
            // Dated three days back, so under the default most-recent-first sort it comes after
            // the two entries created now.
            notif.CreationDate = DateTime.Now.AddDays(-3);
            notif.Criticality = CriticalityEnum.Regular;
            notif.DeleteCommand = new DelegateCommand<object>(DeleteCommand);
            notif.NotificationID = 1;
            notif.NotifType = NotificationType.Overview;
            this.Notifications.Add(notif);

            notif = GetTipsTricksNotif();
            notif.CreationDate = DateTime.Now;
            notif.Criticality = CriticalityEnum.Important;
            notif.DeleteCommand = new DelegateCommand<object>(DeleteCommand);
            notif.NotificationID = 2;
            notif.NotifType = NotificationType.TipsTrick;
            this.Notifications.Add(notif);            

            SortBy();

            // Runs after the list is filled and sorted, so the viewed mark is set each time this
            // page is constructed.
            NotificationManager.Instance.MarkAsViewed();
		}  
		/// <summary>
		/// Event
		/// </summary>
		/// <param name="o"></param>
        private void OpenBack(object o)
        {
            // Used by the back command and by DeleteCommand once the list is empty; it replaces
            // the main view with a new Home.
            Home newMainView = new Home
                                   {
                                       VM = new HomeViewModel()
                                   };
            ViewBase.ChangeMainView(newMainView);
        }

        /// <summary>
        /// Fills an acossiative type to identify notifications 
        /// </summary>
        private void FillAssoc()
        {
           // A new dictionary replaces the static one before the three entries are set, so a
           // repeated call leaves exactly these three mappings.
           assoc=new Dictionary<NotificationType, Func<NotifDescription>>();

            assoc[NotificationType.Welcome] = GetWelcomeNotif;
            assoc[NotificationType.Overview] = GetOverviewNotif;
            assoc[NotificationType.TipsTrick] = GetTipsTricksNotif;
        }

        /// <summary>
        /// Sets params for welcome notification
        /// </summary>
        /// <returns>Notification</returns>
        private NotifDescription GetWelcomeNotif()
        {
            return new NotifDescription
            {
                TitleLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_040"),
                DescripLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_009"),
                HasCommand = true,
                BtnLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_010")
            };
        }

        /// <summary>
        /// Sets params for overview notification
        /// </summary>
        /// <returns>Notification</returns>
        private NotifDescription GetOverviewNotif()
        {
            return new NotifDescription
            {
                TitleLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_042"),
                DescripLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_012"),
                HasCommand = true,
                BtnLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_013"),
            };
        }

        /// <summary>
        /// Sets params for tips and tricks notification
        /// </summary>
        /// <returns>Notification</returns>
        private NotifDescription GetTipsTricksNotif()
        {
            return new NotifDescription
            {
                TitleLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_043"),
                DescripLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_014"),
                HasCommand = true,
                BtnLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_NOTIF_015"),
            };
        }

        /// <summary>
        /// Finds notification with given id and deletes it
        /// </summary>
        /// <param name="obj">Integer parameter of the notigication id</param>
        private void DeleteCommand(object obj)
        {
            // Any parameter that is not a boxed int, including null, is ignored.
            if (obj is int)
            {
                int id = (int)obj;

                var notifDest = Notifications.SingleOrDefault((s) => s.NotificationID.Equals(id));
                if (notifDest != null)
                {
                    // Removal runs on the UI dispatcher because the collection is bound to the
                    // view; when the count drops to zero, for example after the third delete, the
                    // page goes back to Home.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Notifications.Remove(notifDest);
                        OnPropertyChanged("Notifications");
                        if (Notifications.Count == 0)
                            OpenBack(null);
                    }));
                }
            }
        }

        /// <summary>
        /// Sorts the notification list using selected mode
        /// </summary>
        public void SortBy()
        {
            // An index outside 0 to 2 leaves newSource null, and the list keeps its current order.
            IList<NotifDescription> newSource = null;

            switch (SelectedIndex)
            {
                case 0: /* most recent first */
                    newSource = Notifications.OrderByDescending((p) => p.CreationDate).ToList();
                    break;
                case 1: /* less recent first */
                    // Oldest first: Overview, dated three days back, comes before the two entries
                    // created now.
                    newSource = Notifications.OrderBy((p) => p.CreationDate).ToList();
                    break;
                case 2: /* most urgent first */
                    // Orders by the enum's underlying value, highest first; entries with equal
                    // criticality keep their previous relative order, since OrderByDescending is
                    // stable.
                    newSource = Notifications.OrderByDescending((p) => p.Criticality).ToList();
                    break;
                default: break;
            }

            if (newSource != null)
            {
                // newSource was copied with ToList, so clearing Notifications does not empty it;
                // refilling the same instance keeps existing bindings to it working.
                Notifications.Clear();
                foreach (NotifDescription item in newSource)
                {
                    Notifications.Add(item);
                }
                OnPropertyChanged("Notifications");
            }
        }

        private static IDictionary<NotificationType, Func<NotifDescription>> assoc = new Dictionary<NotificationType, Func<NotifDescription>>();
    }

}
