/*
 * Drives a cloud account screen with login, create, edit and finalize forms, chosen through
 * FormToShow and Context. Each constructor first shows a modal scenario chooser, and InitScenar
 * turns the chosen Action into an initial context and an edit permission. Validate opens a second
 * chooser whose outcome list depends on Context, then ValidateAction maps the picked Action to a
 * translated message and shows it; success outcomes pass GoToHomePage as the callback. The
 * two-argument constructor applies the edit permission later, through a thread pool wait that
 * posts back to the dispatcher. Cancel and GoBack either stay put for a DataRestoreMainViewModel
 * caller or switch the sub view to a new CloudBackupMainView.
 */
#region Namespace references
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using STCommonData.Context;
using STUICore;
using STUICore.Backup.Cloud;
using STUICore.Core;
using STUICore.MonitorNetwork;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Backup.CloudBackup;
using STUIViews.Backup.CloudBackup.UserAccount;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using TranslateFrmk;
using BelmeRa.Implementation.Restore.Data;
using STOLIndexManagement;
using System.Windows.Controls;
#endregion

namespace BelmeRa.Implementation.Backup.CloudBackup.UserAccount
{
    /// <summary>
    /// The two constructors wire different commands: the one-argument one runs InitComponent and
    /// builds the whole command set, while the two-argument one builds only the validate, cancel
    /// and form-validation commands and records the caller that navigation later checks.
    /// </summary>
    public class CloudBackupUserAccountViewModel : ViewModelBase
    {

        #region private const
        /// <summary>
        /// Values assigned to FormToShow: 0 is the login form, 1 is the create form and 2 is the
        /// update form; InitComponent starts at LoginForm.
        /// </summary>
        private const int LoginForm = 0;
        private const int CreateForm = 1;
        private const int UpdateForm = 2;

        /// <summary>
        /// Set only by the two-argument constructor and null otherwise; Cancel and GoBack pick
        /// their navigation by testing its runtime type.
        /// </summary>
        private readonly object caller;
        /// <summary>
        /// Assigned only in the one-argument constructor, so this and onlineAccountSettings stay
        /// null when the two-argument constructor is used.
        /// </summary>
        private readonly OLAccount onlineAccount;
        private readonly OLAccountSettings onlineAccountSettings;
        private CloudBackupUserAccountView view;

        private string userName;
        private string emailAddress;

        private string country;
        /// <summary>
        /// Kept as an int where 1 means on; the Autorenew property converts it to and from a bool.
        /// </summary>
        private int autoRenew;

        private string firstName;
        private string lastName;
        private string homeNumber;

        private string businessPhone;
        private string cellPhone;
        private string address1;
        private string address2;

        private string postal;
        private string state;
        private string city;

        private bool onlineEulaChecked;
        private Visibility editAccountVisibility;
        /// <summary>
        /// Only Close reads this; it stops the check and clears the reference when it is non-null.
        /// </summary>
        private CheckNetworkStatus cns;

        /// <summary>
        /// First holds the scenario picked at construction; Validate overwrites it with the outcome
        /// pick, and ValidateAction switches on its Action.
        /// </summary>
        private Scenario scenar;
        private string cancelButtonLabel = string.Empty;
        private bool internalUserRememberMe = true;

        private Visibility titleVisibility;
        private bool canCreateAccount;
        #endregion


        #region Public Properties

        public CloudProfileInfo CurrentCloudProfileInfo { get; set; }

        /// <summary>
        /// Registered without metadata, so its default is false until a constructor or the
        /// background work assigns it.
        /// </summary>
        private static readonly DependencyProperty CanModifyOnlineSettingsProperty =
            DependencyProperty.Register("CanModifyOnlineSettings", typeof(bool), typeof(CloudBackupUserAccountViewModel));

        public bool CanModifyOnlineSettings
        {
            get { return (bool)GetValue(CanModifyOnlineSettingsProperty); }
            set { SetValue(CanModifyOnlineSettingsProperty, value); }
        }

        public ICommand ValidateCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand ValideFormsCommand { get; private set; }

        public ICommand ClickURLCommand { get; private set; }

