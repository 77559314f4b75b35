using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using BelmeRa.Implementation;
using BelmeRa.Implementation.Restore;
using BelmeRa.Implementation.Restore.Adr;
using BelmeRa.Implementation.Restore.Data;
using BelmeRa.Implementation.Restore.Mdd;
using BelmeRa.Implementation.Restore.System;
using STUIComponents.AppDrvRestore;
using STUIComponents.SelectiveRecovery;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Restore;
using Xunit;
using AdrProcess = BelmeRa.Implementation.Restore.Adr.RestoreProcessViewModel;
using DataProcess = BelmeRa.Implementation.Restore.Data.RestoreProcessViewModel;

namespace BelmeRa.Tests
{
    /// <summary>
    /// The restore area: hub, system restore, data restore (backup, repository, index), ADR reinstall
    /// and the download page. Under Mono the runs stop where the code names WPF types (see each test).
    /// </summary>
    public class RestoreTests
    {
        // The hub as the Home tile opens it: the view is shown first, then its view model is set.
        private static RestoreMainViewModel OpenHub()
        {
            var view = new RestoreMain();
            ViewBase.ChangeMainView(view, false);
            var hub = new RestoreMainViewModel();
            view.VM = hub;
            return hub;
        }

        // The hub opens on system restore and FonctionalityChangedCommand loads the page of
        // SelectedFeatureIndex; an index outside 0..3 keeps the page shown.
        [Theory]
        [InlineData(0, typeof(SystemRestoreMainViewModel))]
        [InlineData(1, typeof(DataRestoreMainViewModel))]
        [InlineData(2, typeof(AdrRestoreMainViewModel))]
        [InlineData(3, typeof(MddMainViewModel))]
        [InlineData(4, null)]
        public void HubShowsThePageOfTheSelectedFeature(int index, Type page)
        {
            using (new Ui())
            {
                var hub = OpenHub();
                Assert.Same(hub, Ui.MainVM);
                Assert.Equal(0, hub.SelectedFeatureIndex);
                var first = Ui.SubVM;
                Assert.IsType<SystemRestoreMainViewModel>(first);

                hub.SelectedFeatureIndex = index;
                Ui.Run(hub, "FonctionalityChangedCommand");

                if (page == null)
                {
                    Assert.Same(first, Ui.SubVM);
                }
                else
                {
                    Assert.IsType(page, Ui.SubVM);
                    Assert.NotSame(first, Ui.SubVM);
                }
                Assert.Same(hub, Ui.MainVM);
            }
        }

        // The page starts in the selection state with an empty list; Restart shows the
        // restarting state. OpenFsbList (SystemRestoreMainViewModel.cs:75) and the tick GoToHome
        // (:114) name Application, so under Mono neither runs at all.
        [Fact]
        public void SystemRestoreRestartShowsTheRestartingState()
        {
            using (new Ui())
            {
                OpenHub();
                var system = (SystemRestoreMainViewModel)Ui.SubVM;
                Assert.True(system.IsSelectionStarted);
                Assert.Empty(system.RepoList);
                Assert.False(system.IsRestarting);
                try
                {
                    Ui.Run(system, "RestartCommand");
                    Assert.True(system.IsRestarting);
                }
                finally
                {
                    Ui.StopTimers(system);
                }
            }
        }

