namespace Torritix.RALTARIO.ViewModels
{
    /// <summary>The outcome of applying updates: three counts and whether a restart is pending.</summary>
    public class UpdateResult
    {
        public UpdateResult(int succeeded, int failed, int cancelled, bool restartPending = false)
        {
            Succeeded = succeeded;
            Failed = failed;
            Cancelled = cancelled;
            RestartPending = restartPending;
        }

        public int Succeeded { get; }
        public int Failed { get; }
        public int Cancelled { get; }
        public bool RestartPending { get; }
    }
}