        public bool ConnectionIsValid { get; private set; }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public string EmailAddress
        {
            get { return emailAddress; }
            set
            {
                emailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        public string Country
        {
            get { return country; }
            set
            {
                country = value;
                OnPropertyChanged("Country");
            }
        }

        /// <summary>
        /// The getter never returns null; the setter stores 1 only for true, so both null and false
        /// store 0.
        /// </summary>
        public bool? Autorenew
        {
            get { return autoRenew == 1; }
            set
            {
                autoRenew = value == true ? 1 : 0;
                OnPropertyChanged("Autorenew");
            }

        }

        public string FirstName
        {
            get { return firstName; }
            set
            {
                firstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get { return lastName; }
            set
            {
                lastName = value;
                OnPropertyChanged("LastName");
            }
        }

        public string HomeNumber
        {
            get { return homeNumber; }
            set
            {
                homeNumber = value;
                OnPropertyChanged("HomeNumber");
            }
        }

        public string BusinessPhone
        {
            get { return businessPhone; }
            set
            {
                businessPhone = value;
                OnPropertyChanged("BusinessPhone");
            }
        }

        public string CellPhone
        {
            get { return cellPhone; }
            set
            {
                cellPhone = value;
                OnPropertyChanged("CellPhone");
            }
        }

        public string Address1
        {
            get { return address1; }
            set
            {
                address1 = value;
                OnPropertyChanged("Address1");
            }
        }

        public string Address2
        {
            get { return address2; }
            set
            {
                address2 = value;
                OnPropertyChanged("Address2");
            }
        }

        public string Postal
        {
            get { return postal; }
            set
            {
                postal = value;
                OnPropertyChanged("Postal");
            }
        }

        public string State
        {
            get { return state; }
            set
            {
                state = value;
                OnPropertyChanged("State");
            }
        }

        public string City
        {
            get { return city; }
            set
            {
                city = value;
                OnPropertyChanged("City");
            }
        }

        /// <summary>
        /// InitScenar can overwrite this field directly during construction, which skips the
        /// Context setter, ValideForms and any change notification.
        /// </summary>
        private AccountContextEnum context = AccountContextEnum.CreateForm;

        /// <summary>
        /// Switching context also calls ValideForms, which enables saving, and notifies
        /// CreateAccountVisibility, the only property derived from it; no notification named
        /// Context is raised.
        /// </summary>
        public AccountContextEnum Context
        {
            get { return context; }
            set
            {
                context = value;
                this.ValideForms(null);
                OnPropertyChanged("CreateAccountVisibility");
            }
        }

        public string CancelButtonLabel
        {
            get { return cancelButtonLabel; }
            set
            {
                cancelButtonLabel = value;
                OnPropertyChanged("CancelButtonLabel");
            }
        }

        private bool userRememberMe = true;
        /// <summary>
        /// Reads and writes internalUserRememberMe, which starts as true.
        /// </summary>
        public bool UserRememberMe
        {
            get { return internalUserRememberMe; }
            set
            {
                internalUserRememberMe = value;
                OnPropertyChanged("UserRememberMe");
            }
        }

        /// <summary>
        /// Follows Context, whose setter raises the change notification.
        /// </summary>
        public Visibility CreateAccountVisibility
        {
            get
            {
                // Only the LoginForm context shows the create-account area; every other context
                // hides it and keeps its layout space.
                if (this.Context != AccountContextEnum.LoginForm) return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility EditAccountVisibility
        {
            get { return editAccountVisibility; }
            set
            {
                editAccountVisibility = value;
                OnPropertyChanged("EditAccountVisibility");
            }
        }

        public bool OnlineEulaChecked
        {
            get { return onlineEulaChecked; }
            set
            {
                // Raises the notification only on an actual change, so setting the same value
                // again does nothing.
                if(onlineEulaChecked != value)
                {
                    onlineEulaChecked = value;
                    OnPropertyChanged("OnlineEulaChecked");
                }
            }
        }

        /// <summary>
        /// The setter is private and raises no notification; ValideForms raises SaveIsAllowed
        /// explicitly after setting it.
        /// </summary>
        public bool SaveIsAllowed { get; private set; }

        public ObservableCollection<ProcessInfo> ProcessInfos { get; private set; }

        public bool CancelIsAllowed { get; private set; }
        public ICommand OnlineEulaCommand { get; private set; }

        public ICommand CreateAccountCommand { get; private set; }

        public ICommand CheckUserNameCommand { get; private set; }

        public ICommand ShowCreateAccountPopupCommand { get; private set; }
        public ICommand FinalizeAccountAccountCommand { get; private set; }
        public ICommand EditAccountCommand { get; private set; }

        public ObservableCollection<ProcessInfo> ProcessCreationAccountInfos { get; private set; }

        #endregion

        #region C'Tor

        /// <summary>
        /// Before it touches the view, this constructor blocks on a modal scenario dialog; the rest
        /// of the setup runs only after that dialog closes.
        /// </summary>
        public CloudBackupUserAccountViewModel(CloudBackupUserAccountView inView)
        {
            /* Init Stub*/
            ScenarioViewModel scenarVM = new ScenarioViewModel();
            ScenariosMainView scenarView = new ScenariosMainView();
            // Closing the window from RequestClose is what makes ShowDialog below return.
            scenarVM.RequestClose += (e, o) =>
            {
                scenarView.Close();
            };
            scenarVM.Scenarios = ConstructScenarios();
            scenarView.VM = scenarVM;
            scenarView.ShowDialog();

            scenar = scenarVM.Scenario;
            // Sets the context field and the scenario edit permission; this constructor later sets
            // CanModifyOnlineSettings to true directly rather than reading that permission.
            this.InitScenar(scenar.Action);

            /* End Stub */


            this.view = inView;

            // Must run before the registry read, because InitComponent resets OnlineEulaChecked to
            // false and the stored value then overrides it.
            InitComponent();

            // An empty or missing value keeps the false from InitComponent; a non-empty value
            // other than true or false, in any letter case, makes bool.Parse throw.
            string EULARegistry = RegistryHelper.ReadInRegistryDataSafe("cloudEULA");
            if (!string.IsNullOrEmpty(EULARegistry))
            {
                this.OnlineEulaChecked = bool.Parse(EULARegistry);
            }

            // Every text field starts empty and autorenew starts at 1.
            onlineAccountSettings = new OLAccountSettings
            {
                accountname = string.Empty,
                address1 = string.Empty,
                address2 = string.Empty,
                autorenew = 1,
                brand = string.Empty,
                businessphone = string.Empty,
                cellphone = string.Empty,
                city = string.Empty,
                country = string.Empty,
                customernumber = string.Empty,
                emailaddress = string.Empty,
                firstname = string.Empty,
                homenumber = string.Empty,
                language = string.Empty,
                lastname = string.Empty,
                licensekey = string.Empty,
                lob = string.Empty,
                mod = string.Empty,
                postal = string.Empty,
                servicetag = string.Empty,
                sku = string.Empty,
                state = string.Empty
            };
            onlineAccount = new OLAccount { Login = "DBAR Simulator", PassWord = "simulator" };
            userRememberMe = true;

            // Raised explicitly so bindings reread the property once construction has finished.
            this.OnPropertyChanged("UserRememberMe");
            // Editing is enabled at once here, whereas the two-argument constructor enables it
            // only after its background delay.
            this.CanModifyOnlineSettings = true;

            // The label comes from the translation manager, with a different key than the
            // two-argument constructor uses.
            CancelButtonLabel = GenericTranslateManager.Instance.getValueByKey("IDS_DS_004");
            this.EditAccountVisibility = global::System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Unlike the other constructor, it does not run InitComponent, so the create, edit,
        /// finalize and URL commands and both ProcessInfo collections stay unset.
        /// </summary>
        public CloudBackupUserAccountViewModel(CloudBackupUserAccountView newView, object newCaller)
        {
            /* Init Stub*/
            ScenarioViewModel scenarVM = new ScenarioViewModel();
            ScenariosMainView scenarView = new ScenariosMainView();
            scenarVM.RequestClose += (e, o) =>
            {
                scenarView.Close();
            };
            scenarVM.Scenarios = ConstructScenarios();
            scenarView.VM = scenarVM;
            scenarView.ShowDialog();

            scenar = scenarVM.Scenario;
            this.InitScenar(scenar.Action);
            /* End Stub */

            ValidateCommand = new DelegateCommand<object>(Validate, OnCanValidate);
            CancelCommand = new DelegateCommand<object>(Cancel, OnCanCancel);
            ValideFormsCommand = new DelegateCommand<object>(ValideForms, OnCanValideForms);
            OnlineEulaCommand = null;

            view = newView;
            caller = newCaller;

            this.CancelButtonLabel = GenericTranslateManager.Instance.getValueByKey("IDS_OCDP_039");

            // Loads the cloud profile info once, when the view model is built.
            CurrentCloudProfileInfo = CloudProfileManagement.LoadProfileInfo();

            // Starts disabled; BackgroundWorkerDoWork later replaces this with the permission that
            // InitScenar derived from the chosen scenario.
            this.CanModifyOnlineSettings = false;

            // The work item waits, then posts back to the UI thread.
            ThreadPool.QueueUserWorkItem(BackgroundWorkerDoWork);
        }

        /// <summary>
        /// Establishes the defaults the one-argument constructor relies on: the login form, cancel
        /// enabled, save disabled, the EULA unchecked and all the commands.
        /// </summary>
        private void InitComponent()
        {
            this.titleVisibility = global::System.Windows.Visibility.Visible;
            this.FormToShow = LoginForm;
            this.CancelIsAllowed = true;
            this.SaveIsAllowed = false;
            this.OnlineEulaChecked = false;
            this.CreateAccountCommand = new DelegateCommand<object>(this.ShowCreateAccountPopup);
            this.ValidateCommand = new DelegateCommand<object>(Validate, OnCanValidate);
            this.CancelCommand = new DelegateCommand<object>(Cancel, OnCanCancel);
            this.ValideFormsCommand = new DelegateCommand<object>(ValideForms, OnCanValideForms);
            this.ClickURLCommand = new DelegateCommand<object>(ClickUrl);
            this.CheckUserNameCommand = new DelegateCommand<object>(null);
            this.ShowCreateAccountPopupCommand = new DelegateCommand<object>(this.ShowCreateAccountPopup);
            this.EditAccountCommand = new DelegateCommand<object>(this.ShowEditAccountPopup);
            this.FinalizeAccountAccountCommand = new DelegateCommand<object>(this.ShowFinalizeAccountFlow);

            // Each collection starts with one entry: a translated description in the Inconsistent
            // state.
            ProcessInfos = new ObservableCollection<ProcessInfo> { new ProcessInfo { Description = GenericTranslateManager.Instance.getValueByKey("IDS_RDIS_042") , State = ProcessControlState.Inconsistent} };
            ProcessCreationAccountInfos = new ObservableCollection<ProcessInfo> { new ProcessInfo { Description = GenericTranslateManager.Instance.getValueByKey("IDS_RDIS_042") , State = ProcessControlState.Inconsistent} };

            bool visible;
            // bool.TryParse leaves visible false for a missing or unparsable value; for example
            // "True" makes the finalize entry Visible, while no registry value makes it Collapsed.
            string registryValue = RegistryHelper.ReadInRegistryDataSafe("FinalizeCloudAccount");
            bool.TryParse(registryValue, out visible);

            this.FinalizeAccountVisibility = visible ? Visibility.Visible : Visibility.Collapsed;   
        }

        private Visibility finalizeAccountVisibility;
        private Visibility viewNewUserAccountVisibility;
        private int formToShow;
        private bool scenarCanModifyOnlineSettings;

        /// <summary>
        /// This setter and the next two notify only when the value really changes.
        /// </summary>
        public Visibility FinalizeAccountVisibility 
        {
            get { return this.finalizeAccountVisibility; }
            set
            {
                if (this.finalizeAccountVisibility != value)
                {
                    this.finalizeAccountVisibility = value;
                    this.OnPropertyChanged("FinalizeAccountVisibility");
                }
            }
        }

        public Visibility ViewNewUserAccountVisibility
        {
            get { return this.viewNewUserAccountVisibility; }
            set
            {
                if (this.viewNewUserAccountVisibility != value)
                {
                    this.viewNewUserAccountVisibility = value;
                    this.OnPropertyChanged("ViewNewUserAccountVisibility");
                }
            }
        }

        public int FormToShow
        {
            get { return this.formToShow; }
            set
            {
                if (this.formToShow != value)
                {
                    this.formToShow = value;
                    this.OnPropertyChanged("FormToShow");
                }
            }
        }

        /// <summary>
        /// Shows the create form index while setting Context to LoginForm, so
        /// CreateAccountVisibility stays Visible; the Context setter also enables saving.
        /// </summary>
        private void ShowFinalizeAccountFlow(object obj)
        {
            this.canCreateAccount = true;
            this.FormToShow = CreateForm;
            this.Context = AccountContextEnum.LoginForm;
        }

        /// <summary>
        /// The fields are filled through a BeginInvoke rather than inline, so the form switch and
        /// context change are applied before they are populated.
        /// </summary>
        private void ShowEditAccountPopup(object obj)
        {
            this.FormToShow = UpdateForm;
            this.Context = STUIViews.Backup.CloudBackup.AccountContextEnum.EditAccountForm;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GetAccountInfos();
            }));
        }

        /// <summary>
        /// Assigns fixed literal values, and each setter raises its own notification so the edit
        /// form shows them.
        /// </summary>
        private void GetAccountInfos()
        {

            this.EmailAddress = @"simulator@mail.example";
            this.Country = "United States Of America";
            this.FirstName = @"John";
            this.LastName = @"Smith";
            this.Address1 = @"DBAR Address";
            this.Address2 = String.Empty;
            this.Postal = "32423";
            this.City = @"DBAR City";
            this.State = @"DBAR State";
        }


        /// <summary>
        /// Context is set before FormToShow, so saving is already enabled and
        /// CreateAccountVisibility already updated when the form index changes.
        /// </summary>
        private void ShowCreateAccountPopup(object obj)
        {
            this.Context = AccountContextEnum.NewAccountForm;
            this.FormToShow = CreateForm;
        }

        /// <summary>
        /// Waits one second on the thread pool thread, then applies the scenario's edit permission
        /// on the UI thread.
        /// </summary>
        private void BackgroundWorkerDoWork(object state)
        {
            Thread.Sleep(1000);
            // Background priority lets rendering and input handling run before the permission is
            // applied.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.CanModifyOnlineSettings = scenarCanModifyOnlineSettings;
                // Raised in addition to the dependency property setter, so listeners to the view
                // model's own change event see the update as well.
                this.OnPropertyChanged("CanModifyOnlineSettings");
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// The argument is ignored; saving is enabled whenever this runs, whether through the
        /// command or through the Context setter.
        /// </summary>
        private void ValideForms(object o)
        {
            this.SaveIsAllowed = true;
            this.OnPropertyChanged("SaveIsAllowed");
        }


        /// <summary>
        /// Returns at once; Close then runs on a thread pool thread.
        /// </summary>
        public override void ClearEvent()
        {
            ThreadPool.QueueUserWorkItem(Close);
        }

        private static void ClickUrl(object o)
        {
            // With no format arguments, String.Format returns the configured text unchanged except
            // for braces, so any brace in the setting must be doubled or it throws; a missing
            // setting makes it throw as well.
            string url = String.Format(ConfigurationManager.AppSettings["OnlineBackupPortalForgotPassword"]);
            STUICore.Core.Helper.OpenUrl(new Uri(url));
        }


        /// <summary>
        /// Permet de savoir si on peut ou non valider
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static bool OnCanValideForms(object o) { return true; }
        /// <summary>
        /// This and OnCanValidate always return true, so the cancel and validate commands are never
        /// disabled.
        /// </summary>
        private static bool OnCanCancel(object o) { return true; }
        private static bool OnCanValidate(object o) { return true; }
        
        #endregion

        /// <summary>
        /// The Action values 1 to 3 are the ones InitScenar understands, and the first entry is
        /// checked.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>
            {
                new Scenario
                {
                    Action = 1, Checked = true, Label = "User has not already set cloud account"
                },
                new Scenario
                {
                    Action = 2, Checked = false, Label = "User has already set cloud account"
                },
                new Scenario
                {
                    Action = 3, Checked= false, Label = "Network Down"
                }
            };
        }

        /// <summary>
        /// For example, action 3 leaves context at its default, disables editing and collapses the
        /// new-user area, while actions 1 and 2 set the login or create context and allow editing.
        /// </summary>
        private void InitScenar(int actionType)
        {
            // Reset before the switch, so only action 3 ends up with the area collapsed.
            ViewNewUserAccountVisibility = Visibility.Visible;
            switch (actionType)
            {
                case 1:
                    this.context = AccountContextEnum.LoginForm;
                    scenarCanModifyOnlineSettings = true;
                    break;
                case 2:
                    this.context = AccountContextEnum.CreateForm;
                    scenarCanModifyOnlineSettings = true;
                    break;
                case 3:
                    scenarCanModifyOnlineSettings = false;
                    ViewNewUserAccountVisibility = Visibility.Collapsed;
                    break;
                default:
                    scenarCanModifyOnlineSettings = true;
                    break;

            }
        }

        #region Window Manipulation
        /// <summary>
        /// A DataRestoreMainViewModel caller gets its stored online login and password cleared and
        /// no navigation happens; any other caller, or none, sends the user to a new
        /// CloudBackupMainView.
        /// </summary>
        private void Cancel(object o)
        {
            if (caller != null)
            {
                if (caller is Implementation.Restore.Data.DataRestoreMainViewModel)
                {
                    WorkContext.Instance.ContextSettings["OLLogin"] = string.Empty;
                    WorkContext.Instance.ContextSettings["OLPassword"] = string.Empty;
                    return;
                }
                CloudBackupMainView view = new CloudBackupMainView();
                view.VM = new CloudBackupMainViewModel();
                ViewBase.ChangeSubView(view,true);
                return;
            }

            CloudBackupMainView newView = new CloudBackupMainView();
            newView.VM = new CloudBackupMainViewModel();
            ViewBase.ChangeSubView(newView,true);
        }

        /// <summary>
        /// The two login outcomes, Actions 0 and 1, which ValidateAction maps to the credential
        /// messages; success is pre-checked.
        /// </summary>
        private List<Scenario> InitAccountCredentialScenario()
        {
            return new List<Scenario>
            {
                new Scenario
                {
                    Checked = true, Label = "Login Successful", Action = 0
                },
                new Scenario
                {
                    Checked = false, Label = "Login failed", Action = 1
                }

            };
        }

        /// <summary>
        /// Creation outcomes use Actions 2 to 5, and only 5 is treated as a success by
        /// ValidateAction.
        /// </summary>
        private List<Scenario> InitAccountCreationScenario()
        {
            return new List<Scenario>
            {
                new Scenario
                {
                    Checked = true, Label = "Error occurred", Action = 2
                },
                new Scenario
                {
                    Checked = false, Label = "Internal server error", Action = 3
                },
                new Scenario
                {
                    Checked = false, Label = "Username already created", Action = 4
                },
                new Scenario
                {
                    Checked = false, Label = "Account creation succeeded", Action = 5
                }
            };
        }

        /// <summary>
        /// Update outcomes use Actions 6 and 7, and only 6 gets the navigation callback.
        /// </summary>
        private List<Scenario> InitAccountUpdateScenario()
        {
            return new List<Scenario>()
            {
                new Scenario
                {
                    Checked = true, Label = "Update ok", Action = 6
                },
                new Scenario
                {
                    Checked = false, Label = "Update fail", Action = 7
                }
            };
        }

        /// <summary>
        /// Only Actions 0, 5 and 6 attach GoToHomePage, so only those messages navigate back when
        /// dismissed; any Action with no matching case shows a message with neither a key nor a
        /// callback.
        /// </summary>
        private void ValidateAction()
        {
            string messageKey = string.Empty;
            DialogCallbackDelegate action = null;
            switch (scenar.Action)
            {
                case 0:
                    messageKey = "IDS_OCDP_108"; // Credentials Ok
                    action = GoToHomePage;
                    break;
                case 1:
                    messageKey = "IDS_OCDP_109"; // Credentials nok
                    break;
                case 2:
                    messageKey = "IDS_OCDP_065"; // Error occurred
                    break;
                case 3:
                    messageKey = "IDS_OCDP_096"; // internal Server Error
                    break;
                case 4:
                    messageKey = "IDS_OCDP_097"; // Username already used
                    break;
                case 5:
                    messageKey = "IDS_OCDP_110";
                    action = GoToHomePage; // Account creation succeeded
                    break;
                case 6:
                    messageKey = "IDS_UPDT_006";
                    action = GoToHomePage; // Account update succeeded
                    break;
                case 7:
                    messageKey = "IDS_ERR_003";
                    break;
            }
            // Validate runs from a command on the UI thread, so this Invoke runs synchronously on
            // that thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The translated text and the chosen callback, which may be null, go to the
                // message box delegate with a single OK button.
                ViewModelSimulationFactory.ShowMessageBox.Invoke(GenericTranslateManager.GetInstance().getValueByKey(messageKey), STUIMvvmCommon.Service.MessageBoxButton.Ok, action);

            }));
        }


