// Stand-in for the iOS ReplayKit plugin (UnityReplayKit, global namespace): recording is not available (iOS only), so
// every start calls its failure callback with an error and nothing starts.
using System;

public class UnityReplayKit
{
    public class ReplayKitError
    {
        private readonly string message;

        internal ReplayKitError(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }

    private static UnityReplayKit instance;

    public static UnityReplayKit Instance
    {
        get
        {
            if (instance == null)
                instance = new UnityReplayKit();
            return instance;
        }
    }

    public Action Started;
    public Action Stopped;
    public Action<ReplayKitError> StartFailed;

    public Action BroadcastStarted;
    public Action BroadcastStopped;
    public Action<ReplayKitError> BroadcastStartFailed;
    public Action BroadcastServiceSelected;
    public Action<ReplayKitError> BroadcastServiceSelectionFailed;

    public void StartRecording()
    {
        Fail(StartFailed);
    }

    // Nothing was started, so there is nothing to stop or preview.
    public void StopRecording()
    {
    }

    public void ShowPreview()
    {
    }

    public void StartBroadcast()
    {
        Fail(BroadcastStartFailed);
    }

    public void StopBroadcast()
    {
    }

    public void SelectBroadcastingService()
    {
        Fail(BroadcastServiceSelectionFailed);
    }

    private static void Fail(Action<ReplayKitError> callback)
    {
        if (callback != null)
            callback(new ReplayKitError("ReplayKit is not available (iOS only)"));
    }
}
