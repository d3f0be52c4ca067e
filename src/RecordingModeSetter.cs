/*
 * Keeps a tk2d toggle in step with the recording mode and disables its ButtonEnabler while a
 * recording or stream runs. A toggle press changes the mode only when nothing is recording, and
 * the toggle is then set to the actual mode, so a refused change snaps back. OnDestroy removes the
 * subscriptions made in Start.
 */
using UnityEngine;

public class RecordingModeSetter : MonoBehaviour 
{
    void Start()
    {
        IosRecordingBehaviour.OnModeChange += OnSetRecordingMode;
        IosRecordingBehaviour.OnStartRecording += IsRecording;
        IosRecordingBehaviour.OnStopRecording += IsNotRecording;
        if(IosRecordingBehaviour.Instance != null)
            OnSetRecordingMode(IosRecordingBehaviour.Instance.streamingMode);
    }

    public void SetRecordingMode(tk2dUIToggleButton toggle)
    {
        if(IosRecordingBehaviour.Instance != null)
        {
            if(!IosRecordingBehaviour.Instance.IsRecording)
                IosRecordingBehaviour.StreamingMode = toggle.IsOn;
        }
        
        toggle.IsOn = IosRecordingBehaviour.StreamingMode;
    }

    public void OnSetRecordingMode(bool isStreaming)
    {
        GetComponent<tk2dUIToggleButton>().IsOn = IosRecordingBehaviour.StreamingMode;
    }

    void IsRecording()
    {
        GetComponent<ButtonEnabler>().DisableButton();
    }

    void IsNotRecording()
    {
        GetComponent<ButtonEnabler>().EnableButton();
    }

    void OnDestroy()
    {
        IosRecordingBehaviour.OnModeChange -= OnSetRecordingMode;
        IosRecordingBehaviour.OnStartRecording -= IsRecording;
        IosRecordingBehaviour.OnStopRecording -= IsNotRecording;
    }
}
