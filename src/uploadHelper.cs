/*
 * Reads a file fully into memory, then posts it on a pool thread as the "file" field of a
 * multipart form through HttpHelper.client. The nested ProgressContent writes the bytes in chunks
 * and reports the fraction sent. Both callbacks go through Loom.QueueOnMainThread and check the
 * upload's token only when they run there, which is how cancel() silences them.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Posts a file as multipart form data. Progress (0..1) and the answer's text reach the callbacks on
/// the main thread; a cancelled upload never calls the end callback.
/// </summary>
public class uploadHelper : MonoBehaviour
{
    public delegate void UploadProgress(float progress);
    public delegate void UploadEnd(string text);

    public static uploadHelper instance;
    /// <summary>
    /// Holds the token of the latest upload only; a new upload replaces it, so cancel() can no
    /// longer reach an earlier one.
    /// </summary>
    CancellationTokenSource m_Cancel;

    void Awake()
    {
        instance = this;
    }

    public void UploadFilesToRemoteUrl(string url, string file, string remoteName, UploadProgress progress, UploadEnd end)
    {
        CancellationTokenSource cancel = new CancellationTokenSource();
        m_Cancel = cancel;
        // The file is read before Task.Run, so a missing file throws to the caller instead of
        // being logged.
        byte[] data = File.ReadAllBytes(file);
        Task.Run(async () =>
        {
            try
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                form.Add(new ProgressContent(data, p => Loom.QueueOnMainThread(() => { if (!cancel.IsCancellationRequested) progress(p); })), "file", remoteName);
                HttpResponseMessage response = await HttpHelper.client.PostAsync(url, form, cancel.Token);
                string text = await response.Content.ReadAsStringAsync();
                Loom.QueueOnMainThread(() => { if (!cancel.IsCancellationRequested) end(text); });
            }
            catch (Exception ex)
            {
                // Errors are only logged, including the cancellation exception that PostAsync
                // throws after cancel(), so end is not called.
                MyHelper.showLogMsg("upload:" + ex.Message);
            }
        });
    }

    public void cancel()
    {
        if (m_Cancel != null)
        {
            m_Cancel.Cancel();
        }
    }

    //分块写出文件内容并报告进度
    class ProgressContent : HttpContent
    {
        byte[] m_Data;
        Action<float> m_Progress;

        public ProgressContent(byte[] data, Action<float> progress)
        {
            m_Data = data;
            m_Progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            const int chunk = 16 * 1024;
            // For a 40 KiB file, writes at offsets 0, 16 and 32 KiB report 0.4, 0.8 and 1.0, and
            // the last write is 8 KiB. An empty file runs no pass, so no progress is reported and
            // there is no division by zero.
            for (int offset = 0; offset < m_Data.Length; offset += chunk)
            {
                await stream.WriteAsync(m_Data, offset, Math.Min(chunk, m_Data.Length - offset));
                m_Progress((float)Math.Min(offset + chunk, m_Data.Length) / m_Data.Length);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = m_Data.Length;
            return true;
        }
    }
}
