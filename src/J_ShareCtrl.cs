using UnityEngine;

/// <summary>
/// Opens the phone's share menu.
/// </summary>
public class J_ShareCtrl : MonoBehaviour
{
    public static void ShowShareMenu(string title, string content, string imageUrl, string url)
    {
        ShareService.Show(title, content, imageUrl, url);
    }
}
