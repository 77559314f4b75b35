// Stand-in for the maker's STUICore.RecoveryMedia session selection (absent): the choices of a recovery media session.
namespace STUICore.RecoveryMedia
{
    /// <summary>
    /// The choices of a recovery media session: whether the media goes on a USB key (else on a disc).
    /// </summary>
    public class RecoveryMediaUserSelection
    {
        public bool IsOnUsb { get; set; }
    }
}
