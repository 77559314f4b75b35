using STCommonData.Context;
using STUICore;
using STUICore.Backup;
using STUICore.Backup.DataBackup;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using STUIViews.Backup.DataBackup;

namespace BelmeRa.Implementation.Backup.Data
{
    /// <summary>
    /// <para>View Model de la page de début du lancement de sauvegarde.</para>
    /// <para>Affiche le dossier de sauvegarde courant, la date de la dernière sauvegarde ainsi que la liste des dossiers de sauvegarde</para>
    /// </summary>
    class ContentViewModel : ViewModelBase
    {
        private ProfileInfo _profileInfo;
        public ProfileInfo ProfileInfo
        {
            get
            {
                return _profileInfo;
            }
            set
            {
                _profileInfo = value;
                base.OnPropertyChanged("ProfileInfo");
            }
        }

        public ICommand ValidateContentSelectionCommand { get; set; }
        public ICommand CancelContentSelectionCommand { get; set; }

        private ViewBase backToView;

        #region "Constructors"

        /// <summary>
        /// The profile is loaded during construction. That also writes the ProfileName context
        /// setting before any command can run.
        /// </summary>
        public ContentViewModel()
        {
            ValidateContentSelectionCommand = new DelegateCommand<object>(this.ValidateContentSelection, OnCanValidateContentSelection);
            CancelContentSelectionCommand = new DelegateCommand<object>(this.CancelContentSelection, OnCanCancelContentSelection);

            LoadContentInfo();
         }

        /// <summary>
        /// When a target view is given, OK and Cancel both return to it instead of building a new
        /// backup main view.
        /// </summary>
        public ContentViewModel(ViewBase TargetBackView)
            : this()
        {
            backToView = TargetBackView;
        }

        #endregion

        private void LoadContentInfo()
        {
            ProfileInfo = ProfileManagement.LoadProfileInfo();
            if (ProfileInfo != null)
            {
                // ProfileName holds the profile file path, or an empty string when no profile
                // loaded.
                WorkContext.Instance.ContextSettings["ProfileName"] = ProfileInfo.ProfileFilePath;
            }
            else
            {
                WorkContext.Instance.ContextSettings["ProfileName"] = string.Empty;
            }
        }


        /// <summary>
        /// Action effectuée lors de l'activation du bouton ok. Retourne vers la vue de création d'un nouveau dossier si aucun n'a été passé en paramètre
        /// </summary>
        /// <param name="o">paramètres</param>
        private void ValidateContentSelection(object o)
        {
            if (backToView == null)
            {
                DataBackupMainView view = new DataBackupMainView();
                view.VM = new DataBackupMainViewModel();
                ViewBase.ChangeSubView(view, true);
            }
            else
            {
                // A back view whose DataContext is not a ViewModelBase is shown again without a
                // refresh.
                ViewModelBase backToVM = backToView.DataContext as ViewModelBase;
                if (backToVM != null)
                {
                    backToVM.RefreshDataContent();
                }

                ViewBase.ChangeSubView(backToView, true);
            }
        }

        /// <summary>
        /// Permet de savoir si on peut ou non valider
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static bool OnCanValidateContentSelection(object o) { return true; }


        /// <summary>
        /// Action effectuée lors de l'activation du bouton cancel. Retourne vers la vue de création d'un nouveau dossier si aucun n'a été passé en paramètre
        /// </summary>
        /// <param name="o">paramètres</param>
        private void CancelContentSelection(object o)
        {
            if (backToView == null)
            {
                DataBackupMainView view = new DataBackupMainView();
                view.VM = new DataBackupMainViewModel();
                ViewBase.ChangeSubView(view, true);
            }
            else
            {
                ViewModelBase backToVM = backToView.DataContext as ViewModelBase;

                if (backToVM != null)
                {
                    backToVM.RefreshDataContent();
                }
                ViewBase.ChangeSubView(backToView, true);
            }
        }

        /// <summary>
        /// Permet de savoir si on peut ou non annuler
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static bool OnCanCancelContentSelection(object o) { return true; }
    }
}
