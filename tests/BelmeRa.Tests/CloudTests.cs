/*
 * Tests cover the cloud backup screens: account settings with its proxy test, the scheduled backup
 * page with its frequency and content editors, and the CDP settings and content editors.
 * OpenSchedule builds the schedule page directly and makes it the current sub-view, and the other
 * view models are constructed on their own. Checks read view model properties,
 * ViewBase.CurrentSubView, the WorkContext settings and what CloudProfileManagement reloads. The
 * account tests queue a scenario pick before the settings view model is built, because its
 * constructor reads it.
 */
using System;
using System.Linq;
using BelmeRa.Implementation.Backup.CloudBackup;
using BelmeRa.Implementation.Backup.CloudBackup.CDP;
using BelmeRa.Implementation.Backup.CloudBackup.Schedule;
using BelmeRa.Implementation.Backup.CloudBackup.UserAccount;
using STCommonData.Context;
using STUICore.Backup.Cloud;
using STUICore.Backup.Common;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Backup.CloudBackup.Schedule;
using Xunit;

namespace BelmeRa.Tests
{
    /// <summary>
    /// CloudBackupMainViewModel (with its static RenderSchedule) and CloudBackupUserAccountViewModel can't load
    /// under Mono, so the overview, the portal link, the account form, CDP on/off and every Validate/Cancel
    /// that goes back to the cloud overview don't run. The tests open the other screens as the overview does.
    /// </summary>
    public class CloudTests
    {
        /// <summary>
        /// The page's view model is read back from view.VM, which is the instance later commands
        /// run on.
        /// </summary>
        private static CloudBackupScheduleMainViewModel OpenSchedule()
        {
            // As CloudBackupMainViewModel.OpenScheduledBackupSettings does.
            var view = new CloudBackupScheduleMainView { VM = new CloudBackupScheduleMainViewModel() };
            ViewBase.ChangeSubView(view, true);
            return (CloudBackupScheduleMainViewModel)view.VM;
        }

        [Fact]
        public void AccountSettingsEditProxyCpuBrowserAndExtensions()
        {
            using (var ui = new Ui())
            {
                ui.ScenarioPicks.Enqueue(1); // proxy in use, test succeeds
                var settings = new CloudBackupUserAccountSettingsViewModel();
                Assert.Equal("MyProxy", settings.CurrentCloudProfileInfo.ProxyHost);
                // The port is kept as text.
                Assert.Equal("8080", settings.CurrentCloudProfileInfo.ProxyPort);

                // 75 maps to the Medium allocation.
                settings.IntCloudCPUAllocation = 75;
                Assert.Equal(CloudBackupCPUAllocation.Medium, settings.CurrentCloudProfileInfo.CloudCPUAllocation);
                // 60 reads back as 25, so the setter doesn't keep every value it is given.
                settings.IntCloudCPUAllocation = 60;
                Assert.Equal(25, settings.IntCloudCPUAllocation);
                settings.bEnableBrowser = true;
                // The browser switch is stored as the text "1".
                Assert.Equal("1", settings.CurrentCloudProfileInfo.EnableBrowser);

                // The four inputs test the add rules. ".tmp" is stored as "tmp" and "bak" is
                // added. The second "tmp" is a duplicate and adds nothing, as does a lone ".". The
                // input is cleared after every attempt, even the ones that add nothing.
                foreach (var ext in new[] { ".tmp", "bak", "tmp", "." })
                {
                    settings.TemporaryExtension = ext;
                    Ui.Run(settings, "AddExtensionCommand");
                    Assert.Equal(string.Empty, settings.TemporaryExtension);
                }
                // "bak" comes before "tmp" although "tmp" was entered first.
                Assert.Equal(new[] { "bak", "tmp" }, settings.CurrentExcludeProfileInfo.ListExcludedExtensions);
                // The extension to remove is passed as the command parameter.
                Ui.Run(settings, "RemoveExtensionCommand", "bak");
                Assert.Equal(new[] { "tmp" }, settings.CurrentExcludeProfileInfo.ListExcludedExtensions);
            }
        }