        /// <summary>
        /// Méthode de validation du formulaire, il conte tient les champs d'informations ainsi que login et mot de passe qui doit forcément être rempli
        /// </summary>
        /// <param name="o"></param>
        private void Validate(object o)
        {
            // Builds a fresh chooser on every validation, so each attempt asks again for the
            // outcome to simulate.
            ScenarioViewModel scenarVM = new ScenarioViewModel();
            var scenarView = new ScenariosMainView();
            scenarVM.RequestClose += (e, s) =>
            {
                scenarView.Close();
            };
            // LoginForm and CreateForm both use the login outcome list; if Context matches none of
            // the four values, no list is assigned before the dialog opens.
            if (Context == AccountContextEnum.LoginForm)
            {
                // Login
                scenarVM.Scenarios = InitAccountCredentialScenario();
            }
            else if (Context == AccountContextEnum.CreateForm)
            {
                // Create
                scenarVM.Scenarios = InitAccountCredentialScenario();
            }
            else if (Context == AccountContextEnum.EditAccountForm)
            {
                // Update
                scenarVM.Scenarios = InitAccountUpdateScenario();
            }
            else if (Context == AccountContextEnum.NewAccountForm)
            {
                // Creation
                scenarVM.Scenarios = InitAccountCreationScenario();
            }                        

            scenarView.VM = scenarVM;
            scenarView.ShowDialog();
            // This replaces the scenario picked at construction, so later code sees only the
            // outcome pick; for example, in the edit context choosing Update fail gives Action 7
            // and a message with no callback.
            scenar = scenarVM.Scenario;

            this.ValidateAction();
        }

        /// <summary>
        /// Matches Cancel's navigation but leaves the stored login and password in place when the
        /// caller is a DataRestoreMainViewModel.
        /// </summary>
        private void GoBack()
        {
            if (caller != null)
            {
                if (caller is DataRestoreMainViewModel)
                {
                    return;
                }
                CloudBackupMainView newView = new CloudBackupMainView();
                newView.VM = new CloudBackupMainViewModel();
                ViewBase.ChangeSubView(newView, true);
                return;
            }
            CloudBackupMainView view = new CloudBackupMainView();
            view.VM = new CloudBackupMainViewModel();
            ViewBase.ChangeSubView(view, true);
        }

        /// <summary>
        /// The message box result is ignored; it always navigates back and returns true.
        /// </summary>
        private bool GoToHomePage(STUIMvvmCommon.Service.MessageBoxResult messageBoxResult)
        {
            GoBack();
            return true;
        }


        /// <summary>
        /// Runs on a thread pool thread queued by ClearEvent; clearing cns means a second call does
        /// nothing.
        /// </summary>
        private void Close(object inState)
        {
            if (this.cns != null)
            {
                this.cns.StopNetworkCheck();
                this.cns = null;
            }
        }
        #endregion


    }
}
