using BelmeRa.Implementation.Backup;
using Xunit;

namespace BelmeRa.Tests
{
    public class ShellTests
    {
        [Fact]
        public void BackupHubShowsTheSystemBackupPage()
        {
            using (new Ui())
            {
                new BackupMainViewModel();
                Assert.IsType<BelmeRa.Implementation.Backup.System.SystemBackupMainViewModel>(Ui.SubVM);
            }
        }
    }
}
