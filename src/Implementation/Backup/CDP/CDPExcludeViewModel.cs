using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Linq;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using STUIViews.Backup.CDP;
using STCommonData.Context;
using STUICore.Core;
using STUICore.Backup.Cdp;
using STUICore.Backup.DataBackup;

namespace BelmeRa.Implementation.Backup.CDP
{
    /// <summary>
    /// Edits category and extension exclusions for continuous data protection; validate and cancel
    /// both return to a fresh main CDP view.
    /// </summary>
    class CDPExcludeViewModel :ViewModelBase
    {

        #region Fields

        private bool excludeByCategory;
        private bool excludePictures;
        private bool excludeMusic;
        private bool excludeMovies;
        private bool excludeDocuments;
        private bool excludeEmails;
        private bool excludeFinancial;
        private bool excludeByExtension;
        private List<string> listExcludedExtensions;
        private string temporaryExtension= string.Empty;
        private CdpExcludeInfo currentCDPExcludeInfo;
        #endregion

        #region Properties

        /// <summary>
        /// Gets /sets the command that handles the validation of the modifications
        /// </summary>
        public ICommand ValidateCommand { get; private set; }

        /// <summary>
        /// Gets /sets the command that abort modification of the exclusions
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets /sets the command that add a new extension for exclusion
        /// </summary>
        public ICommand AddExtensionCommand { get; private set; }

        /// <summary>
        /// Gets /sets the command that remove an extension from the exclusions
        /// </summary>
        public ICommand RemoveExtensionCommand { get; private set; }

        /// <summary>
        /// Gets /sets the option to exclude file by category
        /// </summary>
        public bool ExcludeByCategory
        {
            get { return excludeByCategory; }
            set 
            { 
                excludeByCategory = value;
                OnPropertyChanged("ExcludeByCategory");
            }
        }

        /// <summary>
        /// Gets /sets the option to exclude pictures
        /// </summary>
        public bool ExcludePictures
        {
            get { return excludePictures; }
            set 
            { 
                excludePictures = value;
                OnPropertyChanged("ExcludePictures");
            }
        }

        /// <summary>
        /// Gets / sets the option to exclude musics
        /// </summary>
        public bool ExcludeMusic
        {
            get { return excludeMusic; }
            set 
            { 
                excludeMusic = value;
                OnPropertyChanged("ExcludeMusic");
            }
        }

        /// <summary>
        /// Gets / sets the option to exclude movies
        /// </summary>
        public bool ExcludeMovies
        {
            get { return excludeMovies; }
            set 
            { 
                excludeMovies = value;
                OnPropertyChanged("ExcludeMovies"); 
            }
        }

        /// <summary>
        /// Gets / sets the option to exclude documents
        /// </summary>
        public bool ExcludeDocuments
        {
            get { return excludeDocuments; }
            set 
            { 
                excludeDocuments = value;
                OnPropertyChanged("ExcludeDocuments");
            }
        }
        
        /// <summary>
        /// Gets / sets the option to exclude emails
        /// </summary>
        public bool ExcludeEmails
        {
            get { return excludeEmails; }
            set 
            { 
                excludeEmails = value;
                OnPropertyChanged("ExcludeEmails");
            }
        }


        /// <summary>
        /// Gets / sets the option to exclude financial files
        /// </summary>
        public bool ExcludeFinancial
        {
            get { return excludeFinancial; }
            set 
            { 
                excludeFinancial = value;
                OnPropertyChanged("ExcludeFinancial");
            }
        }

        /// <summary>
        /// Gets / sets the option to exclude particular extensions 
        /// </summary>
        public bool ExcludeByExtension
        {
            get { return excludeByExtension; }
            set 
            { 
                excludeByExtension = value;
                OnPropertyChanged("ExcludeByExtension");
            }
        }

        /// <summary>
        /// Gets /sets the list of extensions to exclude
        /// </summary>
        public List<string> ListExcludedExtensions
        {
            get 
            {
                // The list is created on first read, so this getter never returns null unless null
                // was assigned.
                if( listExcludedExtensions == null)
                {
                    listExcludedExtensions = new List<string>();    
                }
                return listExcludedExtensions; 
            }
            set 
            {
                listExcludedExtensions = value;
                OnPropertyChanged("ListExcludedExtensions");
            }
        }

