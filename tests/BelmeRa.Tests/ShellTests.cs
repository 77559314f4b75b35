/*
 * Tests the shell screens by driving their view models directly. Each test except the scenario
 * picker opens a Ui, which hooks dialogs and message boxes and sets a fresh data folder. The test
 * builds a view model the way the factory or the opening screen would, runs its commands by
 * property name through Ui.Run, and checks what ViewBase now shows through Ui.MainVM, Ui.SubVM or
 * CurrentMainView. ViewBase's current views are static and shared, so tests rely on the
 * assembly-wide switch in Ui.cs that turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeRa.Implementation;
using BelmeRa.Implementation.Backup;
using BelmeRa.Implementation.EULA;
using BelmeRa.Implementation.Notification;
using BelmeRa.Implementation.ProtectionIndex;
using BelmeRa.Implementation.QXHDD;
using BelmeRa.Implementation.Scenarios;
using STUICore.Core;
using STUICore.Notification;
using STUIMvvmCommon.View;
using STUIViewModels.Implementation.ActivityLog;
using Xunit;

namespace BelmeRa.Tests
{
    /// <summary>
    /// Under Mono these can't run: ViewModelSimulationFactory.GetViewModel (names MainWindowViewModel),
    /// MainWindowViewModel, HomeViewModel and WindowViewModelMappings (typeof(MainWindowViewModel)), every
    /// "back home" command, and a notification card's delete (Application.Current). The tests build each
    /// screen's view model as the factory's switch or the opening screen does.
    /// </summary>
    public class ShellTests
    {
        /// <summary>
        /// Each constructor places its first page in the sub view, so the instances are discarded
        /// and only ViewBase's current sub view is checked after each one.
        /// </summary>
        [Fact]
        public void FactoryScreensShowTheirFirstPage()
        {
            using (new Ui())
            {
                // TabBackupHome: the system backup tab.
                new BackupMainViewModel();
                Assert.IsType<Implementation.Backup.System.SystemBackupMainViewModel>(Ui.SubVM);

                // TabDiskMaster: the rescue disk hub opens on its Create page.
                new Implementation.DiskMaster.DiskMasterMainViewModel();
                Assert.IsType<Implementation.DiskMaster.Create.CreateViewModel>(Ui.SubVM);

                // TabQuantumXHardDrive: the parameterless prompt only wires navigation.
                var quantum = new QuantumViewModel();
                // With the parameterless constructor YesCommand is left null, while the string
                // constructor used in the rescue disk prompt test gives it a command.
                Assert.Null(quantum.YesCommand);
                Ui.Run(quantum, "OpenUpgradePageCommand");
                Assert.IsType<Implementation.Upgrade.UpgradeMainViewModel>(Ui.MainVM);
            }
        }

        /// <summary>
        /// Both the view type and its view model are checked, so a command that shows the right
        /// view with the wrong or no view model fails.
        /// </summary>
        [Theory]
        [InlineData("OpenBackupPageCommand", typeof(STUIViews.Backup.BackupMainView), typeof(BackupMainViewModel))]
        [InlineData("OpenRescueDiskPageCommand", typeof(STUIViews.DiskMaster.RescueMediaMain), typeof(Implementation.DiskMaster.DiskMasterMainViewModel))]
        [InlineData("OpenRecoveryMediaPageCommand", typeof(STUIViews.RecoveryMedia.RecoveryMediaMainView), typeof(Implementation.RecoveryMedia.RecoveryMediaMainViewModel))]
        [InlineData("OpenRestorePageCommand", typeof(STUIViews.Restore.RestoreMain), typeof(Implementation.Restore.RestoreMainViewModel))]
        [InlineData("OpenUpgradePageCommand", typeof(STUIViews.Upgrade.UpgradeMainView), typeof(Implementation.Upgrade.UpgradeMainViewModel))]
        public void ProtectionIndexTileOpensItsPage(string command, Type view, Type vm)
        {
            using (new Ui())
            {
                Ui.Run(new ProtectionIndexMainViewModel(), command);
                Assert.IsType(view, ViewBase.CurrentMainView);
                Assert.IsType(vm, Ui.MainVM);
            }
        }

        [Fact]
        public void ProtectionIndexManageTileShowsTheManagePage()
        {
            using (new Ui())
            {
                // The command was never assigned (null). Now it shows the manage page; its view model stops
                // under Mono (ManageMainViewModel.FunctionalityChanged names Manage.Cloud.CloudMainViewModel).
                Record.Exception(() => Ui.Run(new ProtectionIndexMainViewModel(), "OpenManagePageCommand"));
                Assert.IsType<STUIViews.Manage.ManageMainView>(ViewBase.CurrentMainView);
            }
        }

        [Fact]
        public void NotificationsSortByTheChosenMode()
        {
            using (new Ui())
            {
                var page = new NotificationMainViewModel();
                Assert.Equal(3, page.SortByItems.Count);
                // order joins the IDs in displayed order; for example "0,2,1" means notification 0
                // is shown first and notification 1 last.
                Func<string> order = () => string.Join(",", page.Notifications.Select(n => n.NotificationID));

                // Newest first: the 3-day-old overview (1) is last.
                Assert.Equal(1, page.Notifications.Last().NotificationID);
                // Mode 1 puts first the overview that mode 0 put last.
                page.SelectedIndex = 1;
                Assert.Equal(1, page.Notifications.First().NotificationID);
                // Mode 2 puts a Regular notification last, and the full order 0,2,1 fixes the
                // place of the other two.
                page.SelectedIndex = 2;
                Assert.Equal(CriticalityEnum.Regular, page.Notifications.Last().Criticality);
                Assert.Equal("0,2,1", order());
            }
        }

        [Fact]
        public void EulaSavesTheUsageDataConsentAndCloses()
        {
            using (new Ui())
            {
                var eula = new EULAViewModel();
                bool closed = false;
                // RequestClose is how the dialog asks its host to close it, so the flag proves
                // that saving ends the dialog.
                eula.RequestClose += (s, e) => closed = true;
                eula.IsAllowSendData = true;
                Ui.Run(eula, "SaveEulaValuesCommand");
                Assert.True(closed);
                Assert.Equal("1", RegistryHelper.ReadInRegistryDataSafe("EulaUsageData"));
                eula.IsAllowSendData = false;
                // A second save with the opposite choice shows that the stored value is
                // overwritten, not only written once.
                Ui.Run(eula, "SaveEulaValuesCommand");
                Assert.Equal("0", RegistryHelper.ReadInRegistryDataSafe("EulaUsageData"));
            }
        }

        [Fact]
        public void NewDrivePromptYesCreatesARescueDisk()
        {
            using (new Ui())
            {
                var prompt = new QuantumViewModel("QXHDD");
                Assert.Equal("Suggest the user to use the QXHDD as rescue disk....", prompt.Text);
                // This is set to true first so the test can show that answering Yes clears it.
                ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsMoveRequested = true;
                prompt.YesCommand.Execute(null);
                Assert.IsType<Implementation.DiskMaster.DiskMasterMainViewModel>(Ui.MainVM);
                // Yes opens the rescue disk hub on its Process page rather than on the Create page
                // it shows when it is built normally.
                Assert.IsType<Implementation.DiskMaster.Create.ProcessViewModel>(Ui.SubVM);
                Assert.False(ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsMoveRequested);
            }
        }

        /// <summary>
        /// With (1, 2) the checked second scenario wins. With (-1, 1) none is checked, so Apply
        /// falls back to the first scenario's action.
        /// </summary>
        [Theory]
        [InlineData(1, 2)]
        [InlineData(-1, 1)]
        public void ScenarioPickerTakesTheCheckedScenarioElseTheFirst(int checkedIndex, int expectedAction)
        {
            // No Ui is opened because applying only raises RequestClose and shows no dialog or
            // message box.
            var picker = new ScenarioViewModel();
            bool closed = false;
            picker.RequestClose += (s, e) => closed = true;
            picker.Scenarios = new List<Scenario>
            {
                new Scenario { Action = 1, Label = "One" },
                new Scenario { Action = 2, Label = "Two" }
            };
            if (checkedIndex >= 0)
                picker.Scenarios[checkedIndex].Checked = true;
            Ui.Run(picker, "ApplyCommand");
            Assert.True(closed);
            Assert.Equal(expectedAction, picker.Scenario.Action);
        }

        [Fact]
        public void ActivityLogListsEntriesAndClears()
        {
            using (new Ui())
            {
                // As MainWindowViewModel/HomeViewModel.OpenActivityLog(Page) do (neither class loads).
                var view = new STUIViews.ActivityLog.ActivityLogMainView();
                // The view is shown first and its view model set afterwards, as the opening screen
                // does; MainVM reads the view model back through the view.
                ViewBase.ChangeMainView(view, false);
                view.VM = new ActivityLogViewModel();
                var log = (ActivityLogViewModel)Ui.MainVM;
                // Checking for entries before clearing ensures the empty list afterwards comes
                // from ClearLogCommand.
                Assert.Equal(2, log.ActivityList.Count);
                Ui.Run(log, "ClearLogCommand");
                Assert.Empty(log.ActivityList);
            }
        }
    }
}