        // Each opening starts a fresh profile that the content screen shares; the content screen
        // points the selection control at the stand-ins' exclusions and profiles; validating shows the
        // progress screen at 0 with the UI locked; cancel asks IDS_HOME_024 and Yes ends the restore:
        // the UI is unlocked and the restore hub is shown.
        [Fact]
        public void DataRestoreFromBackupShowsContentThenProgress()
        {
            using (var ui = new Ui())
            {
                OpenHub();
                var hub = (RestoreMainViewModel)Ui.MainVM;
                hub.SelectedFeatureIndex = 1;
                Ui.Run(hub, "FonctionalityChangedCommand");
                var chooser = (DataRestoreMainViewModel)Ui.SubVM;
                var earlier = ApplicationEnvironment.GetInstance().RestoreProfile;

                Ui.Run(chooser, "OpenBackedUpDataContentCommand");
                var content = Assert.IsType<ContentViewModel>(Ui.MainVM);
                Assert.NotNull(content.ProfileInfo);
                Assert.NotSame(earlier, content.ProfileInfo);
                Assert.Same(ApplicationEnvironment.GetInstance().RestoreProfile, content.ProfileInfo);
                var settings = STCommonData.Context.WorkContext.Instance.ContextSettings;
                Assert.StartsWith(ui.DataRoot, (string)settings["ExcludeFilePath"]);
                Assert.StartsWith(ui.DataRoot, (string)settings["ProfileFilePath"]);
                Assert.Equal(string.Empty, settings["ProfileName"]);

                Ui.Run(content, "ValidateContentSelectionCommand");
                var process = Assert.IsType<DataProcess>(Ui.MainVM);
                Assert.Equal(0, process.Progression);
                Assert.True(ViewBase.IsUILocked);

                ui.Answers.Enqueue(MessageBoxResult.Yes);
                Ui.Run(process, "CancelCreationCommand");
                Assert.Equal(new[] { "IDS_HOME_024" }, ui.Messages);
                Assert.False(process.IsCancelationAllowed);
                Assert.IsType<RestoreMainViewModel>(Ui.MainVM);
                Assert.False(ViewBase.IsUILocked);
            }
        }

        // Data/ContentViewModel.cs CancelContentSelection: the hub is shown before its view model is built,
        // so its system restore page lands in the hub, not in the old screen.
        [Fact]
        public void CancellingTheBackupContentReturnsToTheHubOnSystemRestore()
        {
            using (new Ui())
            {
                ApplicationEnvironment.GetInstance().RestoreProfile = new STUICore.Restore.Common.RestoreProfile();
                ViewBase.ChangeMainView(new STUIViews.Restore.DataRestore.DataRestoreContentView { VM = new ContentViewModel() }, true);
                Ui.Run(Ui.MainVM, "CancelContentSelectionCommand");
                var hub = Assert.IsType<RestoreMainViewModel>(Ui.MainVM);
                Assert.Equal(0, hub.SelectedFeatureIndex);
                Assert.IsType<SystemRestoreMainViewModel>(Ui.SubVM);
            }
        }

        // The repository content screen places the progress screen (0, UI locked) in its sub
        // view; its cancel asks IDS_HOME_024, No keeps the restore and Yes ends it: the UI is unlocked
        // and the data chooser is back; the content's
        // cancel puts the data chooser back too.
        [Fact]
        public void DataRestoreFromRepositoryShowsContentThenProgress()
        {
            using (var ui = new Ui())
            {
                Ui.Run(new DataRestoreMainViewModel(), "OpenBackedUpDataFromRepoContentCommand");
                var content = Assert.IsType<RepoContentViewModel>(Ui.MainVM);

                Ui.Run(content, "ValidateContentSelectionCommand");
                var process = Assert.IsType<RestoreFromRepoProcessViewModel>(Ui.SubVM);
                Assert.Same(content, Ui.MainVM);
                Assert.Equal(0, process.Progression);
                Assert.True(ViewBase.IsUILocked);
                ui.Answers.Enqueue(MessageBoxResult.No);
                Ui.Run(process, "CancelCreationCommand");
                Assert.Equal(new[] { "IDS_HOME_024" }, ui.Messages);
                Assert.Same(process, Ui.SubVM);
                ui.Answers.Enqueue(MessageBoxResult.Yes);
                Ui.Run(process, "CancelCreationCommand");
                Assert.IsType<DataRestoreMainViewModel>(Ui.SubVM);
                Assert.Same(content, Ui.MainVM);
                Assert.False(ViewBase.IsUILocked);

                Ui.Run(content, "CancelContentSelectionCommand");
                Assert.IsType<DataRestoreMainViewModel>(Ui.SubVM);
            }
        }

