/*
 * Walks the recovery media wizards and the rescue disk hub through their commands, starting from
 * the protection index tiles. Each test class owns a Session that creates the Ui harness and
 * records every view shown through the static ViewBase.ViewShown event. On disposal the Session
 * stops the timers of those views' view models, so no tick runs into the next test, and then
 * disposes Ui. Reflection helpers read Progression and ProcessInfos and set properties on view
 * models known only as object. Scenario picks and message box answers are queued on the session's
 * Ui before the command or constructor that takes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using BelmeRa.Implementation;
using BelmeRa.Implementation.DiskMaster;
using BelmeRa.Implementation.DiskMaster.Create;
using BelmeRa.Implementation.DiskMaster.Relink;
using BelmeRa.Implementation.DiskMaster.Repair;
using BelmeRa.Implementation.ProtectionIndex;
using BelmeRa.Implementation.QXHDD;
using BelmeRa.Implementation.RecoveryMedia;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using Xunit;
using Adr = BelmeRa.Implementation.RecoveryMedia.ADR;
using Burning = STUIViews.Common.Burning;
using CreateDrives = BelmeRa.Implementation.DiskMaster.Create.DriveSelectionViewModel;
using Manage = BelmeRa.Implementation.DiskMaster.Manage;
using Os = BelmeRa.Implementation.RecoveryMedia.OsMedia;
using Rmc = BelmeRa.Implementation.RecoveryMedia.RMC;

namespace BelmeRa.Tests
{
    /// <summary>
    /// Recovery media wizards (RMC, OS media, ADR), opened by the protection index's recovery-media tile.
    /// Under Mono each drive picker's list load (EndLoad) and each creation outcome other than the steps of
    /// "All good" stop at Application.Current; the tests run the jobs as far as that.
    /// </summary>
    public class RecoveryMediaTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test and disposes it afterwards, so each test
        /// gets a fresh Session.
        /// </summary>
        private readonly Session _s = new Session();

        public void Dispose()
        {
            _s.Dispose();
        }

        /// <summary>
        /// Plays the user through Ui and stops the timers of every screen shown in the test, so no tick
        /// runs into a later test.
        /// </summary>
        internal sealed class Session : IDisposable
        {
            /// <summary>
            /// The Ui exists before the ViewShown handler is added, and it is disposed last in
            /// Dispose.
            /// </summary>
            public readonly Ui Ui = new Ui();
            private readonly List<object> _screens = new List<object>();

            public Session()
            {
                // A static event holds this session for as long as the handler stays attached,
                // which is why Dispose detaches it first.
                ViewBase.ViewShown += Shown;
            }

            private void Shown(ViewBase view, bool isMain)
            {
                _screens.Add(view);
            }

            /// <summary>
            /// Adds an object that is not shown as a view, so that Dispose stops its timers too. It
            /// returns the object so a call can wrap a constructor inline.
            /// </summary>
            public T Track<T>(T vm)
            {
                _screens.Add(vm);
                return vm;
            }

            public void Dispose()
            {
                // Detached before the loop: if a view shown while the timers stop were added to
                // _screens during the foreach, the enumeration would throw.
                ViewBase.ViewShown -= Shown;
                foreach (var screen in _screens)
                {
                    var view = screen as ViewBase;
                    // Entries are either views, which give their VM, or view models added
                    // directly. A view whose VM is null has no timers to stop.
                    object vm = view != null ? view.VM : screen;
                    if (vm == null)
                        continue;
                    Ui.StopTimers(vm);
                }
                Ui.Dispose();
            }
        }

        internal static int Progress(object vm)
        {
            // Unboxing to int throws InvalidCastException if Progression has any other type.
            return (int)vm.GetType().GetProperty("Progression").GetValue(vm);
        }

        internal static IList<ProcessInfo> Steps(object vm)
        {
            return (IList<ProcessInfo>)vm.GetType().GetProperty("ProcessInfos").GetValue(vm);
        }

        internal static void Set(object vm, string property, object value)
        {
            // The value must match the property's type, such as an int for SelectedFeatureIndex or
            // a bool for IsOnUsb, or SetValue throws.
            vm.GetType().GetProperty(property).SetValue(vm, value);
        }

        /// <summary>
        /// The protection index's recovery-media tile, then the kind chosen on the hub.
        /// </summary>
        private static void OpenKind(int kind)
        {
            // The tile makes the recovery media hub the main view model, and the hub's command
            // then shows the device type page for the selected index.
            Ui.Run(new ProtectionIndexMainViewModel(), "OpenRecoveryMediaPageCommand");
            Set(Ui.MainVM, "SelectedFeatureIndex", kind);
            Ui.Run(Ui.MainVM, "FonctionalityChangedCommand");
        }

        /// <summary>
        /// The kind's wizard on its default device, through to its media creation run.
        /// </summary>
        private static object OpenCreation(int kind)
        {
            OpenKind(kind);
            Ui.Run(Ui.SubVM, "ValidateDeviceCommand");
            if (kind == 2)
                Ui.Run(Ui.SubVM, "ContinueCommand");
            Ui.Run(Ui.SubVM, "ValidateDriveCommand");
            return Ui.SubVM;
        }

        [Theory]
        [InlineData(0, typeof(Rmc.DeviceTypeSelectionViewModel))]
        [InlineData(1, typeof(Os.DeviceTypeSelectionViewModel))]
        [InlineData(2, typeof(Adr.DeviceTypeSelectionViewModel))]
        [InlineData(3, typeof(Rmc.DeviceTypeSelectionViewModel))]
        public void TileOpensTheHubAndEachKindShowsItsDeviceTypePage(int kind, Type page)
        {
            OpenKind(kind);

            Assert.IsType<STUIViews.RecoveryMedia.RecoveryMediaMainView>(ViewBase.CurrentMainView);
            Assert.IsType<RecoveryMediaMainViewModel>(Ui.MainVM);
            Assert.IsType<Burning.DeviceTypeSelectionView>(ViewBase.CurrentSubView);
            Assert.IsType(page, Ui.SubVM);
        }

        /// <summary>
        /// ADR keeps the device type in the session selection and its disclaimer's Continue reads it.
        /// </summary>
        [Theory]
        [InlineData(0, true, typeof(Rmc.UsbDriveSelectionViewModel), typeof(Burning.UsbDriveSelectionView))]
        [InlineData(0, false, typeof(Rmc.DriveSelectionViewModel), typeof(Burning.DriveSelectionView))]
        [InlineData(1, true, typeof(Os.UsbDriveSelectionViewModel), typeof(Burning.UsbDriveSelectionView))]
        [InlineData(1, false, typeof(Os.DriveSelectionViewModel), typeof(Burning.DriveSelectionView))]
        [InlineData(2, true, typeof(Adr.UsbDriveSelectionViewModel), typeof(Burning.UsbDriveSelectionView))]
        [InlineData(2, false, typeof(Adr.DriveSelectionViewModel), typeof(Burning.DriveSelectionView))]
        public void DeviceTypeLeadsToTheMatchingDrivePicker(int kind, bool usb, Type picker, Type view)
        {
            // The session selection is set to the opposite of the value under test. The expected
            // picker then appears only if IsOnUsb set on the page is what the next step reads.
            ApplicationEnvironment.GetInstance().RecoveryMediaUserSelection.IsOnUsb = !usb;
            OpenKind(kind);
            Set(Ui.SubVM, "IsOnUsb", usb);
            Ui.Run(Ui.SubVM, "ValidateDeviceCommand");
            if (kind == 2)
            {
                Assert.IsType<Adr.DisclaimerViewModel>(Ui.SubVM);
                Ui.Run(Ui.SubVM, "ContinueCommand");
            }

            Assert.IsType(picker, Ui.SubVM);
            Assert.IsType(view, ViewBase.CurrentSubView);
        }

        [Fact]
        public void AdrDisclaimerDeclinesAndReviewsTheExcludedItems()
        {
            // Decline returns to the device type page. The excluded items list shows four entries,
            // Back returns to the disclaimer, and Recover from the list opens creation.
            OpenKind(2);
            Ui.Run(Ui.SubVM, "ValidateDeviceCommand");
            Ui.Run(Ui.SubVM, "DeclineCommand");
            Assert.IsType<Adr.DeviceTypeSelectionViewModel>(Ui.SubVM);

            Ui.Run(Ui.SubVM, "ValidateDeviceCommand");
            Ui.Run(Ui.SubVM, "ExludedItemsCommand");
            var excluded = Assert.IsType<Adr.ExcludedViewViewModel>(Ui.SubVM);
            Assert.Equal(new[] { "file1", "file2", "file3", "file4" }, excluded.ExcludedList.Select(i => i.Description));

            Ui.Run(excluded, "BackCommand");
            Assert.IsType<Adr.DisclaimerViewModel>(Ui.SubVM);

            Ui.Run(Ui.SubVM, "ExludedItemsCommand");
            Ui.Run(Ui.SubVM, "RecoverCommand");
            Assert.IsType<Adr.MediaCreationViewModel>(Ui.SubVM);
        }

        /// <summary>
        /// Validate goes to the wizard's creation page and Cancel back to its device type page, whatever the
        /// drive scenario (the list itself is built by EndLoad, which stops at Application.Current).
        /// </summary>
        [Theory]
        [InlineData(0, true, typeof(Rmc.MediaCreationViewModel), typeof(Rmc.DeviceTypeSelectionViewModel))]
        [InlineData(0, false, typeof(Rmc.MediaCreationViewModel), typeof(Rmc.DeviceTypeSelectionViewModel))]
        [InlineData(1, true, typeof(Os.MediaCreationViewModel), typeof(Os.DeviceTypeSelectionViewModel))]
        [InlineData(1, false, typeof(Os.MediaCreationViewModel), typeof(Os.DeviceTypeSelectionViewModel))]
        [InlineData(2, true, typeof(Adr.MediaCreationViewModel), typeof(Adr.DeviceTypeSelectionViewModel))]
        [InlineData(2, false, typeof(Adr.MediaCreationViewModel), typeof(Adr.DeviceTypeSelectionViewModel))]
        public void DrivePickerValidatesToCreationAndCancelsToDeviceType(int kind, bool usb, Type creation, Type deviceType)
        {
            OpenKind(kind);
            Set(Ui.SubVM, "IsOnUsb", usb);
            Ui.Run(Ui.SubVM, "ValidateDeviceCommand");
            if (kind == 2)
                Ui.Run(Ui.SubVM, "ContinueCommand");
            var picker = Ui.SubVM;

            // Drive scenario 2 is queued, yet Validate still reaches the creation page and locks
            // the UI.
            _s.Ui.ScenarioPicks.Enqueue(2);
            Ui.Run(picker, "ValidateDriveCommand");
            Assert.IsType(creation, Ui.SubVM);
            Assert.True(ViewBase.IsUILocked);

            // Cancel is run on the picker instance saved before Validate, even though the creation
            // page is showing by then.
            Ui.Run(picker, "CancelDriveCommand");
            Assert.IsType(deviceType, Ui.SubVM);
        }

        /// <summary>
        /// "All good": each step turns done once the progress passes 100, the next one starts and the
        /// progress restarts (the end, GoToHomePage, stops at Application.Current).
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void CreationRunsTheStepsInOrder(int kind)
        {
            var run = OpenCreation(kind);
            // The first step starts Running and the other three None.
            var steps = Steps(run);
            Assert.Equal(new[] { ProcessControlState.Running, ProcessControlState.None, ProcessControlState.None, ProcessControlState.None },
                         steps.Select(p => p.State).ToArray());

            for (int i = 0; i < 4; i++)
            {
                // Gives the WaitFor lambda its own copy of the loop index.
                int step = i;
                // Forcing Progression to 100 makes the next tick complete the current step. The
                // wait then requires the following step to be Running, except after the last one.
                Set(run, "Progression", 100);
                Assert.True(Ui.WaitFor(() => steps[step].State == ProcessControlState.Completed
                                             && (step == 3 || steps[step + 1].State == ProcessControlState.Running), 5000));
                // After steps 0 to 2 the progress restarts below 100. After the last step it is
                // not checked.
                if (step < 3)
                    Assert.True(Progress(run) < 100);
            }
        }

        /// <summary>
        /// No lets the run go on; Yes stops the timer, then GoToHomePage fails at Application.Current.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void CancelYesStopsTheCreation(int kind)
        {
            var run = OpenCreation(kind);

            // No keeps the run going: progress must rise within 2 s and cancelling stays allowed.
            _s.Ui.Answers.Enqueue(MessageBoxResult.No);
            Ui.Run(run, "CancelCreationCommand");
            int before = Progress(run);
            Assert.True(Ui.WaitFor(() => Progress(run) > before, 2000));
            Assert.True((bool)run.GetType().GetProperty("IsCancelationAllowed").GetValue(run));

            _s.Ui.Answers.Enqueue(MessageBoxResult.Yes);
            // Record.Exception lets the checks run after GoToHomePage throws. By then the timer
            // has stopped and cancelling is disallowed.
            Record.Exception(() => Ui.Run(run, "CancelCreationCommand"));
            Assert.False((bool)run.GetType().GetProperty("IsCancelationAllowed").GetValue(run));
            // The first sample waits 100 ms, so a tick already in progress can finish. Progress
            // must then stay equal across the next 900 ms.
            Thread.Sleep(100);
            int stopped = Progress(run);
            Thread.Sleep(900);
            Assert.Equal(stopped, Progress(run));
        }
    }

    /// <summary>
    /// Rescue disk (Disk Master) hub and its screens. Under Mono the drive loads (CreateViewModel.EndLoad,
    /// Create.DriveSelectionViewModel.EndLoad), the creation outcomes (ProcessViewModel AllGood,
    /// SysBackupMissing, RandomCrash) and the repair/relink outcomes stop at Application.Current.
    /// </summary>
    public class RescueDiskTests : IDisposable
    {
        /// <summary>
        /// Reuses the recovery media Session, so rescue disk screens get their timers stopped in
        /// the same way.
        /// </summary>
        private readonly RecoveryMediaTests.Session _s = new RecoveryMediaTests.Session();

        public void Dispose()
        {
            _s.Dispose();
        }

        /// <summary>
        /// The protection index's rescue-disk tile (the hub opens the Create screen), then the feature
        /// picked on the hub.
        /// </summary>
        private static void OpenHub(int feature)
        {
            // Feature 0 stays on the Create screen the hub opens by default. Any other index is
            // selected and applied through the hub's command.
            Ui.Run(new ProtectionIndexMainViewModel(), "OpenRescueDiskPageCommand");
            if (feature == 0)
                return;
            var hub = (DiskMasterMainViewModel)Ui.MainVM;
            hub.SelectedFeatureIndex = feature;
            Ui.Run(hub, "FonctionalityChangedCommand");
        }

        /// <summary>
        /// Feature 2 shows the same CreateViewModel instance the hub opened with, not a new one.
        /// </summary>
        [Theory]
        [InlineData(1, typeof(Manage.DriveSelectionViewModel))]
        [InlineData(2, typeof(CreateViewModel))]
        [InlineData(3, typeof(RepairMainViewModel))]
        [InlineData(4, typeof(RelinkViewModel))]
        public void HubShowsCreateThenThePickedFeature(int feature, Type page)
        {
            OpenHub(0);
            Assert.IsType<STUIViews.DiskMaster.RescueMediaMain>(ViewBase.CurrentMainView);
            var create = Assert.IsType<CreateViewModel>(Ui.SubVM);

            var hub = (DiskMasterMainViewModel)Ui.MainVM;
            hub.SelectedFeatureIndex = feature;
            Ui.Run(hub, "FonctionalityChangedCommand");

            Assert.IsType(page, Ui.SubVM);
            if (page == typeof(CreateViewModel))
                Assert.Same(create, Ui.SubVM);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        public void CreateStartScreenChangesDriveAndWaitsForOne(int scenario, bool fsbCreated)
        {
            // Queued before the hub opens, because the Create screen takes it when built. Scenario
            // 0 gives IsFsbAlreadyCreated true and scenario 1 gives false. IsLoadingDrive is still
            // true, since the drive load never ends.
            _s.Ui.ScenarioPicks.Enqueue(scenario);
            OpenHub(0);
            var create = (CreateViewModel)Ui.SubVM;
            Assert.Equal(fsbCreated, create.IsFsbAlreadyCreated);
            Assert.True(create.IsLoadingDrive);

            // With no drive loaded, the create command leaves the same Create page shown.
            Ui.Run(create, "OpenCreateRescueDiskCommand");
            Assert.Same(create, Ui.SubVM);

            // Validate and Cancel on the drive picker both return to a CreateViewModel.
            Ui.Run(create, "OpenChangeDriveCommand");
            var drives = Assert.IsType<CreateDrives>(Ui.SubVM);
            Ui.Run(drives, "ValidateDriveCommand");
            Assert.IsType<CreateViewModel>(Ui.SubVM);
            Ui.Run(create, "OpenChangeDriveCommand");
            Ui.Run(Ui.SubVM, "CancelDriveCommand");
            Assert.IsType<CreateViewModel>(Ui.SubVM);
        }

        /// <summary>
        /// The external-drive prompt's Yes opens the creation progress over the rescue disk page.
        /// </summary>
        [Fact]
        public void CreationRunsWithTheUiLockedAndCancelUnlocksIt()
        {
            // Running the prompt's Yes shows ProcessViewModel under the rescue disk hub and locks
            // the UI. Its first step is Running and the other two are IdleInError.
            new QuantumViewModel("prompt").YesCommand.Execute(null);
            var run = Assert.IsType<ProcessViewModel>(Ui.SubVM);
            Assert.IsType<DiskMasterMainViewModel>(Ui.MainVM);
            Assert.True(ViewBase.IsUILocked);
            Assert.Equal(new[] { ProcessControlState.Running, ProcessControlState.IdleInError, ProcessControlState.IdleInError },
                         run.ProcessInfos.Select(p => p.State).ToArray());
            Assert.True(Ui.WaitFor(() => run.Progression >= 20, 2000));

            // Cancel returns to Create and unlocks the UI. Progress is then sampled after 100 ms
            // and again after 900 ms, and both samples must match.
            Ui.Run(run, "CancelCreationCommand");
            Assert.IsType<CreateViewModel>(Ui.SubVM);
            Assert.False(ViewBase.IsUILocked);
            Thread.Sleep(100);
            int stopped = run.Progression;
            Thread.Sleep(900);
            Assert.Equal(stopped, run.Progression);
        }

        /// <summary>
        /// The hub's "create" Yes is a plain creation, even after the system backup location asked for a move.
        /// </summary>
        [Fact]
        public void HubCreationClearsAnEarlierMoveRequest()
        {
            // The move flag is set true in the shared environment first, so the check shows that
            // the hub's create path resets it.
            ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsMoveRequested = true;
            OpenHub(0);
            var create = (CreateViewModel)Ui.SubVM;
            // A preselected drive is needed for the create command to open the process page rather
            // than stay on Create.
            create.PreSelectedDrive = new BkpDrvInfo { DriveLetter = "E:" };
            Ui.Run(create, "OpenCreateRescueDiskCommand");
            Assert.False(Assert.IsType<ProcessViewModel>(Ui.SubVM).IsRecoveryPointsMoveRequested);
        }

        [Fact]
        public void ManagePicksADiskAndDeletesAComputer()
        {
            // Two picks queued before the hub opens; the screens that choose scenarios take them
            // in order.
            _s.Ui.ScenarioPicks.Enqueue(0);
            _s.Ui.ScenarioPicks.Enqueue(1);
            OpenHub(1);
            var disks = Assert.IsType<Manage.DriveSelectionViewModel>(Ui.SubVM);
            Assert.Equal(2, disks.AvailableDrivesList.Count);
            // Validating with the first selection stays on the disk picker. Only after the second
            // drive is chosen does it open ManageViewModel.
            Ui.Run(disks, "ValidateDriveCommand");
            Assert.Same(disks, Ui.SubVM);

            disks.SelectedDrive = disks.AvailableDrivesList[1];
            Ui.Run(disks, "ValidateDriveCommand");
            var manage = Assert.IsType<Manage.ManageViewModel>(Ui.SubVM);

            // With no computer selected, delete shows no message. No keeps both computers, and Yes
            // removes the selected first one, leaving Computer2.
            Ui.Run(manage, "DeleteComputerFromDiskCommand");
            Assert.Empty(_s.Ui.Messages);
            manage.SelectedComputerInfo = manage.ComputersList[0];
            _s.Ui.Answers.Enqueue(MessageBoxResult.No);
            Ui.Run(manage, "DeleteComputerFromDiskCommand");
            Assert.Equal(2, manage.ComputersList.Count);
            _s.Ui.Answers.Enqueue(MessageBoxResult.Yes);
            Ui.Run(manage, "DeleteComputerFromDiskCommand");
            Assert.Equal(new[] { "Computer2" }, manage.ComputersList.Select(c => c.Name));
        }

        /// <summary>
        /// Reads the view model's _timer and then the one private field of System.Timers.Timer
        /// typed ElapsedEventHandler, which backs its Elapsed event. It counts that delegate's
        /// invocation list and returns 0 when nothing is attached. Single throws unless the
        /// runtime's Timer has exactly one such field.
        /// </summary>
        private static int ElapsedHandlers(object vm)
        {
            var timer = vm.GetType().GetField("_timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm);
            var handlers = typeof(System.Timers.Timer).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(f => f.FieldType == typeof(ElapsedEventHandler)).GetValue(timer) as Delegate;
            return handlers == null ? 0 : handlers.GetInvocationList().Length;
        }

        /// <summary>
        /// A repair's outcome scenario doesn't replace the drive-availability one, and a second repair
        /// leaves one outcome handler on the timer.
        /// </summary>
        [Fact]
        public void RepairRunsOnceEachTimeAndKeepsTheDriveScenario()
        {
            // Two picks are queued before the repair screen opens. Pick 1 goes before the first
            // repair and pick 0 before the second, and a single Elapsed handler must remain after
            // both.
            _s.Ui.ScenarioPicks.Enqueue(0);
            _s.Ui.ScenarioPicks.Enqueue(0);
            OpenHub(3);
            var repair = Assert.IsType<RepairMainViewModel>(Ui.SubVM);
            Assert.True(repair.IsBusy);

            _s.Ui.ScenarioPicks.Enqueue(1);
            Ui.Run(repair, "RepairCommand");
            Assert.True(repair.IsRepairProcessRunning);
            _s.Ui.ScenarioPicks.Enqueue(0);
            Ui.Run(repair, "RepairCommand");
            Assert.Equal(1, ElapsedHandlers(repair));

            // The private _scenar must still be the drive-availability scenario after both repairs
            // have each chosen an outcome.
            var drive = repair.GetType().GetField("_scenar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(repair);
            Assert.Equal("Is Drive Available", ((BelmeRa.Implementation.Scenarios.Scenario)drive).Label);
        }

        [Fact]
        public void RelinkStartsOneRun()
        {
            _s.Ui.ScenarioPicks.Enqueue(0);
            OpenHub(4);
            var relink = Assert.IsType<RelinkViewModel>(Ui.SubVM);
            // The second RelinkCommand must not start a second run: the command is disabled, the
            // run is in progress and one Elapsed handler is attached.
            Ui.Run(relink, "RelinkCommand");
            Ui.Run(relink, "RelinkCommand");
            Assert.False(relink.IsRelinkCommandEnable);
            Assert.True(relink.IsRelinkProcessRunning);
            Assert.Equal(1, ElapsedHandlers(relink));
        }
    }
}
