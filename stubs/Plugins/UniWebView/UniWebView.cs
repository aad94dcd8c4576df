// Stand-in for the UniWebView plugin: a web view that shows and fetches nothing. The host hands it
// the address a page opens (Open); an address whose scheme was added reaches OnReceivedMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebViewMessage
{
    public string rawMessage, scheme, path;
    public Dictionary<string, string> args = new Dictionary<string, string>();

    public UniWebViewMessage(string raw)
    {
        rawMessage = raw;
        int s = raw.IndexOf("://", StringComparison.Ordinal);
        scheme = raw.Substring(0, s);
        string rest = raw.Substring(s + 3);
        int q = rest.IndexOf('?');
        path = Uri.UnescapeDataString(q < 0 ? rest : rest.Substring(0, q));
        if (q < 0) return;
        foreach (string pair in rest.Substring(q + 1).Split('&'))
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
        }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

    public string url;
    readonly List<string> m_Schemes = new List<string>();
    public bool Visible { get; private set; }

    /// <summary>
    /// Show only sets Visible and logs in this stub, while the real UniWebView puts its native web
    /// view on screen.
    /// </summary>
    public void Show() { Visible = true; Debug.Log("UniWebView: shown"); }
    public void Hide() { Visible = false; Debug.Log("UniWebView: hidden"); }
    /// <summary>
    /// Load only logs the url here, while the real plugin fetches the page and shows it in the web
    /// view.
    /// </summary>
    public void Load() { Debug.Log("UniWebView: load " + url); }
    public void SetShowSpinnerWhenLoading(bool show) { }
    public void AddUrlScheme(string scheme) { if (!m_Schemes.Contains(scheme)) m_Schemes.Add(scheme); }

    /// <summary>Host side: the page opens an address.</summary>
    public void Open(string address)
    {
        int s = address.IndexOf("://", StringComparison.Ordinal);
        if (s > 0 && m_Schemes.Contains(address.Substring(0, s)))
        {
            if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(address));
            return;
        }
        url = address;
        Load();
    }
}
