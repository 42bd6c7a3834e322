/*
 * Boots the app and then serves content requests, as a scene-wide singleton. Start sets up config
 * and the database, restores the saved message path and opens a local web UI if one is on disk. It
 * then runs Check, which probes ChooseGateWays and starts Updater.Check; UIAndNoticeComplete
 * handles the result by opening or reloading the web UI and creating the initial notice, movies
 * and webs. LoadAsset resets the scene according to the entry mode and posts a scan request, and
 * completedHandler creates that package's initial assets and sets content visibility. The shared
 * fields enterMode, addObj, webuiver and haslocalweb carry state between these paths.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using ZENLALIO.DataBase;
using ZENLALIO.VO;
using ZENLALIO.Assets;
using ZENLALIO.Assets.Operates;
using ZENLALIO.Utils;


namespace ZENLALIO
{
    public class AppMan : MonoBehaviour
    {
        /// <summary>
        /// Returns the instance stored in Awake, so it is null before Awake runs, and the last
        /// AppMan to wake replaces any earlier one.
        /// </summary>
        public static AppMan I{get { return instance; } }
        private static AppMan instance;

        public bool LoadUI = true;
        public SimpleSQL.SimpleSQLManager db;
        public ZENLALIO.Assets.AssetManager assetManager;
        public ZENLALIO.Assets.Operates.InstantiateOp instantiateOp;

        public GameObject LoadingUI;
        public GameObject loadingText;
        public GameObject errorText;

        /// <summary>
        /// Set to 0 after a gateway is found and to the enter value on each LoadAsset call.
        /// completedHandler, UIAndNoticeComplete and progressHandler read it; in mode 0 the loaded
        /// content is hidden.
        /// </summary>
        public int enterMode = 0;
        /// <summary>
        /// When true, LoadAsset keeps Now3DActionObjsList and ClearAssetAndReset skips
        /// ContentManager.ClearAll. Only an entry value of 2 sets it back to false.
        /// </summary>
        public bool addObj = false;


        [Space(40)]
        public ScreenOrientation weborient;
        public ScreenOrientation orent3d;

        [Space(40)]
        public List<string> ChooseGateWays;
        public string ThisStartname;    
        public string ThisVersion;
        public bool ThisIsChangeUIApp = false;
        public bool ForceSetThisAppname = false;


        [Space(40)]
        public string iosShareSDKkey;
        public string androidShareSDKkey;
        public string wechatappid;

        /// <summary>
        /// Counts Check calls, so the connection error message is shown only by the first call; the
        /// timed retries stay silent.
        /// </summary>
        private int checkcount = 0;
        /// <summary>
        /// Web UI version opened at startup. UIAndNoticeComplete compares the updated version
        /// against it to decide whether to reload the open page.
        /// </summary>
        public int webuiver = 0;
        /// <summary>
        /// Set when IELoadWeb opens a local page. AppNeedUpdate then hands the update URL to that
        /// page instead of opening it externally.
        /// </summary>
        private bool haslocalweb = false;
        /// <summary>
        /// Makes the offline fallback Updater.Check run at most once, however many retries fail.
        /// </summary>
        private bool errorloaded = false;
        private float starttime = 0;




        void Awake ()
        {
            instance = this;
        }

        /// <summary>
        /// Runs the same two setup steps, in the same order, as the start of Start, for callers
        /// that need the database outside Start.
        /// </summary>
        public void SetupDB()
        {
            new AppConfig().AppOpenInit();
            DB.Setup(db);
        }


        void Start ()
        {
                new AppConfig().AppOpenInit();
                Debug.LogWarning("DB Path : " + Application.persistentDataPath);

                DB.Setup(db);

				// Restores the message path from a previous run, so it is set before the update
				// check can refresh it.
				if (PlayerPrefs.HasKey ("SystemMessagePath")) {
					mStaticVar.SystemMessagePath = PlayerPrefs.GetString ("SystemMessagePath");						
				}
              
                // Updater gets the instantiate operation before Check, because Check leads to
                // Updater.Check calls.
                Updater.instantiateOp = instantiateOp;
                // The coroutine waits a frame, so Check below starts first and both run
                // asynchronously.
                StartCoroutine (IELoadWeb ());
                Check ();  

                if(DB.appConfig.ui != null && DB.appConfig.ui.Exists )
                {
                    FirstLoadUI.I.LoadUI("file:///" + DB.appConfig.ui.path);        
                }

                                       
        }

        /// <summary>
        /// Waits one frame, then opens the unpacked local web UI if it is on disk and no web view
        /// exists yet, so the page is never opened twice.
        /// </summary>
        IEnumerator IELoadWeb()
        {
                        
            yield return new WaitForEndOfFrame();

            if(DB.appConfig.webui != null )
            {                   
                    webuiver = DB.appConfig.webui.version;
                    string urlpath = DB.appConfig.webui.path;

                    // An archive path maps to its unpacked folder, e.g. "/data/ui.7z" becomes
                    // "/data/ui/index.html". Replace removes every ".7z" in the path, not only the
                    // suffix.
                    if (urlpath.EndsWith (".7z")) {
                        urlpath = urlpath.Replace (".7z", string.Empty) + "/index.html";   
                    }

                    if(File.Exists(urlpath)&&UniWebControl.I._webView==null)
                    {
                        UniWebControl.I.iswebui = true; 
                        UniWebControl.I.OpenWeb(urlpath,false);

  
                        haslocalweb = true;

                    }
                    
            }
        }

        public void Check()
        {
            checkcount++;
            // The callback receives a responding gateway, or null when none answered.
            URLRequest.Test (ChooseGateWays, (gateway) =>{
                if (gateway != null) {
                    DB.appConfig.assetGateWay = gateway;
                    
                            string pnameCheck = StringHelper.AddPlatformFlag (ThisStartname);

                            // Forcing overwrites the stored public name, so the single combined
                            // check below is always chosen.
                            if (ForceSetThisAppname) {                               
                                    DB.appConfig.PublicAPPName = pnameCheck;
                            } 

                            // When the names agree, or this is not a change-UI app, one call
                            // checks under the start name. Otherwise the first call checks the
                            // start name with no completion callback. Only if it reports success
                            // does a second call check PublicAPPName, and only that call gets
                            // UIAndNoticeComplete.
                            if (DB.appConfig.PublicAPPName == pnameCheck || !ThisIsChangeUIApp) {
                                    Updater.Check (pnameCheck, true, true, AppNeedUpdate, UIAndNoticeComplete, UIprogressHandler, faile);
                                    Debug.LogWarning ("CheckAPPAndUIUpdate appname: " + pnameCheck);
                            } else {
                                    Debug.LogWarning ("CheckAPPAndUIUpdate appname: " + pnameCheck);
                                    Updater.Check (pnameCheck, false, true, AppNeedUpdate, null, UIprogressHandler, null,(succ)=>{
                                            if(succ){
                                                Debug.LogWarning ("CheckUIupdate appname: " + DB.appConfig.PublicAPPName);
                                                Updater.Check (DB.appConfig.PublicAPPName, true, false, null,UIAndNoticeComplete, UIprogressHandler,  null,null);
                                            }
                                            
                                    });
                            }

                            // A found gateway resets the entry mode and marks the app online.
                            enterMode = 0;
                            mStaticVar.IsInternet = true;
                        

                } else {
                        Debug.LogError ("WWW ERROR, Check Internet");

                        // On the first failure only, falls back to the first listed gateway and
                        // still runs the full check. ChooseGateWays must therefore hold at least
                        // one entry.
                        if (!errorloaded ) {                                
                                string pnameCheck = StringHelper.AddPlatformFlag (ThisStartname);
                                DB.appConfig.assetGateWay = ChooseGateWays[0]; // default

                                Updater.Check(pnameCheck,true,true,AppNeedUpdate,UIAndNoticeComplete, UIprogressHandler,faile);
                                errorloaded = true;
                        }
                        
                        // Only the first Check call reaches this, since checkcount is then 1. The
                        // system message path is used when a MessagePostControl exists; otherwise
                        // the error text replaces the loading text.
                        if (checkcount < 2) {
                                if(MessagePostControl.I!=null)
                                {
                                    MessagePostControl.I.PostSystemMessage("CheckError");
                                }
                                else
                                {
                                    errorText.SetActive (true);                      
                                    loadingText.SetActive (false);
                                }
                        }                          
                                         
                        // Retries every 3 seconds until a gateway answers; a successful callback
                        // does not schedule another check.
                        StartCoroutine (IEWaitCheck ());
                             
                }            
            });
            
        }

        /// <summary>
        /// Shows the error text after 6 seconds unless CancelError runs first. Invoke finds
        /// IESetErrorEnable by its name string, so renaming that method silently breaks both calls.
        /// </summary>
        public void SetErrorEnable()
        {
        	Invoke ("IESetErrorEnable", 6);
        }

        public void CancelError()
        {
        	CancelInvoke ("IESetErrorEnable");
			errorText.SetActive (false);
        }


        void IESetErrorEnable()
        {
        	errorText.SetActive (true);
        }



        public void SetAppname(string appname , bool refresh)
        {   
            new AppConfig().SetAPPNAME (appname, refresh);
        }

        public void faile(string error)
        {
            Debug.LogError (error);
        }

        IEnumerator IEWaitCheck()
        {
            yield return new WaitForSeconds(3);
            Check ();     
        }


        public void DisableLoadingScreen ()
        {
            Debug.LogError("LoadingDisable");
            this.LoadingUI.SetActive(false);
        }

        void StartuiFaild(string str)
        {
            Debug.LogError(str);
            errorText.SetActive(false);
            loadingText.SetActive(true);
        }


        string updateurl;
        /// <summary>
        /// Strips backslashes, e.g. "a\/b" becomes "a/b". The page always gets the URL after a
        /// delay, and the external browser opens only when no local web page is open.
        /// </summary>
        void AppNeedUpdate(string url)
        {
            updateurl = url.Replace("\\", string.Empty);         
            StartCoroutine (IEwaitJS(updateurl));        
            if (!haslocalweb) {
                    Application.OpenURL (updateurl);
            }
        }

        /// <summary>
        /// Two seconds later calls the page's UpdateApp function with the URL wrapped by
        /// StringHelper.GetWebObject.
        /// </summary>
        IEnumerator IEwaitJS(string  url)
        {
            yield return new WaitForSeconds(2);
            UniWebControl.I.EvalJSFunction("UpdateApp",StringHelper.GetWebObject (url));
            Debug.LogError ("UPDATE: " + url);
           
        }


        #pragma warning disable 0414
        private static CompletedCallback dx;
        #pragma warning restore 0414
        
        /// <summary>
        /// Uses updateurl from AppNeedUpdate, so it has no URL until an update has been reported.
        /// In the editor it opens externally; on a device it opens in the web view.
        /// </summary>
        void UpdateAPP()
        {            
            if (Application.isEditor) {
                    Application.OpenURL (updateurl);    
            } else {
                    UniWebControl.I.OpenWeb(updateurl,false);
            }
        }

        /// <summary>
        /// Completion of the UI update check; it expects an AppConfig, and its url becomes the
        /// current download URL.
        /// </summary>
        void UIAndNoticeComplete(object obj)
        {

                AppConfig ac = obj as AppConfig;    
                mStaticVar.NowAppDownloadUrl = ac.url;     

		if (ac.webui != null) {
			// The message file sits in the unpacked web UI folder, e.g. "x/ui.7z" gives
			// "x/ui/message.txt". A found path is saved to PlayerPrefs so Start can restore it on
			// the next launch.
			string messageurl = ac.webui.path.Replace (".7z", string.Empty) + "/" + "message.txt";

			if (File.Exists (messageurl)) {
				mStaticVar.SystemMessagePath = messageurl;
				PlayerPrefs.SetString ("SystemMessagePath", messageurl);			

                                        if (MessagePostControl.I != null) {
						MessagePostControl.I.PostSystemMessage ("extend");
					}

			} else {
				// With no message file, keeps the last saved path, or clears it if none was ever
				// saved.
				if (PlayerPrefs.HasKey ("SystemMessagePath")) {
					mStaticVar.SystemMessagePath = PlayerPrefs.GetString ("SystemMessagePath");
				} else {
					mStaticVar.SystemMessagePath = null;
				}
				
			}
		}


                if(ac.webui != null)
                {   
                	// An already open page reloads only when the updated version differs from
                	// webuiver; with no page, the web UI is opened.
                	if(UniWebControl.I._webView!=null)
                	{
                		if(webuiver != ac.webui.version)
                		{
                			UniWebControl.I._webView.Reload();
                		}                		
                		
                	}
                	else
                	{
                		 UniWebControl.I.OpenWebUI((done)=>{



								});
                	}                    
                }
                else
                if(ac.notice!=null)
                {
                        StartCoroutine (IEwaitNotice (ac.notice));
                }

                if (ac.notice != null && ac.notice.package != null && ac.notice.package.instantiateBundles.Count != 0) {
                        Logger.w ("init notice bundle");
                        if (enterMode == 0) {
                                ContentManager.I.ShowObject(true);
                        } 
                }

                if (ac.notice != null && ac.notice.package != null) {

                        // Only movies whose dex is listed in moviesinit are created now; webs
                        // below follow the same rule with websinit.
                        for (int i = 0; i < ac.notice.package.movies.Count; i++) {
                                MovieAsset m = ac.notice.package.movies [i];
                                if (ac.notice.package.moviesinit.Contains (m.dex)) {                                        
                                        assetManager.InstantiateMovie (m);
                                }

                        }
                }

                if (ac.notice != null && ac.notice.package != null) {                                  
                                                        
                        for (int i = 0; i < ac.notice.package.webs.Count; i++) {
                                WebAsset w = ac.notice.package.webs [i];
                                if(ac.notice.package.websinit.Contains(w.dex))
								{
									assetManager.InstantiateWeb (w);
								}                                
                        }
                        
                }

                

                // In mode 0 the content ends hidden, after the notice package was shown above and
                // its movies and webs were created.
                if (enterMode == 0) {
                        ContentManager.I.ShowObject(false);
                }       

                ProgressBarControl.I.HideAll ();
                
            
                Logger.w("更新完成!{0}",ac);                        

				// Signals the end of UI loading after the progress bar is hidden.
				EUACTIONControl.I.DoAction (mStaticVar.EUACTION.LoadUIDone);

            
            
        }

        IEnumerator IEwaitNotice(NoticeAsset na)
        {
            yield return new WaitForSeconds(0.4f);
            assetManager.InstanteNotice (na);
        }

		/// <summary>
		/// Progress for asset package loads; enterMode goes along so the bar can match the current
		/// entry.
		/// </summary>
		void progressHandler(int loaded, int total, float p)
		{
			loadingText.SetActive (true);
			ProgressBarControl.I.ShowProgress (loaded,total,p,this.enterMode);
		}
        void UIprogressHandler(int loaded, int total, float p)
        {
            loadingText.SetActive (true);
         
            // loaded counts the current item from 1, and p is its own progress. E.g. loaded 2,
            // total 4, p 0.5 gives 1.5/4 = 0.375, shown as "37%".
            float per = (loaded - 1 + p) / total;
            loadingText.GetComponent<UnityEngine.UI.Text>().text = "正在初始化..." + Mathf.Floor(per * 100) + "%";
        }

        /// <summary>
        /// Posts a getnotice request with the device and app fields. nowcontentdex is 0 when no
        /// package is loaded, and a notice is created only when the reply has JSON and no error.
        /// </summary>
        public void LoadMessage(int dex = 0)
        {
            Hashtable postData = new Hashtable ();
            postData.Add ("class","AssetsController");
			postData.Add ("action", "getnotice");
            postData.Add ("dex", dex);
            postData.Add ("appname", DB.appConfig.PublicAPPName);
			postData.Add ("appid", DB.appConfig.appid);
			postData.Add ("phone",UserActionControl.UserPhoneNum);
			postData.Add ("opencount",DB.appConfig.opencount);
			postData.Add ("appver",ThisVersion);
			postData.Add ("iora",StringHelper.AddPlatformFlag(string.Empty));
			postData.Add ("startuptime",Time.realtimeSinceStartup);   
			postData.Add ("nowcontentdex",assetManager.currentPackage==null?0:assetManager.currentPackage.dex);   
            
            URLRequest.Request (DB.appConfig.assetGateWay, postData,(json, error,islink)=>{
                NoticeAsset noticeAsset = error == null && json != null ? new NoticeAsset(json) : null;
                if(noticeAsset!=null)
                {
                    assetManager.InstanteNotice(noticeAsset);
                }
                
                
            });                       
            
        }
        public void LoadRandomMessage()
        {            
           LoadMessage ();
        }

		/// <summary>
		/// Content is cleared unless addObj is set; the object kind, movies and camera are always
		/// reset.
		/// </summary>
		public void ClearAssetAndReset()
		{
			if (!addObj) {				
				ContentManager.I.ClearAll();
			}                                         
            mStaticVar.NowARObjKind = mStaticVar.ARObjectKind.nullM;
			ScreenAndPlaneMovieControl.I.DisablePlaneAndScreenMov ();
            OggMovieControl.I.StopMov ();  
            CameraModControl.I.ResetAlltoDefalt();  
		}

        /// <summary>
        /// Cancels the previous asset operation queue and hides the progress and scan UI before a
        /// new load starts.
        /// </summary>
        public void NewLoadAssets()
        {
            AssetOperateQueue.CancelLastQueue();
            ProgressBarControl.I.HideAll ();           
            ScanModControl.I.HideScanChooseButtons();
            VuforiaActionControl.I.SetEnabledVuforia(0,2,2,2); //reset
            		
        }

        /// <summary>
        /// With addObj set and 3D objects present, hides the action buttons and switches to PP
        /// mode; without addObj the object list is emptied.
        /// </summary>
        public void LoadAsset(string scanKey,object scanValue , int enter)
        {

        
            if (addObj == true) {
				if (euUIControl.I != null && mStaticVar.Now3DActionObjsList.Count>0) {
					euUIControl.I.enShowActonButtons (false);
				}
				if (mStaticVar.ActionMod != mStaticVar.AppMod.PP&&mStaticVar.Now3DActionObjsList.Count>0) {
					AppModControl.I.ChangeAppModTo (mStaticVar.AppMod.PP, false);
				}
            }else{
                mStaticVar.Now3DActionObjsList.Clear();
            }

			// An added entry keeps the current content. Every other entry clears it first.
			if (enter != (int)TargetEntry.Enter_Add) {				
				ClearAssetAndReset ();	
			}
			
            
			NewLoadAssets ();           
			

            // This runs after the reset above, so with addObj true and entry 2 the content
            // survives this load, but the next load clears it.
            if(enter == 2)
			{
				addObj = false;
			}

			// Only a web entry keeps the web back flag.
			if (enter != (int)TargetEntry.Enter_Web) {
				mStaticVar.IsWebBack = false;
			}

            Debug.LogWarning ("=========GateWay:" + DB.appConfig.assetGateWay + "=========");
           
            // Stored before the request so the progress and completion handlers see this entry's
            // mode.
            enterMode = enter;                  

            Hashtable postData = new Hashtable ();
            postData.Add ("class","AssetsController");
			postData.Add ("action", "scan");
			// The caller's scan key and value are the only request fields that vary per call; the
			// rest describe the app and device.
			postData.Add (scanKey, scanValue);
            postData.Add ("appname", DB.appConfig.PublicAPPName);
			postData.Add ("appid", DB.appConfig.appid);
			postData.Add ("phone",UserActionControl.UserPhoneNum);
			postData.Add ("opencount",DB.appConfig.opencount);
			postData.Add ("appver",ThisVersion);
			postData.Add ("enter",enter);
			postData.Add ("iora",StringHelper.AddPlatformFlag(string.Empty));
			postData.Add ("startuptime",Time.realtimeSinceStartup);                   
            assetManager.InstantiatePackageW (postData, completedHandler,progressHandler, progressfaild);
        }

        /// <summary>
        /// Handles a loaded AssetPackage, creating only the notices, movies and webs whose dex
        /// appears in the matching init list.
        /// </summary>
        void completedHandler(object asset)
        {
            AssetPackage ap = asset as AssetPackage;


            Logger.w("dex:{0} hash:{1} name:{2} bundle:{3} web:{4} notice:{5} movie:{6} enterMode:{7}",ap.dex,ap.hash,ap.name,ap.bundles.Count,ap.webs.Count,ap.notices.Count,ap.movies.Count,enterMode);            

            euUIControl.I.PhotoButtonOut ();
            
			if (ap.notices != null) {
				for (int i = 0; i < ap.notices.Count; i++) {
					NoticeAsset na = ap.notices [i];
                    if (ap.noticesinit.Contains(na.dex)) {
						assetManager.InstanteNotice (na);
					}
				}

			}
			
				if (ap.movies != null) {
				
					for (int i = 0; i < ap.movies.Count; i++) {
						MovieAsset m = ap.movies [i];
						if (ap.moviesinit.Contains (m.dex)) {							
							assetManager.InstantiateMovie (m);
						}
					}
				}

				if (ap.webs != null) {
				
					for (int i = 0; i < ap.webs.Count; i++) {
						WebAsset w = ap.webs [i];
						if (ap.websinit.Contains (w.dex)) {
                            
							assetManager.InstantiateWeb (w);
						}
					}
				}
                    

			// Mode 0 hides content. In TT or Scan mode, content is shown only while a target is
			// tracked. Other modes leave visibility unchanged.
			if (enterMode == 0 ) {				
				ContentManager.I.ShowObject(false);
			}
            else
			if (mStaticVar.NowAppMod == mStaticVar.AppMod.TT || mStaticVar.NowAppMod == mStaticVar.AppMod.Scan) {
				if (mStaticVar.IsTracking) {
					ContentManager.I.ShowObject(true);
				}
                else
                {
                    ContentManager.I.ShowObject(false);
                }
			}

            ProgressBarControl.I.HideAll ();
            
        }

        /// <summary>
        /// Logs the failure and hides the progress bar.
        /// </summary>
        private void progressfaild(string errormessage)
        {
            Debug.Log(errormessage);
            ProgressBarControl.I.HideAll();
        }
             
	}
}