        /// <summary>
        /// Gets / sets a temporary extension to exclude
        /// </summary>
        public string TemporaryExtension
        {
            get { return temporaryExtension; }
            set 
            { 
                temporaryExtension = value;
                OnPropertyChanged("TemporaryExtension");
            }
        }

        /// <summary>
        /// Gets / sets exclude file info
        /// </summary>
        public CdpExcludeInfo CurrentCDPExcludeInfo
        {
            get { return currentCDPExcludeInfo; }
            set 
            { 
                currentCDPExcludeInfo = value;
                OnPropertyChanged("CurrentCDPExcludeInfo");
            }
        }
        #endregion

        #region CTor
        /// <summary>
        /// Default Ctor
        /// </summary>
        public CDPExcludeViewModel()
        {
            ValidateCommand = new DelegateCommand<object>(Validate, OnCanValidate);
            CancelCommand = new DelegateCommand<object>(Cancel, OnCanCancel);
            AddExtensionCommand = new DelegateCommand<object>(AddExtension, OnCanAddExtension);
            RemoveExtensionCommand = new DelegateCommand<object>(RemoveExtension, OnCanRemoveExtension);
            // Four sample extensions are appended on each construction; the duplicate check in
            // AddExtension does not apply to them.
            CurrentCDPExcludeInfo = CdpExcludeInfo.GetExcludeInfo();

            //Injecting datas
            CurrentCDPExcludeInfo.ListExcludedExtensions.Add("doc");
            CurrentCDPExcludeInfo.ListExcludedExtensions.Add("xlsx");
            CurrentCDPExcludeInfo.ListExcludedExtensions.Add("csv");
            CurrentCDPExcludeInfo.ListExcludedExtensions.Add("log");
            
        }

        #endregion 
        #region Events

        private void Cancel(object o)
        {
            CDPMainView targetView = new CDPMainView()
            {
                VM = new CDPMainViewModel()
            };
            ViewBase.ChangeSubView(targetView);
        }

        private bool OnCanCancel(object o)
        {
            return true;
        }
        /// <summary>
        /// Validate and Cancel do the same thing, so edits are not written back here.
        /// </summary>
        private void Validate(object o)
        {
            //Going back
            CDPMainView targetView = new CDPMainView()
            {
                VM = new CDPMainViewModel()
            };
            ViewBase.ChangeSubView(targetView);
        }

        private bool OnCanValidate(object o)
        {
            return true;
        }
        private void RemoveExtension(object o)
        {
            // The command parameter must be a string; any other type throws on this cast.
            string extension = (string)o;
            if(!string.IsNullOrEmpty(extension))
            {
                this.CurrentCDPExcludeInfo.ListExcludedExtensions.Remove(extension);

                // Sorting yields a new list that is assigned back, so the exclusion info gets a
                // fresh list object.
                this.CurrentCDPExcludeInfo.ListExcludedExtensions = CurrentCDPExcludeInfo.ListExcludedExtensions.OrderBy(x => x).ToList();
            }
        }

        private bool OnCanRemoveExtension(object o)
        {
            return true;
        }
        private void AddExtension(object o)
        {   
            if(!string.IsNullOrEmpty(this.TemporaryExtension))
            {
                // All dots are removed, not only a leading one, so ".tar.gz" becomes "targz".
                string extension = TemporaryExtension.Replace(".", string.Empty);
                if (!string.IsNullOrEmpty(extension))
                {
                    // Matching ignores case, as file extensions do, so "Doc" is not stored next to "doc".
                    string existing = CurrentCDPExcludeInfo.ListExcludedExtensions.Where(x => string.Equals(x, extension, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                    if (string.IsNullOrEmpty(existing))
                    {
                        CurrentCDPExcludeInfo.ListExcludedExtensions.Add(extension);
                        // The list is re-sorted alphabetically after each add, e.g. adding "bak"
                        // to doc, log gives bak, doc, log.
                        this.CurrentCDPExcludeInfo.ListExcludedExtensions = CurrentCDPExcludeInfo.ListExcludedExtensions.OrderBy(x => x).ToList();
                    }
                }
            }

            // The input box is cleared after every attempt, even when nothing was added.
            TemporaryExtension = string.Empty;
        }

        private bool OnCanAddExtension(object o)
        {
            return true;
        }

        #endregion
    }
}
