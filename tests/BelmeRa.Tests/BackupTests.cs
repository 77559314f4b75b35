/*
 * Tests drive the local backup screens (the system overview, the local data page and the CDP page)
 * through their commands. They check both the view model that ends up as Ui.SubVM and the data
 * that ExclusionManagement, SchedulerManagement, ProfileManagement or the registry give back on
 * reload. Each test seeds saved state through the same managers the view models read, then moves
 * from screen to screen by named commands. Expected labels are mostly raw keys such as
 * IDS_BACK_046, with a few formats supplied through Texts. A test that starts timers stops them,
 * and a test that locks the UI unlocks it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BelmeRa.Implementation;
using BelmeRa.Implementation.Backup;
using BelmeRa.Implementation.Backup.CDP;
using BelmeRa.Implementation.DiskMaster;
using STCommonData.Context;
using STUICore.Backup.Common;
using STUICore.Backup.DataBackup;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using Xunit;
using Dat = BelmeRa.Implementation.Backup.Data;
using Sys = BelmeRa.Implementation.Backup.System;

namespace BelmeRa.Tests
{
    /// <summary>
    /// Backup area. Where each job stops under Mono is named at its test (the method there names a WPF type).
    /// </summary>
    public class BackupTests
    {
        /// <summary>
        /// The pick is queued before BackupMainViewModel is built because the system overview is
        /// already in SubVM when that constructor returns. The default pick 0 serves the tests that
        /// don't check the scenario.
        /// </summary>
        private static Sys.SystemBackupMainViewModel OpenSystemOverview(Ui ui, int pick = 0)
        {
            ui.ScenarioPicks.Enqueue(pick);
            var hub = new BackupMainViewModel();
            Assert.Equal(0, hub.SelectedFeatureIndex);
            return Assert.IsType<Sys.SystemBackupMainViewModel>(Ui.SubVM);
        }

        // The formats the schedule labels are built with: placeholders only.
        private static readonly string[] ScheduleTexts =
            { "IDS_BACK_047", "{0} {1}", "IDS_BACK_059", "{0}{1}", "IDS_BACK_056", "{0}", "IDS_BACK_057", "{0} {1}", "IDS_BACK_058", "{0}" };

        /// <summary>
        /// Only the hour and minute of Time are read by the checks; the date part is fixed. For
        /// example (15, 5) gives 15:05. Tests that don't check the last run pass DateTime.MinValue.
        /// </summary>
        private static void SaveSystemSchedule(ScheduleType type, int day, int hour, int minute, DateTime last)
        {
            SchedulerManagement.SaveSchedulerInfo(new SchedulerInfo { Type = type, Day = day, Time = new DateTime(2000, 1, 1, hour, minute, 0), Last = last });
        }

        // Hub and overview: the hub shows the system page straight away (its switch,
        // FunctionalityChanged, names CloudBackupMainViewModel: BackupMainViewModel.cs:135-137); the
        // overview shows the saved schedule, last and next run, and the picked scenario.
        [Fact]
        public void HubShowsTheSystemOverviewWithTheSavedSchedule()
        {
            using (var ui = new Ui())
            {
                // ScheduleTexts alternates key and format, five pairs in all. IDS_BKP_086 is not
                // among them, so it is expected back as its bare key.
                ui.Texts(ScheduleTexts);
                var last = new DateTime(2024, 3, 5, 14, 30, 0);
                // Weekly on day 3 at 15:05, last run at 14:30. The checks below look for ":30" in
                // the last-run label and ":05" in both the next-run and the schedule labels.
                SaveSystemSchedule(ScheduleType.Weekly, 3, 15, 5, last);

                var overview = OpenSystemOverview(ui, 1);

                Assert.False(overview.IsUpgraded);
                Assert.Equal("C:", overview.FsbDrive.DriveLetter);
                // LastBackup is the short date of the last run, a space, then its time. Only ":30"
                // is checked, which holds in both 12-hour and 24-hour time formats.
                Assert.StartsWith(last.ToShortDateString() + " ", overview.LastBackup);
                Assert.Contains(":30", overview.LastBackup);
                Assert.Contains(":05", overview.NextBackup);
                Assert.StartsWith("IDS_BKP_086 ", overview.CurrentSchedule);
                Assert.Contains(":05", overview.CurrentSchedule);
                // No exclusions were saved in this test, yet the overview lists these three keys
                // in this order.
                Assert.Equal(new[] { "IDS_BACK_010", "IDS_BACK_011", "IDS_BACK_012" }, overview.Exclusions.Select(s => s.Value));
            }
        }

        // The run starts at 0 with the picked scenario; TimerTick and Cancel (GoToHome) stop at
        // Application (System/CreateProcessViewModel.cs:118, :143), so it never progresses.
        [Fact]
        public void CreateSystemBackupStartsTheSimulatedRun()
        {
            using (var ui = new Ui())
            {
                var overview = OpenSystemOverview(ui);
                // This second pick is for the run. The empty queue checked below shows that
                // opening the run consumed it.
                ui.ScenarioPicks.Enqueue(1);
                Ui.Run(overview, "OpenCreateCommand");

                var run = Assert.IsType<Sys.CreateProcessViewModel>(Ui.SubVM);
                // Timers are stopped before the checks so the run can't tick while they run or
                // after the test ends.
                Ui.StopTimers(run);
                Assert.Equal(0, run.Progression);
                Assert.False(run.IsCancelationAllowed);
                Assert.Equal(0, ui.ScenarioPicks.Count);
            }
        }

        // Load, edit, save; the overview is shown again; Cancel drops edits.
        [Fact]
        public void ExclusionsAreLoadedEditedAndSaved()
        {
            using (var ui = new Ui())
            {
                // Nothing was saved beforehand, so the editor opens with the category switch off.
                Ui.Run(OpenSystemOverview(ui), "OpenEditExclusionCommand");
                var edit = Assert.IsType<Sys.ExclusionsViewModel>(Ui.SubVM);
                Assert.False(edit.CategoriesIsExcluded);
                edit.CategoriesIsExcluded = true;
                edit.ExclusionIsPictures = true;
                edit.SizeIsExcluded = true;
                edit.ExclusionSize = 500;
                // Validate must both save and return to the overview. The saved values are read
                // back through ExclusionManagement, not from the view model.
                Ui.Run(edit, "ValidateExclusionsCommand");

                Assert.IsType<Sys.SystemBackupMainViewModel>(Ui.SubVM);
                var saved = ExclusionManagement.LoadExclusionInfo();
                Assert.True(saved.IsPictures);
                Assert.Equal(500, saved.Size);

                // The reopened editor reads the saved info, so both switches come back on.
                Ui.Run(Ui.SubVM, "OpenEditExclusionCommand");
                edit = Assert.IsType<Sys.ExclusionsViewModel>(Ui.SubVM);
                Assert.True(edit.CategoriesIsExcluded && edit.SizeIsExcluded);
                edit.ExclusionIsVideos = true;
                // Cancel returns to the overview without saving, so the video flag set just before
                // it is false on reload.
                Ui.Run(edit, "CancelExclusionsCommand");
                Assert.IsType<Sys.SystemBackupMainViewModel>(Ui.SubVM);
                Assert.False(ExclusionManagement.LoadExclusionInfo().IsVideos);
            }
        }

        // Turning the category and size switches off clears what they held before saving.
        [Fact]
        public void SwitchingExclusionRulesOffClearsThemOnSave()
        {
            using (var ui = new Ui())
            {
                // Seeds two categories and a size of 800, so clearing them on save can be seen.
                ExclusionManagement.SaveExclusionInfo(new ExclusionInfo { IsAudios = true, IsVideos = true, Size = 800 });
                Ui.Run(OpenSystemOverview(ui), "OpenEditExclusionCommand");
                var edit = Assert.IsType<Sys.ExclusionsViewModel>(Ui.SubVM);

                edit.CategoriesIsExcluded = false;
                edit.SizeIsExcluded = false;
                Ui.Run(edit, "ValidateExclusionsCommand");

                var saved = ExclusionManagement.LoadExclusionInfo();
                // Turning the category switch off clears each category flag, not only the switch.
                // Turning the size switch off saves Size as 0.
                Assert.False(saved.IsAudios || saved.IsVideos || saved.IsPictures);
                Assert.Equal(0, saved.Size);
            }
        }

        // The saved schedule is loaded in 12-hour form, edited and saved back to the overview.
        [Fact]
        public void SystemScheduleIsLoadedEditedAndSaved()
        {
            using (var ui = new Ui())
            {
                ui.Texts(ScheduleTexts);
                // Weekly on day 3 at 15:05, with no last run.
                SaveSystemSchedule(ScheduleType.Weekly, 3, 15, 5, DateTime.MinValue);
                Ui.Run(OpenSystemOverview(ui), "OpenEditFrequencyCommand");
                var edit = Assert.IsType<Sys.FrequencyViewModel>(Ui.SubVM);
                Assert.True(edit.IsScheduled);
                Assert.Equal(ScheduleType.Weekly, edit.ScheduleType);
                // 15:05 comes back in 12-hour form as hour 3 with IsPm true and minute 5; day 3 is
                // unchanged.
                Assert.Equal(new object[] { 3, 3, true, 5 }, new object[] { edit.ScheduledDay, edit.Hour, edit.IsPm, edit.Minute });

                // Daily at 9:45 AM. With IsPm false, hour 9 must be saved as 9 in 24-hour time.
                edit.ScheduleType = ScheduleType.Daily;
                edit.IsPm = false;
                edit.Hour = 9;
                edit.Minute = 45;
                Ui.Run(edit, "ValidateScheduleCommand");

                var saved = SchedulerManagement.LoadSchedulerInfo();
                Assert.Equal(new object[] { ScheduleType.Daily, 9, 45 }, new object[] { saved.Type, saved.Time.Hour, saved.Time.Minute });
                var overview = Assert.IsType<Sys.SystemBackupMainViewModel>(Ui.SubVM);
                // The label starts "9:45", with no leading zero on the hour.
                Assert.StartsWith("9:45", overview.CurrentSchedule);
            }
        }

        // SystemBackupMainViewModel.RenderDay: each day of the month shows with its ordinal suffix.
        [Theory]
        [InlineData(21, "21st")]
        [InlineData(2, "2nd")]
        [InlineData(3, "3rd")]
        [InlineData(15, "15th")]
        public void MonthlyScheduleShowsTheDayWithItsOrdinal(int day, string shown)
        {
            using (var ui = new Ui())
            {
                ui.Texts(ScheduleTexts);
                // Nothing is saved here, so IsScheduled is set by hand before choosing the monthly
                // type.
                Ui.Run(OpenSystemOverview(ui), "OpenEditFrequencyCommand");
                var edit = Assert.IsType<Sys.FrequencyViewModel>(Ui.SubVM);
                edit.IsScheduled = true;
                edit.ScheduleType = ScheduleType.Monthly;
                edit.ScheduledDay = day;
                Ui.Run(edit, "ValidateScheduleCommand");

                // CurrentSchedule is compared whole, so under these formats the monthly label is
                // only the day and its suffix. 21 gets "st" like 1, so the suffix follows the last
                // digit, while 15 gets "th".
                Assert.Equal(shown, Assert.IsType<Sys.SystemBackupMainViewModel>(Ui.SubVM).CurrentSchedule);
            }
        }

        // The stand-in: the Frequency VMs save Undefined/UNDEFINED, the overviews test
        // Never/Nothing; an unscheduled backup must show as not scheduled.
        [Fact]
        public void UnscheduledBackupShowsAsNotScheduled()
        {
            using (var ui = new Ui())
            {
                // Weekly on day 2 at 10:00, so there is a real schedule to turn off.
                SaveSystemSchedule(ScheduleType.Weekly, 2, 10, 0, DateTime.MinValue);
                Ui.Run(OpenSystemOverview(ui), "OpenEditFrequencyCommand");
                var edit = Assert.IsType<Sys.FrequencyViewModel>(Ui.SubVM);
                edit.IsScheduled = false;
                Ui.Run(edit, "ValidateScheduleCommand");
                var overview = Assert.IsType<Sys.SystemBackupMainViewModel>(Ui.SubVM);
                // ScheduleTexts is not registered here, so the labels are bare keys: IDS_BACK_046
                // for the schedule and IDS_BACK_045 for the next run.
                Assert.Equal("IDS_BACK_046", overview.CurrentSchedule);
                Assert.Equal("IDS_BACK_045", overview.NextBackup);

                // The local data schedule, as the local data overview renders it (LocalDataBackupMainViewModel.cs:187).
                ProfileManagement.SaveProfileInfo(new ProfileInfo { SchedulerInfo = new SchedulerInfo { Type = ScheduleType.Weekly, Day = 2 } });
                // A new data overview reads the profile just saved and opens its frequency editor
                // from it.
                Ui.Run(new Dat.DataBackupMainViewModel(), "OpenEditFrequencyCommand");
                var data = Assert.IsType<Dat.FrequencyViewModel>(Ui.SubVM);
                data.IsScheduled = false;
                Ui.Run(data, "ValidateScheduleCommand");
                // The static RenderSchedule applied to the reloaded schedule must give the same
                // key the system overview shows.
                Assert.Equal("IDS_BACK_046", Dat.DataBackupMainViewModel.RenderSchedule(ProfileManagement.LoadProfileInfo().SchedulerInfo));
            }
        }

        // The drive list loads (Validate before that stays put); the master disk leads to the
        // move, whose Cancel goes back to the overview and stops the move's timer. Move ticks stop
        // at Application (MoveProcessViewModel.cs:124).
        [Fact]
        public void ChooseDriveMovesBackupsAndCancelStopsTheMove()
        {
            using (var ui = new Ui())
            {
                Ui.Run(OpenSystemOverview(ui), "OpenEditLocationCommand");
                var location = Assert.IsType<Sys.LocationViewModel>(Ui.SubVM);
                // Drives load in the background, so the loading flag is already set right after
                // opening.
                Assert.True(location.IsLoadingDrives);
                // Validate while drives are still loading keeps the same LocationViewModel.
                Ui.Run(location, "ValidateLocationCommand");
                Assert.Same(location, Ui.SubVM);
                // Waits up to 6000 ms for the load to end.
                Assert.True(Ui.WaitFor(() => !location.IsLoadingDrives, 6000));
                Assert.Equal(new[] { "C:", "D:", "E:" }, location.AvailableDrivesList.Select(d => d.DriveLetter));
                // The master disk is selected by default.
                Assert.True(location.SelectedDrive.IsMasterDisk);

                // Validate with the master disk opens the move, whose timer must be running.
                Ui.Run(location, "ValidateLocationCommand");
                var move = Assert.IsType<Sys.MoveProcessViewModel>(Ui.SubVM);
                Assert.True(move.Timer.Enabled);
                // Cancel must disable the move's timer as well as return to the overview.
                Ui.Run(move, "CancelMoveCommand");

                Assert.False(move.Timer.Enabled);
                Assert.IsType<Sys.SystemBackupMainViewModel>(Ui.SubVM);
            }
        }

        // An internal drive asks before it is wiped: No stays, Yes starts the rescue disk on it.
        [Fact]
        public void InternalDriveIsWipedIntoARescueDiskOnlyOnYes()
        {
            using (var ui = new Ui())
            {
                Ui.Run(OpenSystemOverview(ui), "OpenEditLocationCommand");
                var location = Assert.IsType<Sys.LocationViewModel>(Ui.SubVM);
                Assert.True(Ui.WaitFor(() => !location.IsLoadingDrives, 6000));
                // E: is picked instead of the default master disk, which leads to the wipe
                // question.
                location.SelectedDrive = location.AvailableDrivesList.Single(d => d.DriveLetter == "E:");

                // One answer is queued for each question; this first one is No.
                ui.Answers.Enqueue(MessageBoxResult.No);
                Ui.Run(location, "ValidateLocationCommand");
                // After No, the only message shown is IDS_RDIS_074 and the location screen stays.
                Assert.Equal(new[] { "IDS_RDIS_074" }, ui.Messages);
                Assert.Same(location, Ui.SubVM);

                ui.Answers.Enqueue(MessageBoxResult.Yes);
                // After Yes, the main view switches to disk master and a create process starts.
                Ui.Run(location, "ValidateLocationCommand");
                var process = Ui.SubVM;
                // Its timers are stopped before the checks, as in the other run tests.
                Ui.StopTimers(process);
                Assert.IsType<DiskMasterMainViewModel>(Ui.MainVM);
                Assert.True(Assert.IsType<BelmeRa.Implementation.DiskMaster.Create.ProcessViewModel>(process).IsRecoveryPointsMoveRequested);
                // The rescue disk selection records drive E: and asks for recovery points to be
                // created.
                var selection = ApplicationEnvironment.GetInstance().RescueDiskUserSelection;
                Assert.Equal("E:", selection.SelectedDrive.DriveLetter);
                Assert.True(selection.IsRecoveryPointsCreationRequested);
            }
        }

        // The CDP page reads its state from the registry value "LocalCDPEnabled"; the switch
        // turns it off. The local data overview and its upgrade offer can't load
        // (LocalDataBackupMainViewModel.cs:34 FrameworkPropertyMetadata, :133 Application).
        [Fact]
        public void CdpPageShowsTheSavedStateAndSwitchesOff()
        {
            using (new Ui())
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\BelmeRa"))
            {
                try
                {
                    // The text "True" reads as enabled.
                    key.SetValue("LocalCDPEnabled", "True");
                    var cdp = new CDPMainViewModel();
                    Assert.True(cdp.CDPBackupEnabled);
                    // The setter turns the state off, and the property reads back false.
                    cdp.CDPBackupEnabled = false;
                    Assert.False(cdp.CDPBackupEnabled);

                    // The text "yes" reads as off, so of the two texts tested only "True" counts.
                    key.SetValue("LocalCDPEnabled", "yes");
                    Assert.False(new CDPMainViewModel().CDPBackupEnabled);
                }
                finally
                {
                    // With false as the second argument, DeleteValue doesn't throw if the value is
                    // gone. Removing it keeps later tests from seeing it.
                    key.DeleteValue("LocalCDPEnabled", false);
                }
            }
        }

        // Content and schedule of the local data backup (the location dialog stops at
        // DataBackupMainViewModel.cs:424).
        [Fact]
        public void LocalDataSettingsEditContentAndSchedule()
        {
            using (var ui = new Ui())
            {
                // Pictures on, and monthly on day 9 at 20:15.
                ProfileManagement.SaveProfileInfo(new ProfileInfo
                {
                    IsPicture = true,
                    SchedulerInfo = new SchedulerInfo { Type = ScheduleType.Monthly, Day = 9, Time = new DateTime(2000, 1, 1, 20, 15, 0) }
                });
                var page = new Dat.DataBackupMainViewModel();

                Ui.Run(page, "OpenEditContentCommand");
                var content = Assert.IsType<Dat.ContentViewModel>(Ui.SubVM);
                // ProfileName holds the full path of DataProfile.xml in the profiles folder; the
                // CDP page below stores a bare file name.
                Assert.Equal(Path.Combine(ProfileManagement.GetProfilesFolderPath(), "DataProfile.xml"), WorkContext.Instance.ContextSettings["ProfileName"]);
                Ui.Run(content, "ValidateContentSelectionCommand");
                // Validate returns a data overview, and the later commands run on that instance.
                page = Assert.IsType<Dat.DataBackupMainViewModel>(Ui.SubVM);

                Ui.Run(page, "OpenEditFrequencyCommand");
                var edit = Assert.IsType<Dat.FrequencyViewModel>(Ui.SubVM);
                Assert.Equal(ScheduleType.Monthly, edit.ScheduleType);
                // 20:15 shows as hour 8 with IsPm true, with day 9 kept.
                Assert.Equal(new object[] { 9, 8, true }, new object[] { edit.ScheduledDay, edit.Hour, edit.IsPm });
                // Weekly on day 6, AM. The untouched hour 8 must then be saved as 8, not 20.
                edit.ScheduleType = ScheduleType.Weekly;
                edit.ScheduledDay = 6;
                edit.IsPm = false;
                Ui.Run(edit, "ValidateScheduleCommand");

                Assert.IsType<Dat.DataBackupMainViewModel>(Ui.SubVM);
                var saved = ProfileManagement.LoadProfileInfo();
                // The picture flag set before the content edit survives both the content edit and
                // the schedule edit.
                Assert.True(saved.IsPicture);
                Assert.Equal(new object[] { ScheduleType.Weekly, 6, 8 }, new object[] { saved.SchedulerInfo.Type, saved.SchedulerInfo.Day, saved.SchedulerInfo.Time.Hour });
            }
        }

        // Data.FrequencyViewModel: a profile without a schedule still gives a Schedule, so
        // reading Minute, ticking "scheduled" and validating don't throw.
        [Fact]
        public void LocalDataScheduleIsEditedWhenTheProfileHasNone()
        {
            using (var ui = new Ui())
            {
                // A profile with no SchedulerInfo at all.
                ProfileManagement.SaveProfileInfo(new ProfileInfo { IsPicture = true });
                Ui.Run(new Dat.DataBackupMainViewModel(), "OpenEditFrequencyCommand");
                var edit = Assert.IsType<Dat.FrequencyViewModel>(Ui.SubVM);
                Assert.False(edit.IsScheduled);
                // The editor still gives a schedule with minute 0 and unscheduled.
                Assert.Equal(0, edit.Minute);
                edit.IsScheduled = true;
                edit.Minute = 30;
                Ui.Run(edit, "ValidateScheduleCommand");

                Assert.IsType<Dat.DataBackupMainViewModel>(Ui.SubVM);
                var saved = ProfileManagement.LoadProfileInfo().SchedulerInfo;
                // Ticking "scheduled" on an empty profile saves Weekly on day 1, with the minute
                // that was entered.
                Assert.Equal(new object[] { ScheduleType.Weekly, 1, 30 }, new object[] { saved.Type, saved.Day, saved.Time.Minute });
            }
        }

        // Run a backup now: the UI is locked, step 1 runs and progress grows; the steps never
        // advance (NormalProcess stops at Data/CreateProcessViewModel.cs:200) and Cancel stops at :315.
        [Fact]
        public void RunLocalBackupNowLocksTheUiAndProgresses()
        {
            using (var ui = new Ui())
            {
                Ui.Run(new Dat.DataBackupMainViewModel(), "OpenCreateCommand");
                var run = Assert.IsType<Dat.CreateProcessViewModel>(Ui.SubVM);
                // Cleanup sits in finally because the UI lock is static: a failed assert would
                // otherwise leave it locked for later tests.
                try
                {
                    Assert.True(ViewBase.IsUILocked);
                    Assert.True(run.IsCancelationAllowed);
                    // Three steps; only the first is running at start.
                    Assert.Equal(new[] { ProcessControlState.Running, ProcessControlState.Waiting, ProcessControlState.Waiting }, run.ProcessInfos.Select(p => p.State).ToArray());
                    // Waits up to 3000 ms for progress to reach 10.
                    Assert.True(Ui.WaitFor(() => run.Progression >= 10, 3000));
                }
                finally
                {
                    Ui.StopTimers(run);
                    ViewBase.UnLockUI();
                }
            }
        }

        // Content, delays and exclusions of CDP (the location dialog stops at CDPMainViewModel.cs:275).
        [Fact]
        public void CdpSettingsShowDelaysAndEditContentAndExclusions()
        {
            using (new Ui())
            {
                var cdp = new CDPMainViewModel();
                // Four delays, in this key order.
                Assert.Equal(new[] { 0, 15, 30, 60 }, cdp.DelaysBetweenVersions.Keys);
                Assert.Equal("IDS_OCDP_042", cdp.DelaysBetweenVersions[0]);
                // Non-zero delays show the number, a space and the unit key; 0 has its own key.
                Assert.Equal("15 IDS_BACK_023", cdp.DelaysBetweenVersions[15]);
                // Nothing selected yet, so a single fixed text is shown.
                Assert.Equal("No data selected", cdp.BackupContent.Single().Value);

                Ui.Run(cdp, "OpenEditContentCommand");
                var content = Assert.IsType<CDPContentViewModel>(Ui.SubVM);
                // Unlike the local data page, ProfileName is the bare file name.
                Assert.Equal("CDPProfile.xml", WorkContext.Instance.ContextSettings["ProfileName"]);
                // The selection is changed on the content view model's profile directly before it
                // is validated.
                content.ProfileInfo.IsPicture = true;
                Ui.Run(content, "ValidateContentSelectionCommand");

                Ui.Run(Assert.IsType<CDPMainViewModel>(Ui.SubVM), "OpenEditExclusionsCommand");
                var exclude = Assert.IsType<CDPExcludeViewModel>(Ui.SubVM);
                // ".bak" is stored without its dot. The extension to remove is passed as the
                // command parameter.
                exclude.TemporaryExtension = ".bak";
                Ui.Run(exclude, "AddExtensionCommand");
                exclude.TemporaryExtension = "doc";
                Ui.Run(exclude, "AddExtensionCommand");
                Ui.Run(exclude, "RemoveExtensionCommand", "csv");
                // log and xlsx were not added here, so they come from the loaded exclusions. The
                // whole list comes out in alphabetical order.
                Assert.Equal(new[] { "bak", "doc", "log", "xlsx" }, exclude.CurrentCDPExcludeInfo.ListExcludedExtensions);
                // The input box is cleared after each add.
                Assert.Equal(string.Empty, exclude.TemporaryExtension);
                Ui.Run(exclude, "ValidateCommand");
                Assert.IsType<CDPMainViewModel>(Ui.SubVM);
            }
        }
    }
}
