// Stand-in for the phone's share service: prints what it was asked to share.
using UnityEngine;

public static class ShareService
{
    public static void Show(string title, string content, string imageUrl, string url)
    {
        Debug.Log("Share: " + title + " | " + content + " | " + imageUrl + " | " + url);
    }
}