        // IndexContentViewModel can't load under Mono (Visibility field, Data/IndexContentViewModel.cs:29),
        // so the run starts at the settings screen as its Validate builds it: four rules, Overwrite by
        // default, the folder prompt; Validate stores the chosen rule and folder in the profile and hands
        // it to the restore, asks the scenario and shows the progress screen.
        // Its ticks (RunProcess, Data/RestoreIndexedDataProcessViewModel.cs:151) name Application and
        // never run; nor does GoToHomePage (:204), where a confirmed cancel goes, so the cancel is answered No.
        [Fact]
        public void IndexedRestoreGoesFromSettingsToProgress()
        {
            using (var ui = new Ui())
            {
                var profile = new FileRestorationProfile();
                var settings = new DataRestoreSettingsViewModel(profile);
                ViewBase.ChangeMainView(new STUIViews.DataRestoreSettings { VM = settings }, true);
                Assert.Equal(new[] { RestorationTypeEnum.OverWrite, RestorationTypeEnum.KeepOldFile, RestorationTypeEnum.KeepRecentFile, RestorationTypeEnum.Rename },
                             settings.RestoreTypeList.Keys.ToArray());
                Assert.Equal(RestorationTypeEnum.OverWrite, settings.RestoreType);
                Assert.Equal("Please choose target folder!", settings.RestoreTargetPath);

                settings.RestoreType = RestorationTypeEnum.Rename;
                settings.RestoreTargetPath = ui.DataRoot;
                ui.ScenarioPicks.Enqueue(1);
                Ui.Run(settings, "ValidateContentSelectionCommand");
                var process = Assert.IsType<RestoreIndexedDataProcessViewModel>(Ui.MainVM);
                try
                {
                    Assert.Same(profile, process.Profile);
                    Assert.Equal(RestorationTypeEnum.Rename, profile.RestorationType);
                    Assert.Equal(ui.DataRoot, profile.TargetPath);
                    Assert.Single(ui.Dialogs);
                    Assert.Equal(0, process.Progression);
                    Assert.False(process.IsCancelationAllowed);
                    ui.Answers.Enqueue(MessageBoxResult.No);
                    Ui.Run(process, "CancelCreationCommand");
                    Assert.Equal(new[] { "IDS_HOME_024" }, ui.Messages);
                }
                finally
                {
                    Ui.StopTimers(process);
                }
            }
        }

        // Menu -> applications list (four distinct sample items, the list title) -> install of
        // the chosen item with "All good": UI locked while it runs, then 100 %, step processed, the UI
        // unlocked, success text plus the reboot notice.
        // The Yes/No answer is not given: ConfirmInstallOtherAdr names HomeViewModel
        // (Adr/RestoreProcessViewModel.cs:303), so under Mono it can't run.
        [Fact]
        public void ApplicationReinstallRunsTheChosenItemToSuccess()
        {
            using (var ui = new Ui())
            {
                var menu = new AdrRestoreMainViewModel();
                Assert.Equal(RecoveryType.Empty, ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType);
                Ui.Run(menu, "OpenAppsListCommand");
                var list = Assert.IsType<AdrListViewModel>(Ui.MainVM);
                Assert.Equal("IDS_INSTALL_APP_LIST", list.Title);
                Assert.Equal(new[] { 0, 1, 2, 3 }, list.ItemsList.Select(i => i.Index).ToArray());
                Assert.Equal("Recovery Item 3", list.ItemsList[3].Description);

                list.SelectedItem = list.ItemsList[3];
                ui.ScenarioPicks.Enqueue(0);
                Ui.Run(list, "OpenInstallAdrCommand");
                Assert.Same(list.ItemsList[3], ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RestoreItem);
                var process = Assert.IsType<AdrProcess>(Ui.MainVM);
                Assert.Single(ui.Dialogs);
                Assert.Equal("IDS_REINSTALLING_INSTALL_SOFTWARE", process.RestoreTitle);
                Assert.True(process.IsInstallationRunning);
                Assert.True(ViewBase.IsUILocked);
                Assert.Equal(ProcessControlState.Processing, process.ProcessInfos[0].State);

                Assert.True(Ui.WaitFor(() => ui.Messages.Count > 0, 8000));
                Assert.False(process.IsInstallationRunning);
                Assert.False(ViewBase.IsUILocked);
                Assert.Equal(100, process.Progression);
                Assert.Equal(ProcessControlState.Processed, process.ProcessInfos[0].State);
                Assert.Equal("IDS_CONGRATULATIONS_INSTALL_SOFTWAREIDS_REBOOT_MESSAGE", ui.Messages.Single());
            }
        }

