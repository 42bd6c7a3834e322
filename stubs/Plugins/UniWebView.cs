// Stand-in for the UniWebView plug-in (not the plug-in itself): a web view that shows no page; Load checks that the page exists (file or HTTP answer), JavaScript is printed, not run.
using System;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

public enum UniWebViewOrientation { Portrait, LandScape }

public static class UniWebViewHelper
{
    public static int screenHeight { get { return Screen.height; } }
    public static int screenWidth { get { return Screen.width; } }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

    // The view last loaded or shown: where the start delivers page messages.
    public static UniWebView Current { get; private set; }

    public string url;
    public UniWebViewEdgeInsets insets;
    public bool zoomEnable;
    public bool backButtonEnable = true;
    public bool toolBarShow { get; private set; }

    private string loadedUrl, previousUrl;
    private volatile string result; // null while the check runs, "" when the page exists, else the error
    private volatile int loads;
    private UniWebViewOrientation? reported; // what InsetsForScreenOreitation was last asked with

    /// <summary>
    /// The plug-in shows a loading spinner; no spinner exists here, and the argument is ignored.
    /// </summary>
    public void SetShowSpinnerWhenLoading(bool show) { }
    public void ShowToolBar(bool animate) { toolBarShow = true; }
    public void HideToolBar(bool animate) { toolBarShow = false; }
    /// <summary>
    /// The plug-in hides its native view; nothing is drawn here, so this does nothing.
    /// </summary>
    public void Hide() { }

    public void Show()
    {
        Current = this;
        AskInsets();
    }

    // Once shown, the view asks its handler again whenever the screen turns between portrait and landscape.
    void Update()
    {
        if (reported != null && reported != OrientationNow()) AskInsets();
    }

    private void AskInsets()
    {
        reported = OrientationNow();
        if (InsetsForScreenOreitation != null)
            insets = InsetsForScreenOreitation(this, reported.Value);
    }

    private static UniWebViewOrientation OrientationNow()
    {
        return Screen.width < Screen.height ? UniWebViewOrientation.Portrait : UniWebViewOrientation.LandScape;
    }

    public void Load()
    {
        Current = this;
        if (loadedUrl != null && loadedUrl != url) previousUrl = loadedUrl;
        string target = loadedUrl = url;
        result = null;
        int n = ++loads;
        new Thread(() => { string r = Check(target); if (n == loads) result = r; }) { IsBackground = true }.Start();
        Host.OnFrame -= Tick;
        Host.OnFrame += Tick;
    }

    public void Reload() { Load(); }

    /// <summary>
    /// The plug-in goes back through the web view's own history; here only the one page before the
    /// last Load is kept, so a second GoBack in a row does nothing.
    /// </summary>
    public void GoBack()
    {
        if (previousUrl == null) return;
        url = previousUrl;
        previousUrl = null;
        Load();
    }

    public void EvaluatingJavaScript(string js)
    {
        Debug.Log("JS: " + js);
        // The plug-in hands back the script's own result; here every script reports an empty
        // string.
        if (OnEvalJavaScriptFinished != null) OnEvalJavaScriptFinished(this, "");
    }

    // What the page does when it navigates to a uniwebview:// link.
    public void ReceiveMessage(string raw)
    {
        if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(raw));
    }

    private void Tick()
    {
        if (this == null) { Host.OnFrame -= Tick; return; }
        string r = result;
        if (r == null) return;
        Host.OnFrame -= Tick;
        if (OnLoadComplete != null) OnLoadComplete(this, r == "", r == "" ? null : r);
    }

    private static string Check(string u)
    {
        try
        {
            if (string.IsNullOrEmpty(u)) return "No URL";
            if (u.StartsWith("http://") || u.StartsWith("https://"))
            {
                var req = (HttpWebRequest)WebRequest.Create(u);
                req.Timeout = 10000;
                req.Proxy = null;
                using (var resp = (HttpWebResponse)req.GetResponse())
                    return (int)resp.StatusCode / 100 == 2 ? "" : "HTTP " + (int)resp.StatusCode;
            }
            string path = u.StartsWith("file://") ? Uri.UnescapeDataString(u.Substring(7)) : u;
            int cut = path.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0) path = path.Substring(0, cut);
            return File.Exists(path) ? "" : "File not found: " + path;
        }
        catch (Exception e) { return e.Message; }
    }
}
