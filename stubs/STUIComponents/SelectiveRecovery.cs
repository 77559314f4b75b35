// Stand-in for the maker's STUIComponents.SelectiveRecovery (absent): the selective restore handler's callbacks and the restore options; no restore engine.
using System;

namespace STUIComponents.SelectiveRecovery
{
    /// <summary>
    /// Holds the callbacks a caller wires for a selective restore. Callers only wire them and never
    /// start a restore, so nothing is raised.
    /// </summary>
    public class PhSelectRecoveryHandler
    {
        public Action<RestoreEndEventArgs> RestoreEndEvent { get; set; }

        public Action<PositionChangedEventArgs> PositionChanged { get; set; }

        public Action<ExtractionRangeChangedEventArgs> RangeChanged { get; set; }

        public Action<RestoreErrorEventArgs> RestoreErrorEvent { get; set; }

        public Action<CancelEventArgs> Cancelled { get; set; }

        public Action<RestoreOverWriteFileInformationeventArgs> RestoreOverwrite { get; set; }
    }

    public class RestoreEndEventArgs : EventArgs
    {
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public double newPosition { get; set; }
    }

    public class ExtractionRangeChangedEventArgs : EventArgs
    {
    }

    public class RestoreErrorEventArgs : EventArgs
    {
    }

    public class CancelEventArgs : EventArgs
    {
    }

    public class RestoreOverWriteFileInformationeventArgs : EventArgs
    {
    }

    /// <summary>
    /// The files chosen for a selective restore and how to restore them.
    /// </summary>
    public class FileRestorationProfile
    {
        public RestorationTypeEnum RestorationType { get; set; }

        /// <summary>
        /// The folder the files are restored to; null when none was chosen.
        /// </summary>
        public string TargetPath { get; set; }
    }

    public enum RestorationTypeEnum
    {
        OverWrite,
        KeepOldFile,
        KeepRecentFile,
        Rename
    }
}
