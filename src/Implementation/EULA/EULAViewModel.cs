/*
 * Fills the EULA page: titles, prompts and the button label come from EULAManager's XML in the
 * translator's base language, while the intro and both body texts are fixed English strings. The
 * single command passes the data-sharing choice to EULAManager.SetEulaUsageData and then asks for
 * the window to close. The constructor sets the texts first and then creates the command.
 */
using STUICore;
using STUICore.Eula;
using STUIMvvmCommon.ViewModel;
using System.Windows.Input;
using TranslateFrmk;

namespace BelmeRa.Implementation.EULA
{
    public class EULAViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Starts false in Init; SaveEulaValues does not pass this value to EULAManager.
        /// </summary>
        private bool _isAllowAutomaticUpdate;
        /// <summary>
        /// The only choice SaveEulaValues hands on, through SetEulaUsageData; it starts false as a
        /// bool field default.
        /// </summary>
        private bool _isAllowSendData;

        #endregion

        #region Properties

        /// <summary>
        /// Assigned in Init, so it exists only once the constructor has finished.
        /// </summary>
        public ICommand SaveEulaValuesCommand { get; set; }

        /// <summary>
        /// The text properties are plain auto-properties that raise no PropertyChanged, so values
        /// assigned after a view has bound would not show.
        /// </summary>
        public string Title { get; set; }

        public string E1Title { get; set; }

        public string E2Title { get; set; }

        public string EulaIntro { get; set; }

        public string E1Prompt { get; set; }

        public string E2Prompt { get; set; }

        public string E1Text { get; set; }

        public string E2Text { get; set; }

        public string Finish { get; set; }

        public bool IsAllowAutomaticUpdate
        {
            get { return _isAllowAutomaticUpdate; }
            set
            {
                _isAllowAutomaticUpdate = value;
                OnPropertyChanged("IsAllowAutomaticUpdate");
            }
        }

        public bool IsAllowSendData
        {
            get { return _isAllowSendData; }
            set
            {
                _isAllowSendData = value;
                OnPropertyChanged("IsAllowSendData");
            }
        }

        #endregion

        #region Constructor

        public EULAViewModel()
        {
            ChangeLabel();
            Init();
        }

        #endregion

        #region Functions
        private void Init()
        {
            STUIMvvmCommon.ViewModel.Execute.InitializeWithDispatcher();
            SaveEulaValuesCommand = new DelegateCommand<object>(SaveEulaValues);
            IsAllowAutomaticUpdate = false;
        }

        /// <summary>
        /// Each lookup passes GenericTranslateManager's BaseLanguage; the XML key "Button" supplies
        /// the Finish label.
        /// </summary>
        void ChangeLabel()
        {
            EULAManager mgr = EULAManager.Instance;
            Title = mgr.GetTextFromXml("Title", GenericTranslateManager.GetInstance().BaseLanguage);
            E1Title = mgr.GetTextFromXml("E1Title", GenericTranslateManager.GetInstance().BaseLanguage);
            E2Title = mgr.GetTextFromXml("E2Title", GenericTranslateManager.GetInstance().BaseLanguage);
            // The intro and the two body texts are literal strings and do not change with the
            // language setting.
            EulaIntro = "We want to ensure the best experience possible for you.  This includes keeping your Torritix software fresh and up-to-date automatically, " +
             "and providing accurate support tailored for your Torritix system. By checking both boxes below (recommended), you enable Torritix to provide automatic software updates.  " +
             "You will experience fewer software update requests and interruptions.  " +
             "You will also enable faster, more accurate support (by allowing Torritix to collect certain system information).";
            E1Text = "Torritix software is designed to update automatically, keeping Torritix programs up to date.  " +
                "These Torritix software programs may automatically check for and download updates from servers (that may be outside your country) " +
                "to provide you the latest information and optimal software experience.  " +
                "These updates typically include functionality updates and alerts, and updated product information.";
            E2Text = "Torritix can collect your system Service Tag, your system configuration and your software usage information, " +
                "allowing you faster customer service, customized product information and specific tailored system updates from Torritix and its partners.  " +
                "This information may be stored on servers (that may be outside your country).  " +
                "Except for Service Tag, no other collected data can be used to identify you";
            E1Prompt = mgr.GetTextFromXml("E1Prompt", GenericTranslateManager.GetInstance().BaseLanguage);
            E2Prompt = mgr.GetTextFromXml("E2Prompt", GenericTranslateManager.GetInstance().BaseLanguage);
            Finish = mgr.GetTextFromXml("Button", GenericTranslateManager.GetInstance().BaseLanguage);
        }

        /// <summary>
        /// SetEulaUsageData runs before the try block, so if it throws, the finally is never
        /// reached and OnRequestClose is not called.
        /// </summary>
        private void SaveEulaValues(object o)
        {
            EULAManager.Instance.SetEulaUsageData(IsAllowSendData);
            try
            {
            }
            finally
            {
                OnRequestClose(this);
            }
        }

        /// <summary>
        /// Defers to the base class's AllowWindowClosure flag.
        /// </summary>
        public override bool IsWindowClosureAllowed()
        {
            return this.AllowWindowClosure;
        }
        #endregion
    }
}
