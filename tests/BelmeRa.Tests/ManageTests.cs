/*
 * Drives the Manage screens (quotas, full system backup deletion, merge, archive burning and
 * online storage content) by building each view model directly and running its commands through
 * the Ui harness. A test enqueues message box answers and scenario picks on its Ui instance before
 * the command or constructor that takes them. It then checks the recorded messages and dialogs and
 * the view model's state. Timers are read from each view model's private _timer field, so a test
 * can shorten the interval, wait for a tick and stop the timers in a finally block. Storage writes
 * files under the Ui data root, and the online content view model then lists them.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BelmeRa.Implementation.Manage.Archive;
using BelmeRa.Implementation.Manage.Delete;
using BelmeRa.Implementation.Manage.Merge;
using BelmeRa.Implementation.Manage.Quotas;
using STCommonData.Context;
using STDataManagementLogic.ViewModels;
using STUICore.Manage.Quotas;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViewModels.Implementation.Manage.Cloud;
using Xunit;

namespace BelmeRa.Tests
{
    /// <summary>
    /// The Manage area. Under Mono ManageMainViewModel's constructor stops at FunctionalityChanged (it names
    /// CloudMainViewModel, whose Visibility field can't load), so each screen is built as its opener builds it.
    /// Every "back home" path names HomeViewModel and stops there.
    /// </summary>
    public class ManageTests
    {
        /// <summary>
        /// Reads the private instance field named _timer by reflection. If the type has no such
        /// field, GetField returns null and GetValue throws. The cast also requires the field to
        /// hold a System.Timers.Timer.
        /// </summary>
        private static System.Timers.Timer Timer(object vm)
        {
            var f = vm.GetType().GetField("_timer", BindingFlags.Instance | BindingFlags.NonPublic);
            return (System.Timers.Timer)f.GetValue(vm);
        }

        /// <summary>
        /// The tests pass 50 ms here, so that ticks arrive well within their two-to-three-second
        /// WaitFor timeouts.
        /// </summary>
        private static void SetTimerInterval(object vm, double ms)
        {
            Timer(vm).Interval = ms;
        }

        /// <summary>
        /// Nothing stored (-1) shows the minimum of 5. A stored 12 lies inside the 5 to 30 range
        /// and is shown unchanged.
        /// </summary>
        [Theory]
        [InlineData(12, 12)]
        [InlineData(-1, 5)]   // nothing stored gives the minimum, not 0
        public void QuotasScreenShowsStoredQuotaAndMarksAChange(int stored, double shown)
        {
            using (new Ui())
            {
                // A negative value means no quota is saved at all, so the constructor finds
                // nothing stored.
                if (stored >= 0)
                    StQuotaManagement.SaveStQuotaInfos(new StQuotaInfo { AvailableSize = stored });
                var vm = new QuotasMainViewModel();
                Assert.Equal(shown, vm.QuotasValue);
                Assert.Equal(5, vm.QuotasMinimum);
                Assert.Equal(30, vm.QuotasMaximum);

                // Setting QuotasValue is not what the test checks; running
                // QuotasValueChangedCommand after it is what must leave IsQuotasChanged true.
                vm.QuotasValue = 20;
                Ui.Run(vm, "QuotasValueChangedCommand");
                Assert.True(vm.IsQuotasChanged);
                // ApplyQuotas names HomeViewModel (QuotasMainViewModel.cs:103): under Mono it fails before saving.
            }
        }

        /// <summary>
        /// Yes on the confirmation opens one dialog and starts processing. No opens none and leaves
        /// processing off. Either way deletion stays disallowed.
        /// </summary>
        [Theory]
        [InlineData(MessageBoxResult.Yes, 1, true)]
        [InlineData(MessageBoxResult.No, 0, false)]
        public void DeleteAllFsbAsksThenRunsTheChosenScenario(MessageBoxResult answer, int dialogs, bool processing)
        {
            using (var ui = new Ui())
            {
                var vm = new DeleteMainViewModel();
                try
                {
                    Assert.True(vm.IsDetecting);
                    Assert.False(vm.IsDeletionAllowed);
                    // Both are queued before the command: the confirmation takes the answer, and
                    // only on Yes does the scenario choice take pick 1.
                    ui.Answers.Enqueue(answer);
                    ui.ScenarioPicks.Enqueue(1);
                    Ui.Run(vm, "DeleteFsbCommand");
                    Assert.Equal("All Full System Backups will be deleted. Do you want to continue?", ui.Messages.Single());
                    Assert.Equal(dialogs, ui.Dialogs.Count);
                    Assert.Equal(processing, vm.IsDeletionProcessing);
                    Assert.False(vm.IsDeletionAllowed);
                    // The detection tick (FinishDetecting) and the deletion tick (TimerTick) name
                    // Application.Current (DeleteMainViewModel.cs:122, 208): under Mono each tick stops there.
                    // The deletion timer ticks once, not again while the result is shown.
                    if (processing)
                    {
                        // With a 50 ms interval, the deletion timer has to tick and disable itself
                        // within 2000 ms.
                        SetTimerInterval(vm, 50);
                        Assert.True(Ui.WaitFor(() => !Timer(vm).Enabled, 2000));
                    }
                }
                finally { Ui.StopTimers(vm); }
            }
        }

        // Leaving the page stops the detection timer, so its tick opens no scenario dialog later.
        [Fact]
        public void DeletePageLeftDuringDetectionStopsItsTimer()
        {
            using (new Ui())
            {
                // The constructor has already started the detection timer.
                var vm = new DeleteMainViewModel();
                Assert.True(Timer(vm).Enabled);
                // The delete view must be shown first so that replacing it with the quotas view
                // counts as leaving the page.
                ViewBase.ChangeSubView(new STUIViews.Manage.Delete.DeleteMainView { VM = vm });
                ViewBase.ChangeSubView(new STUIViews.Manage.Quotas.QuotasMainView());
                Assert.False(Timer(vm).Enabled);
            }
        }

        /// <summary>
        /// Pick 0 allows the page with no message. Picks 1 and 2 forbid it and show exactly one
        /// message each. For merge, pick 2's message is a plain sentence, while the other rows
        /// carry their expected strings as they stand.
        /// </summary>
        [Theory]
        [InlineData(typeof(MergeMainViewModel), 0, true, null)]
        [InlineData(typeof(MergeMainViewModel), 1, false, "IDS_CONS_054")]
        [InlineData(typeof(MergeMainViewModel), 2, false, "There is no Full System Backup to archive")]
        [InlineData(typeof(ArchiveMainViewModel), 0, true, null)]
        [InlineData(typeof(ArchiveMainViewModel), 1, false, "IDS_CONS_054")]
        [InlineData(typeof(ArchiveMainViewModel), 2, false, "IDS_ERR_010")]
        public void MergeAndArchiveEntryScenarioDecidesWhetherTheyAreAllowed(Type page, int pick, bool allowed, string message)
        {
            using (var ui = new Ui())
            {
                // Queued before construction, because the entry scenario's effects
                // (IsDeletionAllowed and the message) are already visible right after the
                // constructor.
                ui.ScenarioPicks.Enqueue(pick);
                object vm = Activator.CreateInstance(page);
                // Both page types are read through a property named IsDeletionAllowed. GetProperty
                // returns null for a type without it, and the call then throws.
                Assert.Equal(allowed, page.GetProperty("IsDeletionAllowed").GetValue(vm));
                // A null message means no message at all is expected, compared as an empty array.
                Assert.Equal(message == null ? new string[0] : new[] { message }, ui.Messages.ToArray());
            }
        }

        // Leaving the process page stops its timer, so it changes no view later.
        [Fact]
        public void MergeOpensTheProcessPageAsksBeforeCancelAndStopsWhenLeft()
        {
            using (var ui = new Ui())
            {
                var main = new MergeMainViewModel();
                // The command replaces the sub view model with the merge process page, and by then
                // two dialogs have been recorded.
                Ui.Run(main, "OpenProcessPageCommand");
                var process = Assert.IsType<MergeProcessViewModel>(Ui.SubVM);
                try
                {
                    Assert.Equal(2, ui.Dialogs.Count);
                    // Yes confirms the cancel. Exactly one message is recorded, yet the process
                    // timer is still enabled afterwards.
                    ui.Answers.Enqueue(MessageBoxResult.Yes);
                    Ui.Run(process, "CancelMergeCommand");
                    Assert.Equal("IDS_RDIS_025", ui.Messages.Single());
                    // TimerTick names Application.Current (MergeProcessViewModel.cs:86).
                    Assert.True(Timer(process).Enabled);
                    // Only showing another sub view stops the process timer.
                    ViewBase.ChangeSubView(new STUIViews.Manage.Quotas.QuotasMainView());
                    Assert.False(Timer(process).Enabled);
                }
                finally { Ui.StopTimers(process); }
            }
        }

        [Fact]
        public void ArchivePicksABurnerAndStartsTheBurn()
        {
            using (var ui = new Ui())
            {
                var main = new ArchiveMainViewModel();
                Ui.Run(main, "OpenProcessPageCommand");
                var drives = Assert.IsType<DriveSelectionViewModel>(Ui.SubVM);
                // Drive loading completes on a timer tick, so the interval is cut to 50 ms and the
                // test waits up to 3 s for ContentSize to become 4242.
                SetTimerInterval(drives, 50);
                Assert.True(Ui.WaitFor(() => drives.ContentSize == 4242, 3000));
                Assert.False(drives.IsLoadingDrives);
                // The default scenario lists two burners, preselects the first and allows burning.
                Assert.Equal(new[] { "E:", "F:" }, drives.OddDrivesList.Select(d => d.DriveLetter).ToArray());
                Assert.Equal("E:", drives.SelectedDrive.DriveLetter);
                Assert.True(drives.IsBurningAllowed);

                // Validating the drive opens the burn page. That page locks the UI and sets its
                // first step to InProgress.
                Ui.Run(drives, "ValidateDriveCommand");
                var burn = Assert.IsType<ArchiveProvessViewModel>(Ui.SubVM);
                try
                {
                    Assert.True(ViewBase.IsUILocked);
                    Assert.Equal(ProcessControlState.InProgress, burn.ProcessInfos[0].State);
                    // The ticks run, but NormalProcess names Application.Current (ArchiveProvessViewModel.cs:218)
                    // and fails on its first call: no stage ever completes under Mono.
                    Assert.True(Ui.WaitFor(() => burn.Progression >= 20, 3000));
                }
                finally { Ui.StopTimers(burn); ViewBase.UnLockUI(); }
            }
        }

        /// <summary>
        /// Scenario 1 gives no burner: an empty list, index -1, no selection and burning forbidden.
        /// </summary>
        [Fact]
        public void ArchiveWithNoBurnerForbidsBurningAndCancelGoesBack()
        {
            using (var ui = new Ui())
            {
                // Queued before the constructor, which takes the drive scenario.
                ui.ScenarioPicks.Enqueue(1);
                var drives = new DriveSelectionViewModel();
                SetTimerInterval(drives, 50);
                // Both conditions are awaited together, since the list is filled only on a later
                // tick.
                Assert.True(Ui.WaitFor(() => drives.SelectedIndex == -1 && !drives.IsBurningAllowed, 3000));
                Assert.False(drives.IsLoadingDrives);
                Assert.Empty(drives.OddDrivesList);
                Assert.Null(drives.SelectedDrive);

                // Cancel returns to the archive entry page.
                Ui.Run(drives, "CancelDriveCommand");
                Assert.IsType<ArchiveMainViewModel>(Ui.SubVM);
            }
        }

        // GoToHomePage (the burn-end message's callback) unlocks the UI that the constructor locked.
        // NormalProcess can't run under Mono, so the callback is called as the message box would.
        [Fact]
        public void ArchiveBurnEndUnlocksTheUiAndShowsTheManageScreen()
        {
            using (new Ui())
            {
                // The constructor locks the UI and starts a timer. The timer is stopped at once so
                // that no tick runs during the test.
                var burn = new ArchiveProvessViewModel();
                Ui.StopTimers(burn);
                Assert.True(ViewBase.IsUILocked);
                // GetMethod looks up a private instance method. Invoke wraps anything it throws in
                // TargetInvocationException, which Record.Exception then keeps from ending the
                // test.
                var goHome = typeof(ArchiveProvessViewModel).GetMethod("GoToHomePage", BindingFlags.Instance | BindingFlags.NonPublic);
                // The manage screen is shown; its view model stops at ManageMainViewModel.cs:51 (CloudMainViewModel).
                Record.Exception(() => goHome.Invoke(burn, new object[] { MessageBoxResult.OK }));
                // The view and lock checks still run after the exception, so they show what
                // GoToHomePage did before it threw.
                Assert.IsType<STUIViews.Manage.ManageMainView>(ViewBase.CurrentMainView);
                Assert.False(ViewBase.IsUILocked);
            }
        }

        /// <summary>
        /// Writes each relative path under DataRoot/OnlineStorage, creating its parent folders,
        /// with the relative path itself as the content. For "sub/c.doc" it creates the folder sub,
        /// then the file. With no files the root path is returned but never created.
        /// </summary>
        private static string Storage(Ui ui, params string[] files)
        {
            string root = Path.Combine(ui.DataRoot, "OnlineStorage");
            foreach (var f in files)
            {
                string path = Path.Combine(root, f);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, f);
            }
            return root;
        }

        /// <summary>
        /// Reduces items to sorted file names, so assertions don't depend on the tree's order. A
        /// folder item yields its folder name, for example "sub".
        /// </summary>
        private static string[] Names(System.Collections.Generic.IEnumerable<VMSavedItemTreeViewItem> items)
        {
            return items.Select(i => Path.GetFileName(i.FullPath)).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void OnlineContentIsBrowsedSearchedAndChecked()
        {
            using (var ui = new Ui())
            {
                // Two files at the root and two in subfolders, so the root shows four children:
                // two files and two folders.
                Storage(ui, "a.txt", "b.doc", Path.Combine("sub", "c.doc"), Path.Combine("other", "d.txt"));
                var vm = new CloudDataManageContentViewModel();
                Assert.Equal(new[] { "a.txt", "b.doc", "other", "sub" }, Names(vm.VMIndexManagement.SearchRoot.Children));

                // "*.doc" keeps b.doc and the folder sub, which holds c.doc. It drops a.txt and
                // the folder other, which holds only d.txt.
                vm.StartSearchRequest("*.doc");
                var found = vm.VMIndexManagement.SearchRoot.Children;
                Assert.Equal(new[] { "b.doc", "sub" }, Names(found));

                Assert.False(vm.EnableNextStep);
                // Checking one found item enables the next step, and unchecking that same item
                // disables it again.
                Ui.Run(vm, "IsCheckedCommand", found[0]);
                Assert.True(vm.EnableNextStep);
                Ui.Run(vm, "IsUnCheckedCommand", found[0]);
                Assert.False(vm.EnableNextStep);
            }
        }

        // An empty OLServerURL in the context is replaced by the default.
        [Fact]
        public void OnlineContentSetsTheDefaultServerWhenTheContextHoldsAnEmptyOne()
        {
            using (new Ui())
            {
                // ContextSettings belongs to the shared WorkContext instance, so the key is
                // removed in finally to keep the empty value out of other tests.
                var settings = WorkContext.Instance.ContextSettings;
                settings["OLServerURL"] = "";
                try
                {
                    new CloudDataManageContentViewModel();
                    // The constructor must have replaced the empty value with the default server
                    // address.
                    Assert.Equal("http://localhost/olserver", settings["OLServerURL"]);
                }
                finally { settings.Remove("OLServerURL"); }
            }
        }

        /// <summary>
        /// Keeps the completions of background workers started on the test thread, to run them there as a
        /// UI thread would.
        /// </summary>
        private class UiThreadContext : SynchronizationContext
        {
            /// <summary>
            /// Completions wait here until RunOnIt takes them on the test thread.
            /// </summary>
            public readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();

            /// <summary>
            /// Post queues the callback instead of running it, so a background worker's completion
            /// runs only when RunOnIt calls it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                Posted.Add(() => d(state));
            }

            /// <summary>
            /// Installs this context, runs start, then waits up to 5000 ms for one posted callback
            /// and runs it on the calling thread. TryTake returns false on timeout, which fails the
            /// assert. Only the first callback is run. The previous context is restored even when
            /// start or the callback throws.
            /// </summary>
            public static void RunOnIt(Action start)
            {
                var old = Current;
                var ctx = new UiThreadContext();
                SetSynchronizationContext(ctx);
                try
                {
                    start();
                    Action completed;
                    Assert.True(ctx.Posted.TryTake(out completed, 5000));
                    completed();
                }
                finally { SetSynchronizationContext(old); }
            }
        }

        // Also: a failed delete worker (its folder is gone) doesn't throw from e.Result.
        [Theory]
        [InlineData("a.txt", false)]
        [InlineData("sub", true)]
        public void OneOnlineItemIsDeletedAndTheTreeRefreshed(string name, bool goneBefore)
        {
            // For "a.txt" the delete succeeds. For "sub" the folder is removed from disk before
            // the command runs, so the worker's delete has nothing to remove.
            using (var ui = new Ui())
            {
                string root = Storage(ui, "a.txt", Path.Combine("sub", "c.doc"));
                var vm = new CloudDataManageContentViewModel();
                var item = vm.VMIndexManagement.SearchRoot.Children.Single(i => Path.GetFileName(i.FullPath) == name);
                if (goneBefore)
                    Directory.Delete(Path.Combine(root, name), true);

                // Run inside RunOnIt, so the worker's completion and its tree refresh have run
                // before the asserts.
                UiThreadContext.RunOnIt(() => Ui.Run(vm, "DeleteSelectItemCommand", item));

                // a.txt still exists only in the case where the delete was aimed at sub.
                Assert.Equal(goneBefore, File.Exists(Path.Combine(root, "a.txt")));
                // After a successful delete only sub remains. After the failed one both items are
                // still listed.
                Assert.Equal(goneBefore ? new[] { "a.txt", "sub" } : new[] { "sub" }, Names(vm.VMIndexManagement.SearchRoot.Children));
            }
        }

        /// <summary>
        /// Yes fills DeleteListFileAndFolder with the single checked item, while No leaves it null.
        /// Both answers show the same single message first.
        /// </summary>
        [Theory]
        [InlineData(MessageBoxResult.Yes)]
        [InlineData(MessageBoxResult.No)]
        public void BatchDeleteBuildsTheListOnlyWhenConfirmed(MessageBoxResult answer)
        {
            using (var ui = new Ui())
            {
                Storage(ui, "a.txt", "b.doc");
                var vm = new CloudDataManageContentViewModel();
                var b = vm.VMIndexManagement.SearchRoot.Children.Single(i => i.FullPath.EndsWith("b.doc"));
                // b is marked both on the item itself and through IsCheckedCommand, so the
                // selection holds exactly one checked entry.
                b.IsChecked = true;
                Ui.Run(vm, "IsCheckedCommand", b);
                ui.Answers.Enqueue(answer);
                if (answer == MessageBoxResult.Yes)
                {
                    // The DeleteList handler builds CloudDeleteFileProcessViewModel (CloudDataManageContentViewModel.cs:252),
                    // whose Visibility field can't load under Mono: the progress screen never opens.
                    Record.Exception(() => Ui.Run(vm, "ValidateContentSelectionCommand"));
                    // Record.Exception lets this check run even though the command threw after
                    // building the list.
                    Assert.Single(vm.VMIndexManagement.DeleteListFileAndFolder);
                }
                else
                {
                    Ui.Run(vm, "ValidateContentSelectionCommand");
                    Assert.Null(vm.VMIndexManagement.DeleteListFileAndFolder);
                }
                Assert.Equal("IDS_MNGE_048", ui.Messages.Single());
            }
        }
    }
}
