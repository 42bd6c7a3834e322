// Stand-in for the app's Android photo plug-in and the Unity player class (not those Java classes): reached through AndroidJavaClass once Register() has run.
using System.IO;
using UnityEngine;

public class UnityPlugin
{
    public static void Register()
    {
        AndroidJavaClass.Register("com.syderel.cloudcard.UnityPlugin", new UnityPlugin());
        AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", new Player());
    }

    // Makes the photo folder in the app's data folder and reports it to the named object.
    public void CreatArPath(string folderName, string objectName)
    {
        string path = Application.persistentDataPath + "/" + folderName;
        Directory.CreateDirectory(path);
        GameObject.Find(objectName).SendMessage("androidCallback", path);
    }

    public void openphoto(object activity, string path)
    {
        Debug.Log("openphoto: " + path);
    }

    private class Player
    {
        public AndroidJavaObject currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
    }
}