        [Theory]
        [InlineData(1, "Proxy settings are OK!", ProcessControlState.ok)]
        [InlineData(2, "Incorrect proxy settings!", ProcessControlState.nonselected)]
        public void ProxyTestReportsAndHidesItsProgress(int scenario, string message, ProcessControlState state)
        {
            using (var ui = new Ui())
            {
                // Scenario 1 makes the proxy test pass and 2 makes it fail, as the two InlineData
                // rows expect.
                ui.ScenarioPicks.Enqueue(scenario);
                var settings = new CloudBackupUserAccountSettingsViewModel();
                Ui.Run(settings, "TestProxyCommand");
                // Right after the command the progress is visible and the step is selected, so the
                // test goes on in the background.
                Assert.True(settings.VisibleProgress);
                Assert.Equal(ProcessControlState.selected, settings.ProcessInfos[0].State);
                // Waits up to 5000 ms for the result message.
                Assert.True(Ui.WaitFor(() => ui.Messages.Contains(message), 5000));
                Assert.False(settings.VisibleProgress);
                // The step ends ok or nonselected, depending on the scenario.
                Assert.Equal(state, settings.ProcessInfos[0].State);
            }
        }

        [Fact]
        public void BackUpNowOpensTheProcessScreen()
        {
            using (new Ui())
            {
                var schedule = OpenSchedule();
                // The current view is kept so the check below can show that a new process view
                // replaced it.
                var from = ViewBase.CurrentSubView;
                Ui.Run(schedule, "OpenCreateCommand");
                Assert.IsType<STUIViews.Backup.CloudBackup.CloudBackupProcessView>(ViewBase.CurrentSubView);
                Assert.NotSame(from, ViewBase.CurrentSubView);
                Assert.IsType<CloudBackupCreateProcessViewModel>(Ui.SubVM);
            }
        }

        [Fact]
        public void CdpSettingsShowTheSavedProfile()
        {
            using (new Ui())
            {
                // A temp folder path and 7 versions to check against the settings page.
                var profile = new CloudProfileInfo { TempFolderPath = "/tmp/cdp", VersionCount = 7 };
                profile.hours[5] = true;   // first day, 05:00
                profile.hours[30] = true;  // second day, 06:00
                CloudProfileManagement.SaveProfileInfo(profile);

                var settings = new CloudBackupCDPSettingsViewModel();
                // Both checks fit 24 flags per day with each day moved back one, wrapping: hours 5
                // (day 0, 05:00) gives 6*24+5=149, and hours 30 (day 1, 06:00) gives 0*24+6=6.
                Assert.True(settings.BlockOutFlags[149]);
                Assert.True(settings.BlockOutFlags[6]);
                // Exactly two flags are set, so no other hour is blocked.
                Assert.Equal(2, settings.BlockOutFlags.Count(f => f));
                // A saved temp folder path turns the temp folder switch on.
                Assert.True(settings.bEnableTemporaryFolder);
                Assert.Equal(7, settings.VersionCountSelectedItem);
                Assert.Equal(new[] { 0, 15, 30, 60 }, settings.DelaysBetweenVersions.Keys);
                Assert.Equal("IDS_OCDP_042", settings.DelaysBetweenVersions[0]);
                Assert.Equal("15 IDS_BACK_023", settings.DelaysBetweenVersions[15]);
            }
        }

        [Fact]
        public void CdpContentEditsTheProfileSelection()
        {
            using (new Ui())
            {
                var profile = new CloudProfileInfo();
                profile.SelectionList.Add("/home/user/Documents");
                CloudProfileManagement.SaveProfileInfo(profile);
                // PreselectTag is set beforehand so its removal by the constructor can be seen.
                WorkContext.Instance.ContextSettings["PreselectTag"] = "Types2";

                var content = new CloudBackupCDPContentViewModel(ViewBase.CurrentSubView);
                // CurrentSelection is the profile's own list instance, so an edit to one shows in
                // the other.
                Assert.Same(content.CurrentCloudProfileInfo.SelectionList, content.CurrentSelection);
                Assert.Equal("/home/user/Documents", content.CurrentSelection.Single());
                // The constructor sets the profile folder and a bare file name in the work
                // context.
                Assert.Equal(CloudProfileManagement.GetProfilesFolderPath(), WorkContext.Instance.ContextSettings["ProfileFilePath"]);
                Assert.Equal("profile.xml", WorkContext.Instance.ContextSettings["ProfileName"]);
                Assert.False(WorkContext.Instance.ContextSettings.ContainsKey("PreselectTag"));
            }
        }

