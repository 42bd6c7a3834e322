/*
 * Owns one web view and bridges it to the rest of the app. OpenWeb normalises a local path or a
 * remote URL. It then either re-shows the existing view, storing the URL in WebURL so that
 * SendJSMessage later passes it to the page's OpenWeb, or creates a view, wires its events and
 * loads the URL. After a load or a WebShow, SendJSMessage pushes package and device data into the
 * page. The page answers through OnReceivedMessage, whose argument keys drive asset loading, UDP
 * sends, sharing, orientation and closing. WebPause, WebPauseClose and CloseWeb only hide the
 * view; _closeweb destroys it.
 */
using UnityEngine;
using System;
using ZENLALIO;

public class UniWebControl : MonoBehaviour
{
    public delegate void WebOnReceivedMessage(UniWebViewMessage message);
    WebOnReceivedMessage _OnReceivedMessageCallback;
    public UniWebView _webView;
    string _errorMessage;
    Rect _rec;
    bool _showtoolbar = false;
    GameObject webobj;
    private static UniWebControl instance;

    public static UniWebControl I
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    string nowurl;
    string jsstring;

    //本地包是否（打开新）UI页面
    public bool iswebui = false;

    //页面xdoaction可调用的 "物体,方法"
    public string[] xdoactionAllowed = new string[0];

    // 此W是否可见
    private bool iswebshow = false;

    //加载webui UIINIT
    UniWebViewEdgeInsets GetUniWebViewEdgeInsets(Rect rec)
    {
        // Scales a fractional rect to pixel insets, multiplying x and width by screenHeight and y
        // and height by screenWidth. Example: with a rect of (0.1, 0, 0, 0) on a screen 1920 high,
        // the first inset is 192. With the all-zero _rec set by OpenWeb, every inset is 0.
        int x = (int)(UniWebViewHelper.screenHeight * rec.x);
        int y = (int)(UniWebViewHelper.screenWidth * rec.y);
        int w = (int)(UniWebViewHelper.screenHeight * rec.width);
        int h = (int)(UniWebViewHelper.screenWidth * rec.height);
        return new UniWebViewEdgeInsets(x, y, w, h);
    }

    /// <summary>
    /// Builds a web UI only when no view exists; otherwise it just re-shows the current one. A
    /// configured path ending in .7z maps to the unpacked folder's index.html, so "ui.7z" becomes
    /// "ui/index.html". If that file is missing, nothing opens.
    /// </summary>
    public void OpenWebUI(ZENLALIO.Assets.Operates.CompletedCallback webdone = null)
    {
        //打开webui 作为UIInit界面
        if (_webView == null)
        {
            iswebui = true;
            string path = ZENLALIO.DataBase.DB.appConfig.webui.path;
            if (path.EndsWith(".7z")) { path = path.Replace(".7z", string.Empty) + "/index.html"; }
            if (System.IO.File.Exists(path))
            {
                I.iswebui = true;
                I.OpenWeb(path);
            }
        }
        else { WebShow(); }
    }

    //作为三维控制界面打开web
    public void OpenNowWeb()
    {
        if (mStaticVar.NowWebAsset != null)
            ZENLALIO.Assets.AssetManager.I.InstantiateWeb(mStaticVar.NowWebAsset);
    }
    public void OpenLastWeb()
    {
        if (mStaticVar.LastWebAsset != null)
            ZENLALIO.Assets.AssetManager.I.InstantiateWeb(mStaticVar.LastWebAsset);
    }

    //新打开页面js调用方法
    //webobj JSON
    public void SendUIMessage(string JSfunction)
    {
        // Splices the cached-package string directly into the call text, so that string must
        // already be a valid JavaScript argument.
        string evalstr = ZENLALIO.Assets.AssetManager.I.GetCachedPackages();
        Debug.LogWarning(JSfunction + "(" + evalstr + ")");
        EvaluatingJavaScript(JSfunction + "(" + evalstr + ")");
    }

    public void OpenOfflineWeb(int dex)
    {
        if (ZENLALIO.Assets.AssetManager.I.currentPackage != null)
        {
            if (ZENLALIO.Assets.AssetManager.I.currentPackage.webs.Count > dex)
            {
                ZENLALIO.Assets.AssetManager.I.InstantiateWeb(ZENLALIO.Assets.AssetManager.I.currentPackage.webs[dex]);
            }
        }
    }

