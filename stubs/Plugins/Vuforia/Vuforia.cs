// Stand-in for the Vuforia AR plugin: the camera device, trackables and their status handlers, the
// object tracker with its cloud-recognition TargetFinder, the cloud recognition behaviour and the
// camera behaviours. No camera runs: the host says what the camera sees (CloudRecoBehaviour.See) and
// how a target is tracked (TrackableBehaviour.SetStatus); each call prints what it does.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }
        public static readonly CameraDevice Instance = new CameraDevice();
        public CameraDirection Direction { get; private set; }
        public bool Torch { get; private set; }
        public FocusMode Focus { get; private set; }

        public bool Init(CameraDirection direction) { Direction = direction; Debug.Log("Vuforia: camera init " + direction); return true; }
        public bool Deinit() { Debug.Log("Vuforia: camera deinit"); return true; }
        public bool Start() { Debug.Log("Vuforia: camera start"); return true; }
        public bool Stop() { Debug.Log("Vuforia: camera stop"); return true; }
        /// <summary>
        /// Torch and focus changes always report success here, whereas Vuforia's CameraDevice
        /// returns false when the device cannot apply the mode.
        /// </summary>
        public bool SetFlashTorchMode(bool on) { Torch = on; Debug.Log("Vuforia: torch " + (on ? "on" : "off")); return true; }
        public bool SetFocusMode(FocusMode mode) { Focus = mode; Debug.Log("Vuforia: focus " + mode); return true; }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }
        readonly List<ITrackableEventHandler> m_Handlers = new List<ITrackableEventHandler>();
        public Status CurrentStatus { get; private set; }
        public string TrackableName = "";

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { m_Handlers.Add(handler); }

        /// <summary>Host side: the target's tracking status changes; handlers get old and new.</summary>
        public void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            CurrentStatus = status;
            Debug.Log("Vuforia: " + TrackableName + " " + status);
            foreach (ITrackableEventHandler h in m_Handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
        }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; protected set; }
        public bool Start() { IsActive = true; Debug.Log("Vuforia: tracker start"); return true; }
    }

    public class ObjectTracker : Tracker
    {
        public readonly TargetFinder TargetFinder = new TargetFinder();
    }

    public class TrackerManager
    {
        public static readonly TrackerManager Instance = new TrackerManager();
        readonly ObjectTracker m_ObjectTracker = new ObjectTracker();
        public T GetTracker<T>() where T : Tracker { return m_ObjectTracker as T; }
    }

    public class TargetFinder
    {
        public class TargetSearchResult
        {
            public string TargetName;
            public string UniqueTargetId;
        }
        public bool IsRequesting { get; private set; }

        public bool StartRecognition() { IsRequesting = true; Debug.Log("Vuforia: cloud recognition started"); return true; }
        public bool Stop() { IsRequesting = false; Debug.Log("Vuforia: cloud recognition stopped"); return true; }
        /// <summary>
        /// Nothing is cleared and the flag is ignored here. Vuforia's ClearTrackables stops
        /// tracking every enabled target and, with the flag set, destroys their game objects.
        /// </summary>
        public void ClearTrackables(bool destroyGameObjects = true) { Debug.Log("Vuforia: trackables cleared"); }

        /// <summary>Tracks a search result on the given image target, which then reports TRACKED.</summary>
        public TrackableBehaviour EnableTracking(TargetSearchResult result, GameObject imageTarget)
        {
            TrackableBehaviour tb = imageTarget.GetComponent<TrackableBehaviour>();
            tb.TrackableName = result.TargetName;
            tb.SetStatus(TrackableBehaviour.Status.TRACKED);
            return tb;
        }
    }

    public interface ICloudRecoEventHandler
    {
        void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
    }

    public class CloudRecoBehaviour : MonoBehaviour
    {
        readonly List<ICloudRecoEventHandler> m_Handlers = new List<ICloudRecoEventHandler>();
        public void RegisterEventHandler(ICloudRecoEventHandler handler) { m_Handlers.Add(handler); }

        void Start()
        {
            TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder.StartRecognition();
        }

        /// <summary>Host side: the camera sees the cloud target; a result reaches the handlers while recognition runs.</summary>
        public static void See(string targetId)
        {
            if (!TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder.IsRequesting)
            {
                Debug.Log("Vuforia: not recognising, target " + targetId + " ignored");
                return;
            }
            foreach (CloudRecoBehaviour b in (CloudRecoBehaviour[])FindObjectsOfType(typeof(CloudRecoBehaviour)))
                foreach (ICloudRecoEventHandler h in b.m_Handlers.ToArray())
                    h.OnNewSearchResult(new TargetFinder.TargetSearchResult { TargetName = "target" + targetId, UniqueTargetId = targetId });
        }
    }

    public class WebCamBehaviour : MonoBehaviour { }
    public class QCARBehaviour : MonoBehaviour { }
}