        [Fact]
        public void ScheduleIsSetWeeklyAndShownInTheOverview()
        {
            using (var ui = new Ui())
            {
                ui.Texts("IDS_BACK_057", "{0} {1}", "IDS_BACK_059", "{0}{1}");
                var schedule = OpenSchedule();
                // Nothing is scheduled yet, so the label is the bare key.
                Assert.Equal("IDS_BACK_046", schedule.CurrentSchedule); // not scheduled yet
                Ui.Run(schedule, "OpenEditFrequencyCommand");
                var frequency = Assert.IsType<CloudBackupFrequencyViewModel>(Ui.SubVM);

                frequency.IsScheduled = true;
                // Ticking "scheduled" defaults to Weekly, which offers 7 days.
                Assert.Equal(ScheduleType.Weekly, frequency.ScheduleType);
                Assert.Equal(7, frequency.ScheduledDayList.Count);
                frequency.ScheduledDay = 3;
                frequency.Hour = 10;
                frequency.Minute = 45;
                Ui.Run(frequency, "ValidateScheduleCommand");

                var saved = CloudProfileManagement.LoadProfileInfo().SchedulerInfo;
                Assert.Equal(ScheduleType.Weekly, saved.Type);
                Assert.Equal(3, saved.Day);
                Assert.Equal(45, saved.Time.Minute);
                var overview = Assert.IsType<CloudBackupScheduleMainViewModel>(Ui.SubVM);
                // The label starts with the bare key IDS_BKP_086, then 10:45.
                Assert.StartsWith("IDS_BKP_086 10:45", overview.CurrentSchedule);
            }
        }

        [Fact]
        public void UnscheduledFrequencyIsSavedAsNone()
        {
            using (new Ui())
            {
                var profile = new CloudProfileInfo();
                // Monthly on day 12, so the editor must load both.
                profile.SchedulerInfo = new SchedulerInfo { Type = ScheduleType.Monthly, Day = 12 };
                CloudProfileManagement.SaveProfileInfo(profile);
                var frequency = new CloudBackupFrequencyViewModel();
                Assert.Equal(12, frequency.ScheduledDay);
                // The monthly type offers 28 days.
                Assert.Equal(28, frequency.ScheduledDayList.Count);
                frequency.IsScheduled = false;
                Ui.Run(frequency, "ValidateScheduleCommand");
                // Turning the schedule off saves ScheduleType.None.
                Assert.Equal(ScheduleType.None, CloudProfileManagement.LoadProfileInfo().SchedulerInfo.Type);
            }
        }

        [Fact]
        public void ContentTypesAreSavedAndShownInTheOverview()
        {
            using (new Ui())
            {
                // Cancel can't run under Mono: it names CloudBackupMainViewModel.
                var schedule = OpenSchedule();
                // This view is kept to check below that validating the content returns to this
                // same instance.
                var scheduleView = ViewBase.CurrentSubView;
                // No content type is saved yet, so the list holds the single text "None".
                Assert.Equal("None", schedule.BackupContent.Single().Value);
                Ui.Run(schedule, "OpenEditContentCommand");
                var content = Assert.IsType<CloudBackupScheduleContentViewModel>(Ui.SubVM);
                // Opening the content editor sets PreselectTag to "Types2".
                Assert.Equal("Types2", WorkContext.Instance.ContextSettings["PreselectTag"]);

                content.ProfileInfo.IsAudio = true;
                content.ProfileInfo.IsFinancial = true;
                Ui.Run(content, "ValidateContentSelectionCommand");

                Assert.Same(scheduleView, ViewBase.CurrentSubView);
                // Validating removes the tag again.
                Assert.False(WorkContext.Instance.ContextSettings.ContainsKey("PreselectTag"));
                Assert.True(CloudProfileManagement.LoadProfileInfo().IsFinancial);
                // The two chosen types show as these two keys, in this order.
                Assert.Equal(new[] { "IDS_BACK_011", "IDS_BACK_064" }, schedule.BackupContent.Select(s => s.Value));
            }
        }
    }
}