    public void OpenArgsWeb(string url)
    {
        OpenWeb(url);
    }

    public void OpenURLAttr(ZENLALIO.VO.Attributes.URLAttributes urlattr)
    {
        OpenWeb(urlattr.url);
    }

    public void OpenWeb(string url, bool webui = false)
    {
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToFullWeb);
        // Backslashes are removed entirely, not turned into slashes, before the local/remote test.
        url = url.Replace("\\", string.Empty);
        if (!url.StartsWith("http"))
        {
            if (url.EndsWith(".7z"))
            {
                url = url.Replace(".7z", string.Empty) + "/index.html";
            }
            else if (!url.EndsWith("html") && !url.EndsWith("htm"))
            {
                url = url + "/index.html";
            }

            if (!url.StartsWith("file"))
            {
                url = "file://" + url;
            }
        }
        else
        {
            iswebui = false;
            //在URL后面添加设备信息
            string devicejsoninfo = ZENLALIO.Utils.StringHelper.GetUserIDJsonInfo();  //设备信息并base64编码  给url传设备信息
            string devicebase64 = ZENLALIO.Utils.StringHelper.EncodeBase64(devicejsoninfo);
            // The base64 device info is joined with & when the URL already has a query and with ?
            // otherwise.
            if (url.IndexOf("?") > -1)
            {
                url = url + "&xDeviceInfo=" + devicebase64;
            }
            else
            {
                url = url + "?xDeviceInfo=" + devicebase64;
            }
        }
        // Outside web-UI mode the URL is not loaded here. WebShow's SendJSMessage hands it to the
        // page's own OpenWeb function, so the page already in the view navigates. With no view,
        // EvalJSFunction skips the call and WebURL is still cleared.
        if (!iswebui && !webui)
        {
            WebURL = url;
            WebShow();
            Debug.LogWarning("***********OPEN WEB: " + url);
            return;
        }
        iswebui = false;
        //打开新页面 关闭3D
        mStaticVar.tempWebLoadMod = mStaticVar.AppMod.nullM;
        mStaticVar.IsWebBack = false;
        if (euUIControl.I != null) euUIControl.I.HideBack();
        // The view and its host object are created once and then reused, so the event handlers are
        // attached only once and are not stacked on later opens.
        if (_webView == null)
        {
            webobj = new GameObject();
            _webView = webobj.AddComponent<UniWebView>();

            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnReceivedKeyCode += OnReceivedKeyCode;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
            _webView.InsetsForScreenOreitation += InsetsForScreenOreitation;
        }
        // A zero rect gives full-screen insets; InsetsForScreenOreitation recomputes from the same
        // _rec on every rotation.
        _rec = new Rect(0, 0, 0, 0);
        _webView.insets = GetUniWebViewEdgeInsets(_rec);
        _webView.url = url;
        Debug.LogWarning("//////////OPEN WEBUI: " + url);
        _webView.SetShowSpinnerWhenLoading(false);
        _webView.zoomEnable = false;
        _webView.Load();
        _errorMessage = null;
        _showtoolbar = false;
        _webView.backButtonEnable = false;
        _webView.HideToolBar(true);
    }

    public void WebBack()
    {
        _webView.GoBack();
    }

    public void ToggleShowToolBar()
    {
        if (_webView.toolBarShow)
        {
            _webView.HideToolBar(true);
        }
        else
        {
            _webView.ShowToolBar(true);
        }
    }

    public void ShowToolbar(bool en)
    {
        if (en)
        {
            if (_webView != null)
            {
                _webView.ShowToolBar(true);
            }
        }
        else
        {
            if (_webView != null)
            {
                _webView.HideToolBar(true);
            }
        }
    }

    public void BackEnabled(bool en)
    {
        if (_webView != null)
        {
            _webView.backButtonEnable = en;
        }
    }

    /// <summary>
    /// Runs for every finished load, successful or not: full-web mode is set and
    /// SetEnabledVuforia(0,0,0,0) is called before the result is checked.
    /// </summary>
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.FullWeb, false, false);    //if全屏三维失败

        VuforiaActionControl.I.SetEnabledVuforia(0, 0, 0, 0);

        CancelInvoke("mShowToolBar");
        if (success)
        {
            iswebshow = true;
            WebShow();
            if (_showtoolbar)
            {
                _webView.backButtonEnable = true;
                _webView.ShowToolBar(true);
            }
            else
            {
                _webView.backButtonEnable = false;
                _webView.HideToolBar(true);
            }
            //设置web页面背景hide
            euUIControl.I.ShowWebBG(true);
            //发送一次web参数
            SendJSMessage();
            AppMan.I.DisableLoadingScreen();
        }
        else
        {
            MessagePostControl.I.PostSystemMessage("WebError");
            _errorMessage = errorMessage;
            Debug.Log("Something wrong in webview loading: " + _errorMessage);
        }
    }

    //overide escape key
    public void Espace()
    {
        if (iswebshow)
        {
        }
    }

    //传入包设备 数据 口令

    string WebURL = null;

    /// <summary>
    /// A pending WebURL takes priority: the page's OpenWeb receives it, the field is cleared, and
    /// package and device data are skipped on that pass. Otherwise WebUIInit runs only when the
    /// package string differs from the last one sent, which is kept in jsstring, while
    /// DeviceInfoInit is sent every time.
    /// </summary>
    void SendJSMessage()
    {
        //webui包信息
        string evalstr = ZENLALIO.Assets.AssetManager.I.GetCachedPackages();

        if (WebURL != null)
        {
            EvalJSFunction("OpenWeb", ZENLALIO.Utils.StringHelper.GetWebObject(WebURL));
            WebURL = null;
        }
        else
        {
            if (evalstr != jsstring)
            {
                jsstring = evalstr;
                Debug.LogWarning("WebUIInit(" + evalstr + ")");
                EvalJSFunction("WebUIInit", evalstr);
            }

            string evalstrdevice = ZENLALIO.Utils.StringHelper.GetDeviceJsonInfo();
            Debug.LogWarning("DeviceInfoInit(" + evalstrdevice + ")");
            EvalJSFunction("DeviceInfoInit", evalstrdevice);
        }
    }

    //js方法回调 数据
    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        // Each recognised key in message.args is checked independently, in the order below. One
        // message can therefore, for example, load an asset, vibrate and close the view.
        Debug.Log("Received a message from native");
        Debug.Log(message.rawMessage);

        // mod records whether xmod was present and selects between the branches of each close case
        // below.
        bool mod = false;
        mStaticVar.AppMod m = mStaticVar.AppMod.nullM;
        if (message.args.ContainsKey("xmod"))                       //xmod 打开包 指定相机和蓝牙模式
        {
            m = ZENLALIO.Utils.StringHelper.AppModFromString(message.args["xmod"]);
            mStaticVar.tempWebLoadMod = m;
            mod = true;
        }
        else
        {
            mStaticVar.tempWebLoadMod = mStaticVar.AppMod.nullM;
        }

        //html删除一个包  0.hash  1.hash  2.hash
        int delIndex;
        // xdelete must parse as an integer. The page's DelComplete then receives the refreshed
        // package list from the deletion callback.
        if (message.args.ContainsKey("xdelete") && int.TryParse(message.args["xdelete"], out delIndex))
        {
            ZENLALIO.Assets.AssetManager.I.DeletePackage(delIndex, dex => {
                string js = ZENLALIO.Assets.AssetManager.I.GetCachedPackages();
                EvalJSFunction("DelComplete", js); });
        }

        //刷新webview
        if (message.args.ContainsKey("xrefesh"))
        {
            _webView.Reload();
        }

        // Ends true only when xhash, xdex or xname was present. It then hides the main UI and is
        // passed to ChangeMod on close=1.
        bool haveloadobj = true;
        //判断是否增加设备XADD
        if (message.args.ContainsKey("xadd"))                   //xadd 加载3D是否保留AR相机内容
        {
            if (message.args["xadd"] == "1")
            {
                AppMan.I.addObj = true;
            }
            else
            {
                AppMan.I.addObj = false;
            }
        }
        //判断是否启动GPS
        if (message.args.ContainsKey("xgps"))                   //xgps
        {
            if (message.args["xgps"] == "1")
            {
                GetGPS.I.StartGPS();
            }
            else
            {
                GetGPS.I.StopGPS();
            }
        }
        //加载XAR内容
        if (message.args.ContainsKey("xhash"))                  //xhash
        {
            // Only one asset is loaded per message, with xhash taking precedence over xdex and
            // xdex over xname.
            AppMan.I.LoadAsset("hash", message.args["xhash"], (int)TargetEntry.Enter_Web);
        }
        else if (message.args.ContainsKey("xdex"))                   //xdex
        {
            AppMan.I.LoadAsset("dex", message.args["xdex"], (int)TargetEntry.Enter_Web);
        }
        else if (message.args.ContainsKey("xname"))                   //xname
        {
            AppMan.I.LoadAsset("name", message.args["xname"], (int)TargetEntry.Enter_Web);
        }
        else
        {
            haveloadobj = false;
        }

        if (haveloadobj) euUIControl.I.HideMain();

        //扫描模式
        if (message.args.ContainsKey("xscanmode"))                   //xscanmode
        {
            if (message.args["xscanmode"] == "qr")
            {
                ScanModControl.I.ToQROnly();
            }
            else if (message.args["xscanmode"] == "bar")
            {
                ScanModControl.I.ToBarOnly();
            }
            else if (message.args["xscanmode"] == "pic")
            {
                ScanModControl.I.ToPicOnly();
            }
        }

        if (message.args.ContainsKey("xip") && message.args.ContainsKey("xport") && message.args.ContainsKey("xmessage"))        //udp message to client    ip:10.3.2.32,127.0.0.1 xport:8000  xmessage:"hello base"
        {
            int real_xport;
            // If xport is not an integer, port 8000 is used. Each comma-separated xip entry gets
            // its own mSendMessage call with the same text.
            if (!int.TryParse(message.args["xport"], out real_xport))
            {
                real_xport = 8000;
            }
            string[] xip_groups = message.args["xip"].Split(',');
            foreach (string peer in xip_groups)
            {
                UDPClientControl.I.mSendMessage(peer, real_xport, message.args["xmessage"]);
            }
        }

        if (message.args.ContainsKey("xshake") && message.args["xshake"] == "1")        //XSHAKE
        {
            Handheld.Vibrate();
        }

        if (message.args.ContainsKey("xgetinfo") && message.args["xgetinfo"] == "1")        //xgetinfo发送传参数 包信息和设备信息
        {
            SendJSMessage();
        }

        if (message.args.ContainsKey("xorient"))        //xorient  0shang 1xia 2左 3右 4 不锁定
        {
            ScreenOrientation realorent = ZENLALIO.Utils.StringHelper.OrientFromString(message.args["xorient"]);
            // An Unknown result leaves the current orientation lock unchanged.
            if (realorent != ScreenOrientation.Unknown)
            {
                ScreenOrientControl.I.LockOrientTo(realorent);
            }
        }

        if (message.args.ContainsKey("setphone"))        //保存某个数据setphone
        {
            // Written through PlayerPrefs, so the value persists across launches.
            UserActionControl.UserPhoneNum = message.args["setphone"];
        }

        if (message.args.ContainsKey("setuserid"))        //保存某个数据setid
        {
            UserActionControl.UserID = message.args["setuserid"];
        }

        if (message.args.ContainsKey("xdoaction"))        //执行xdoactionAllowed中列出的方法   wutu,"SWITCH_ONOFF_ACTION"
        {
            string[] xdoactiongroup = message.args["xdoaction"].Split(',');
            // The value is split as object,method[,argument]. The first two parts, joined by a
            // comma, must appear exactly in xdoactionAllowed; otherwise doobj is null and nothing
            // runs. Example: with "Cube,Spin" allowed, "Cube,Spin,5" finds the object named Cube
            // and sends Spin with TryGetValue("5"). Four or more parts send nothing.
            GameObject doobj = xdoactiongroup.Length < 2 || System.Array.IndexOf(xdoactionAllowed, xdoactiongroup[0] + "," + xdoactiongroup[1]) < 0 ? null : GameObject.Find(xdoactiongroup[0]);
            if (doobj != null && xdoactiongroup.Length == 2)
            {
                doobj.SendMessage(xdoactiongroup[1], SendMessageOptions.DontRequireReceiver);
            }
            else if (doobj != null && xdoactiongroup.Length == 3)
            {
                doobj.SendMessage(xdoactiongroup[1], ZENLALIO.Utils.StringHelper.TryGetValue(xdoactiongroup[2]), SendMessageOptions.DontRequireReceiver);
            }
        }

        // xshareimage, xshareurl and xshareapp exclude one another and are checked in that order.
        // An image value containing a comma splits into several parts and shares nothing.
        if (message.args.ContainsKey("xshareimage"))        //分享指定图片 XSHAREIMAGE     //xsharename  xshareurl  xshareimage  xshareapp 
        {
            string[] xshareimagegroup = message.args["xshareimage"].Split(',');
            //base64 shareimage

            if (xshareimagegroup.Length == 1)
            {
                //image 1 ; 分享 , 链接 , , ,
                ShareActionControl.I.ShowShareMenu(ZENLALIO.Utils.StringHelper.DecodeBase64(xshareimagegroup[0]), string.Empty, "1", "  ", "  ", "  ");
            }
        }
        else if (message.args.ContainsKey("xshareurl"))       //分享链接 xshareurl   base64
        {
            // The parts are positional: part 0 is the base64 link, part 1 the base64 image, and
            // parts 2 to 4 are passed through undecoded. A single part uses appico.jpg under
            // NowAppDownloadUrl, adding a slash only when missing. Six or more parts share
            // nothing.
            string[] xshareurlgroup = message.args["xshareurl"].Split(',');
            if (xshareurlgroup.Length == 1)
            {
                //分享 0,"链接",,,标题
                ShareActionControl.I.ShowShareMenu(mStaticVar.NowAppDownloadUrl.EndsWith("/") ? mStaticVar.NowAppDownloadUrl + "appico.jpg" : mStaticVar.NowAppDownloadUrl + "/appico.jpg", ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[0]), "2", "  ", "  ", "  ");
            }
            else if (xshareurlgroup.Length == 2)
            {
                //分享 0,链接,图片,,标题
                ShareActionControl.I.ShowShareMenu(ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[1]), ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[0]), "2", "  ", "  ", "  ");
            }
            else if (xshareurlgroup.Length == 3)
            {
                ShareActionControl.I.ShowShareMenu(ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[1]), ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[0]), "2", xshareurlgroup[2], "  ", "  ");
            }
            else if (xshareurlgroup.Length == 4)
            {
                ShareActionControl.I.ShowShareMenu(ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[1]), ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[0]), "2", xshareurlgroup[2], xshareurlgroup[3], "  ");
            }
            else if (xshareurlgroup.Length == 5)
            {
                ShareActionControl.I.ShowShareMenu(ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[1]), ZENLALIO.Utils.StringHelper.DecodeBase64(xshareurlgroup[0]), "2", xshareurlgroup[2], xshareurlgroup[3], xshareurlgroup[4]);
            }
        }
        else if (message.args.ContainsKey("xshareapp"))       //分享默认APP xshareapp
        {
            ShareActionControl.I.ShareApp();
        }

        if (message.args.ContainsKey("xsetappname"))        //设置appname但不刷新
        {
            AppMan.I.SetAppname(message.args["xsetappname"], false);
        }
        else if (message.args.ContainsKey("xrefreshappname"))       //设置appname并刷新
        {
            AppMan.I.SetAppname(message.args["xrefreshappname"], true);
        }

        // The close value selects the exit. 1 hides the view and, without xmod, first lets
        // ChangeMod restore LastAppMod. 2 pauses with IsWebBack true and, without xmod, calls
        // SetEnabledVuforia(0,1,2,1). 3 closes, switching to MainMenu only without xmod. 4 closes
        // into Scan, or into the xmod mode when one is given. Any other value opens as a web UI
        // URL.
        if (message.args.ContainsKey("close") && string.Equals(message.args["close"], "1"))               //关闭web
        {
            euUIControl.I.HideBack();
            mStaticVar.IsWebBack = false;
            if (mod)
            {
                CloseWeb();
            }
            else
            {
                ChangeMod(haveloadobj);
                CloseWeb();
            }
        }
        else if (message.args.ContainsKey("close") && string.Equals(message.args["close"], "2"))          //暂停web
        {
            euUIControl.I.ShowBack();
            if (mod)
            {
                WebPause();
            }
            else
            {
                WebPause();
                VuforiaActionControl.I.SetEnabledVuforia(0, 1, 2, 1);
            }
        }
        else if (message.args.ContainsKey("close") && string.Equals(message.args["close"], "3"))         //3关闭并改变三维状态到主界面
        {
            euUIControl.I.HideBack();
            if (mod)
            {
                CloseWeb(true);
            }
            else
            {
                AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.MainMenu, false, false);
                CloseWeb(true);
            }
        }
        else if (message.args.ContainsKey("close") && string.Equals(message.args["close"], "4"))       //4关闭并改变三维状态到 close: 4,move 直接进入工具
        {
            euUIControl.I.HideBack();
            if (mod)
            {
                CloseWeb(true);
                // An xmod that maps to nullM still falls back to Scan.
                AppModControl.I.ChangeAppModTo(m == mStaticVar.AppMod.nullM ? mStaticVar.AppMod.Scan : m, false, false);
            }
            else
            {
                WebPauseClose();
                AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.Scan, false, false);
            }
        }
        else if (message.args.ContainsKey("close"))                     //关闭前打开指定web 
        {
            euUIControl.I.HideBack();
            ZENLALIO.Assets.AssetManager.I.InstantiateWebUIURL(message.args["close"]);
        }

        if (message.args.ContainsKey("quit"))
        {
            TouchActionControl.I.QuictAPP();
        }
    }

    /// <summary>
    /// Differs from WebPause only in leaving IsWebBack false instead of true.
    /// </summary>
    void WebPauseClose()
    {
        mStaticVar.IsWebBack = false;
        _webView.Hide();
        ShowToolbar(false);
        BackEnabled(false);
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.WebPause);
        SetOrient3D();
        iswebshow = false;
    }

    //自定义暂停方法
    public void WebPause()
    {
        mStaticVar.IsWebBack = true;
        _webView.Hide();
        ShowToolbar(false);
        BackEnabled(false);
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.WebPause);
        SetOrient3D();
        iswebshow = false;
    }

    /// <summary>
    /// Every show switches to full-web mode, locks the web orientation and resends page data, which
    /// also delivers any pending WebURL. With no view yet, the mode changes still happen but
    /// nothing is displayed.
    /// </summary>
    public void WebShow()
    {
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToFullWeb);

        iswebshow = true;

        SetOrientWeb();

        mStaticVar.IsWebBack = false;

        if (_webView != null)
        {
            _webView.Show();
        }
        if (_showtoolbar)
        {
            ShowToolbar(true);
            BackEnabled(true);
        }
        else
        {
            ShowToolbar(false);
            BackEnabled(false);
        }
        AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.FullWeb, false, false);
        SendJSMessage();
    }

    void SetOrientWeb()
    {
        //取消前端相机循环
        VuforiaActionControl.I.SetEnabledVuforia(0, 0, 0, 0);
        AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.FullWeb, false, false);
        if (euUIControl.I != null) euUIControl.I.ShowWebBG(true);
        if (euUIControl.I != null) euUIControl.I.PhotoButtonBack();
        if (PhotoUIActionControl.I != null) PhotoUIActionControl.I.OrientAction(AppMan.I.weborient);
        mStaticVar.NowOritation = AppMan.I.weborient;
        ScreenOrientControl.I.LockOrientTo(AppMan.I.weborient);
    }

    void SetOrient3D()
    {
        euUIControl.I.ShowWebBG(false);
        PhotoUIActionControl.I.OrientAction(AppMan.I.orent3d);
        mStaticVar.NowOritation = AppMan.I.weborient;
        // AutoRotation unlocks rotation; any other orent3d value is locked in.
        if (AppMan.I.orent3d == ScreenOrientation.AutoRotation)
        {
            ScreenOrientControl.I.UnlockOrient();
        }
        else
        {
            ScreenOrientControl.I.LockOrientTo(AppMan.I.orent3d);
        }
    }

    /// <summary>
    /// Only hides the view through WebPauseClose, so _webView stays alive and the next OpenWeb
    /// reuses it.
    /// </summary>
    public void CloseWeb(bool forceclose = false)
    {
        if (_webView != null)
        {
            WebPauseClose();
        }
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.WebClose);
        ScreenOrientControl.I.UnlockOrient();
    }

    //close web reset orientation
    void ChangeMod(bool haveloadobj)
    {
        // Restores LastAppMod only when nothing was loaded from the page and LastAppMod is neither
        // nullM nor Init. CloseWebAndChangeMod passes true, so it never changes the mode here.
        if (mStaticVar.LastAppMod != mStaticVar.AppMod.nullM && mStaticVar.LastAppMod != mStaticVar.AppMod.Init && !haveloadobj)
        {
            AppModControl.I.ChangeAppModTo(mStaticVar.LastAppMod, false, false);
        }
    }

    //time out close WEB UI
    void CloseWebAndChangeMod()
    {
        CloseWeb();
        ChangeMod(true);
        Debug.LogWarning("TIME OUT WEB ShouldClose");
    }

    /// <summary>
    /// Tears the view down completely: handlers are removed, _webView is cleared and the host
    /// object is destroyed, so the next OpenWeb builds a new view. Unless forceClose is set, it
    /// returns to LastAppMod when that is an action mode, TT, Scan or MainMenu. Content is shown
    /// only for action modes.
    /// </summary>
    void _closeweb(UniWebView webView, bool forceClose = false)
    {
        if (!VuforiaScanner.I.hasLoadAsset)
        {
            VuforiaScanner.I.SetpushEnabled();
        }

        // Drops a pending timed close that was scheduled by method name.
        CancelInvoke("CloseWebAndChangeMod");

        webView.Hide();
        Destroy(webView);
        webView.OnReceivedMessage -= OnReceivedMessage;
        webView.OnReceivedKeyCode -= OnReceivedKeyCode;
        webView.OnLoadComplete -= OnLoadComplete;
        webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
        webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
        _webView = null;
        Destroy(webobj);

        if (!forceClose)
        {
            if (mStaticVar.ActionModList.Contains(mStaticVar.LastAppMod) || mStaticVar.LastAppMod == mStaticVar.AppMod.TT || mStaticVar.LastAppMod == mStaticVar.AppMod.Scan || mStaticVar.LastAppMod == mStaticVar.AppMod.MainMenu)
            {
                AppModControl.I.ChangeAppModTo(mStaticVar.LastAppMod, false, false);
                if (mStaticVar.ActionModList.Contains(mStaticVar.LastAppMod))
                {
                    ContentManager.I.ShowObject(true);
                }
            }
        }
    }

    //web key return
    public void OnReceivedKeyCode(UniWebView webView, int keyCode)
    {
        // Keys from any other web view are ignored; the page's ButtonClick receives the raw key
        // code as a number.
        if (webView == _webView)
            EvalJSFunction("ButtonClick", keyCode);
    }

    public void EvaluatingJavaScript(string js)
    {
        _webView.EvaluatingJavaScript(js);
    }

    public void EvalJSFunction(string funcName, params object[] args)
    {
        // Builds funcName(a,b,...) from each argument's ToString, writing null for null arguments.
        // Strings are inserted unquoted, so they must already be valid JavaScript; for example,
        // ("f", 3, null) evaluates f(3,null). Does nothing when no view exists.
        string jsFuncArgs = funcName + "(";
        if (args != null)
        {
            for (int i = 0; i < args.Length; i++)
            {
                jsFuncArgs += (args[i] == null ? "null" : args[i].ToString()) + (i < args.Length - 1 ? "," : string.Empty);
            }
        }
        jsFuncArgs += ")";
        if (_webView != null)
        {
            _webView.EvaluatingJavaScript(jsFuncArgs);
        }
    }

    void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
        Debug.Log("js result: " + result);
    }

    bool OnWebViewShouldClose(UniWebView webView)
    {
        // Answers true only for the view this class holds, after hiding it through CloseWeb; any
        // other view gets false.
        if (webView == _webView)
        {
            CloseWeb();
            return true;
        }
        return false;
    }

    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // On each rotation, the page learns its orientation through IsPortrait and the insets are
        // recomputed from _rec; null is returned when no view is held.
        if (orientation == UniWebViewOrientation.Portrait)
        {
            if (_webView != null)
            {
                EvaluatingJavaScript("IsPortrait(true)");
                return GetUniWebViewEdgeInsets(_rec);
            }
            return null;
        }
        else
        {
            if (_webView != null)
            {
                EvaluatingJavaScript("IsPortrait(false)");
                return GetUniWebViewEdgeInsets(_rec);
            }
            return null;
        }
    }
}
