// Stand-in for the Everyplay screen recorder. Nothing is captured: stopping leaves a blank session
// video where the app looks for it (<temporaryCachePath>/sessions/<session>/screen-0.mp4), then
// raises RecordingStopped.
using System;
using System.IO;
using UnityEngine;

public static class Everyplay
{
    public static event Action RecordingStopped;
    public static event Action<bool> ReadyForRecording;
    static bool m_Recording;

    public static void SetTargetFPS(int fps) { }
    public static void StartRecording() { m_Recording = true; Debug.Log("Everyplay: recording"); }
    public static void StopRecording()
    {
        if (!m_Recording) return;
        m_Recording = false;
        string dir = Path.Combine(Application.temporaryCachePath, "sessions", "session-1");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "screen-0.mp4"), new byte[0]);
        Debug.Log("Everyplay: recording stopped");
        if (RecordingStopped != null) RecordingStopped();
    }
}
