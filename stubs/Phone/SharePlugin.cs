// Stand-in for the vendor's native share plugin: photo permission, photo album and share sheet.
using System.IO;
using UnityEngine;

public class SharePlugin
{
    public void RequestPhotoPermission()
    {
        EngineHost.Output?.Invoke("permission photos: granted");
        // Always granted at once in this stub; on a device the user can refuse photo access.
        Answer("OnPhotoPermission", "1");
    }

    public void SaveImage(string album, byte[] bytes, int length)
    {
        string dir = Path.Combine(Application.persistentDataPath, "album", album);
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, (Directory.GetFiles(dir).Length + 1) + ".jpg");
        using (FileStream file = File.Create(path))
        {
            file.Write(bytes, 0, length);
        }
        EngineHost.Output?.Invoke("saved " + path);
        Answer("OnImageSaved", "1");
    }

    public void ShareToFacebook(string text, string path) { Share("facebook", text, path); }

    public void ShareToTwitter(string text, string path) { Share("twitter", text, path); }

    public void ShareToInstagram(string text, string path) { Share("instagram", text, path); }

    public void ShareToEmail(string title, string body, string path) { Share("email", title + " - " + body, path); }

    void Share(string target, string text, string path)
    {
        EngineHost.Output?.Invoke("share " + target + ": " + text + " " + path);
        Answer("OnShareResult", File.Exists(path) ? "1" : "0");
    }

    // the native side answers as UnitySendMessage("PluginManager", method, arg) does
    static void Answer(string method, string arg)
    {
        GameObject.Find("PluginManager").SendMessage(method, arg);
    }
}
