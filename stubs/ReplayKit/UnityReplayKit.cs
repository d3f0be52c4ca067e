// Stand-in for the iOS ReplayKit plugin (UnityReplayKit, global namespace): recording is not available (iOS only), so
// every start calls its failure callback with an error and nothing starts. As from the plugin, the callback comes
// through a message to the plugin's object on a later frame, not inside the call.
using System;
using UnityEngine;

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
        GameObject receiver = GameObject.Find("UnityReplayKit");
        if (receiver == null)
        {
            receiver = new GameObject("UnityReplayKit", typeof(Receiver));
            UnityEngine.Object.DontDestroyOnLoad(receiver);
        }
        receiver.GetComponent<Receiver>().failures.Add(callback);
    }

    private class Receiver : MonoBehaviour
    {
        internal readonly System.Collections.Generic.List<Action<ReplayKitError>> failures = new System.Collections.Generic.List<Action<ReplayKitError>>();

        void Update()
        {
            Action<ReplayKitError>[] due = failures.ToArray();
            failures.Clear();
            foreach (Action<ReplayKitError> callback in due)
                if (callback != null)
                    callback(new ReplayKitError("ReplayKit is not available (iOS only)"));
        }
    }
}