        // Menu -> categories -> printer list -> back to categories -> sound list -> install with
        // "Error": progress back to 0, step not processed, the failure text without the reboot notice.
        [Fact]
        public void DriverReinstallByCategoryReportsAFailedInstall()
        {
            using (var ui = new Ui())
            {
                Ui.Run(new AdrRestoreMainViewModel(), "OpenDriversListCommand");
                var categories = Assert.IsType<DriversCategoryViewModel>(Ui.MainVM);
                var selection = ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection;
                Assert.Equal(RecoveryType.Drivers, selection.RecoveryType);
                Assert.Equal(1, categories.PrinterCount);

                Ui.Run(categories, "OpenPrinterListCommand");
                Assert.Equal(DriverType.Printer, selection.DriverType);
                Ui.Run(Assert.IsType<AdrListViewModel>(Ui.MainVM), "OpenBackCommand");
                Ui.Run(Assert.IsType<DriversCategoryViewModel>(Ui.MainVM), "OpenSoundListCommand");
                Assert.Equal(DriverType.Sound, selection.DriverType);
                var list = Assert.IsType<AdrListViewModel>(Ui.MainVM);

                list.SelectedItem = list.ItemsList[0];
                ui.ScenarioPicks.Enqueue(2);
                Ui.Run(list, "OpenInstallAdrCommand");
                var process = Assert.IsType<AdrProcess>(Ui.MainVM);
                Assert.Equal("IDS_REINSTALLING_INSTALL_DRV", process.RestoreTitle);
                Assert.Equal("IDS_REINSTALLING_INSTALL_DRV_DESC", process.RestoreDescription);

                Assert.True(Ui.WaitFor(() => ui.Messages.Count > 0, 8000));
                Assert.Equal(0, process.Progression);
                Assert.Equal(ProcessControlState.NotProcessed, process.ProcessInfos[0].State);
                Assert.Equal("IDS_INSTALL_FAILURE", ui.Messages.Single());
            }
        }

        // The ADR back paths put the hub on index 2 (applications/drivers), not 3 (download): the
        // hub's own command on that index must give the ADR page again.
        [Fact]
        public void AdrBackPathsReopenTheHubOnTheAdrTab()
        {
            using (new Ui())
            {
                var menu = new AdrRestoreMainViewModel();
                Ui.Run(menu, "OpenAppsListCommand");
                Ui.Run(Ui.MainVM, "OpenBackCommand");
                var hub = Assert.IsType<RestoreMainViewModel>(Ui.MainVM);
                Assert.Equal(2, hub.SelectedFeatureIndex);
                Assert.IsType<AdrRestoreMainViewModel>(Ui.SubVM);
                Ui.Run(hub, "FonctionalityChangedCommand");
                Assert.IsType<AdrRestoreMainViewModel>(Ui.SubVM);

                Ui.Run(Ui.SubVM, "OpenDriversListCommand");
                Ui.Run(Assert.IsType<DriversCategoryViewModel>(Ui.MainVM), "OpenBackCommand");
                hub = Assert.IsType<RestoreMainViewModel>(Ui.MainVM);
                Assert.Equal(2, hub.SelectedFeatureIndex);
                Assert.IsType<AdrRestoreMainViewModel>(Ui.SubVM);
                Assert.Equal(RecoveryType.Empty, ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType);
            }
        }

        // Hub index 3 -> download page; its command opens the address of "MyTorritixDownloadUrl"
        // (the opener's log line holds the address).
        [Fact]
        public void DownloadPageOpensTheConfiguredAddress()
        {
            using (var ui = new Ui())
            {
                var hub = OpenHub();
                hub.SelectedFeatureIndex = 3;
                Ui.Run(hub, "FonctionalityChangedCommand");
                Ui.Run(Assert.IsType<MddMainViewModel>(Ui.SubVM), "OpenMddCommand");

                Assert.Contains("OpenUrl: " + ConfigurationManager.AppSettings["MyTorritixDownloadUrl"],
                                File.ReadAllText(Path.Combine(ui.DataRoot, "ui.log")));
            }
        }
    }
}
