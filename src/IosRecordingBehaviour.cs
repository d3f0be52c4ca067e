/*
 * Wraps the UnityReplayKit singleton as one button that either records the screen or sets up a
 * live broadcast, depending on streamingMode. The press entry point, Action, runs whatever
 * delegate OnAction currently holds. Each ReplayKit callback wired in Start rebinds OnAction to
 * the next step, so presses cycle between start and stop. The static Instance, StreamingMode,
 * OnModeChange, OnStartRecording and OnStopRecording let other components read the mode and react
 * to start and stop without holding a reference. Awake must run before anything reads Instance.
 */
using UnityEngine;
using System;

public class IosRecordingBehaviour : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake to the last instance that woke; the static members read through it and return
    /// false or do nothing while it is null.
    /// </summary>
    private static IosRecordingBehaviour instance;
    public static Action<bool> OnModeChange;
    public bool streamingMode = true;
    /// <summary>
    /// Set true as soon as a start is requested, before ReplayKit confirms, so it also covers a
    /// pending start or an open service selection.
    /// </summary>
    private bool isRecording = false;
    public Action OnAction;

    public static IosRecordingBehaviour Instance
    {
        get { return instance;}
    }

    public static bool StreamingMode
    {
        get { return instance == null ? false : instance.streamingMode; }
        // Changing the mode rebinds the next press at once, so a change made while recording or
        // streaming would replace the pending stop; RecordingModeSetter allows the change only
        // while IsRecording is false.
        set
        {
            if(instance == null)
                return;
            instance.streamingMode = value;
            if(value)
                instance.OnAction = () => instance.StartSetupStreaming();
            else
                instance.OnAction = () => instance.StartRecording();
            if(OnModeChange != null)
                OnModeChange(value);
        }
    }

    public bool IsRecording { get { return isRecording;} }

    public static Action OnStartRecording;
    public static Action OnStopRecording;

    void Awake()
    {
        instance = this;
        // Announces the inspector value once, so listeners that subscribed earlier show the
        // starting mode.
        if(OnModeChange != null)
            OnModeChange(streamingMode);
    }

    void Start()
    {
        UnityReplayKit.Instance.Started = () => RecordingStarted();
        UnityReplayKit.Instance.Stopped = () => RecordingStopped();
        UnityReplayKit.Instance.StartFailed = (err) => RecordingFailed(err);

        UnityReplayKit.Instance.BroadcastStarted = () => StreamingStarted();
        UnityReplayKit.Instance.BroadcastStopped = () => StreamingStopped();
        UnityReplayKit.Instance.BroadcastStartFailed = (err) => StreamingFailed(err);
        UnityReplayKit.Instance.BroadcastServiceSelectionFailed = (err) => ServiceSelectionFailed(err);
        UnityReplayKit.Instance.BroadcastServiceSelected = () => ServiceSelectionSuccess();

        // The first press depends on the mode at Start; StreamingMode rebinds it when the mode
        // changes.
        if(streamingMode)
            OnAction = () => StartSetupStreaming();
        else
            OnAction = () => StartRecording();
    }

    /// <summary>
    /// Called by the UI on a completed press; does nothing while OnAction is unbound, which is
    /// until Start or a StreamingMode change binds it.
    /// </summary>
    public void Action()
    {
        if(OnAction != null)
            OnAction();
    }

    #region RECORDING
    public void StartRecording()
    {
        UnityReplayKit.Instance.StartRecording();
        isRecording = true;
    }

    public void StopRecording()
    {
        UnityReplayKit.Instance.StopRecording();
    }

    public void RecordingStopped()
    {
        isRecording = false;
        // After a recording stops, ReplayKit's preview is shown and the next press starts a new
        // recording.
        UnityReplayKit.Instance.ShowPreview();
        OnAction = () => StartRecording();
        Debug.Log("Stop Recording");
        if(OnStopRecording != null)
            OnStopRecording ();
    }

    public void RecordingStarted()
    {
        isRecording = true;
        OnAction = () => StopRecording();
        Debug.Log("Start Recording");
        if(OnStartRecording != null)
            OnStartRecording ();
    }

    public void RecordingFailed(UnityReplayKit.ReplayKitError error)
    {
        isRecording = false;
        OnAction = () => StartRecording();
        Debug.Log("Recording Failed");
        if(OnStopRecording != null)
            OnStopRecording ();
    }
    #endregion

    #region STREAMING
    public void StartStreaming()
    {
        UnityReplayKit.Instance.StartBroadcast();
        isRecording = true;
    }

    public void StopStreaming()
    {
        UnityReplayKit.Instance.StopBroadcast();
    }

    public void StartSetupStreaming()
    {
        // Streaming starts in two steps: the service picker opens here, and
        // ServiceSelectionSuccess then calls StartStreaming.
        UnityReplayKit.Instance.SelectBroadcastingService();
        Debug.Log("Start Setup");
        isRecording = true;
    }

    public void ServiceSelectionFailed(UnityReplayKit.ReplayKitError error)
    {
        OnAction = () => StartSetupStreaming();
        isRecording = false;
    }

    public void ServiceSelectionSuccess()
    {
        StartStreaming();
    }

    public void StreamingStopped()
    {
        isRecording = false;
        OnAction = () => StartSetupStreaming();
        Debug.Log("Stop Streaming");
        if(OnStopRecording != null)
            OnStopRecording ();
    }

    public void StreamingStarted()
    {
        isRecording = true;
        OnAction = () => StopStreaming();
        Debug.Log("Start Streaming");
        if(OnStartRecording != null)
            OnStartRecording ();
    }

    public void StreamingFailed(UnityReplayKit.ReplayKitError error)
    {
        isRecording = false;
        OnAction = () => StartSetupStreaming();
        Debug.Log("Streaming Failed");
        if(OnStopRecording != null)
            OnStopRecording ();
    }

    #endregion
}
