using ZENLALIO;
using ZENLALIO.Utils;
using UnityEngine;


/// <summary>
/// Share entry point; photo sharing passes the saved file path here.
/// </summary>
public class ShareActionControl : MonoBehaviour
{

    private static ShareActionControl instance;

    public static ShareActionControl I
    {
        get { return instance; }
    }
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    /// <summary>
    /// The body is empty, so a share request currently produces no menu.
    /// </summary>
    public void ShowShareMenu(string imagepath, string url="", string ctype="1", string titlestr= "  ", string contentstr="  ", string desstr="  ")
    {
        

    }

    public void ShareApp()
    {

    }
}
