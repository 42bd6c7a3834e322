/*
 * Loads and instantiates asset packages, single bundles, web pages, movies and the UI and web UI
 * bundles by building an AssetOperateQueue of operations and executing it. The online path posts
 * to the asset gateway and, when the request fails, falls back to the local database copy of the
 * package. When the gateway returns JSON, the package is compared with any local copy, and the
 * result becomes currentPackage. The index-based methods all read currentPackage, so a package
 * must be instantiated or set before they are called. Web and movie assets skip the queue and go
 * straight to the shared instantiateOp, whose completion handlers are attached only for the
 * duration of each call.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using ZENLALIO;
using ZENLALIO.Utils;
using ZENLALIO.VO;
using ZENLALIO.DataBase;
using ZENLALIO.Assets.Operates;

using Boomlagoon.JSON;


namespace ZENLALIO.Assets
{
	public class AssetManager : MonoBehaviour
	{
		public InstantiateOp instantiateOp;

		/// <summary>
		/// Assigned in the constructor, so it refers to the most recently constructed AssetManager.
		/// </summary>
		public static AssetManager I { get;private set;}

		public AssetManager()
		{
			I = this;
		}

		public AssetPackage currentPackage{ get; private set; }

		/// <summary>
		/// 设置当前资源包
		/// </summary>
		/// <param name="ap">Ap.</param>
		public void SetCurrentPackage(AssetPackage ap)
		{
			currentPackage = ap;
		}

		/// <summary>
		/// 实例化在线包
		/// 只需传入请求包的dex，manager将向服务器查询资源包的url而后下载然后实例化
		/// </summary>
		/// <param name="postData">Post data.</param>
		public void InstantiatePackageW(Hashtable postData, CompletedCallback completedCallback = null, 
												LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			// The response callback takes one of three branches: a request error falls back to the
			// local database, a link result opens a page, and JSON builds a package; when none of
			// these yields a package, nothing is executed.
			URLRequest.Request(DB.appConfig.assetGateWay, postData, (json,error,islink)=>{
				AssetPackage package = null;
				AssetOperateQueue aoq = new AssetOperateQueue();
				aoq.instantiateOp = instantiateOp;

				if(error != null){
					Logger.e("请求 : {0} 失败!  error : {1}",DB.appConfig.assetGateWay , error);
					Logger.i("从本地加载资源包!");
					// The same postData becomes the database query term, so its keys must match
					// columns of the AssetPackage table.
					InstantiatePackage(postData,completedCallback,progressCallback,failedCallback);
				}else{
					Logger.i("请求 : {0} 成功!",DB.appConfig.assetGateWay);

					if(islink){
						UniWebControl.I.OpenArgsWeb(json.GetString("http"));
					}else if(json != null){
						package = new AssetPackage(json);
						package.ParseContent();

						AssetPackage localPackage;
						var table = new Hashtable{
							{"dex",package.dex}
						};
						// When a local copy exists, ContrastTo fills the queue from the
						// differences between the two packages, and a server hash of "0" means the
						// local hash is kept.
						if(DB.QueryAssetPackage(out localPackage, table)){
							localPackage.ParseContent();
							package.hash = package.hash == "0"? localPackage.hash : package.hash;
							localPackage.ContrastTo(package,aoq);
						}else{
							package.GenerateReferenceOperate(false, aoq, true);
						}
					}else{
						Logger.w("======== {0} 网络无此资源",DB.appConfig.assetGateWay);

						// Only the first argument differs between the two calls, chosen by whether
						// the "scan" UI is registered.
						if(euUIControl.I!= null && euUIControl.I.uidic.ContainsKey("scan")){
							VuforiaActionControl.I.SetEnabledVuforia(2,2,2,2);
						}else{
							VuforiaActionControl.I.SetEnabledVuforia(1,2,2,2);
						}
						ScanModControl.I.ShowScanChooseButtons();
					}

					// The package is still null after a link result, an empty response, or a
					// failed request (the local fallback runs separately), so the queue runs only
					// for a freshly parsed package.
					if(package != null){
						currentPackage = package;

						package.InsertInstantiateBundles(aoq);
						
						aoq.Execute(package, completedCallback, progressCallback, failedCallback);
					}
					
					if(!islink && package == null){
						if(MessagePostControl.I != null){
							MessagePostControl.I.PostSystemMessage("NoInternetAsset");
						}
						ScanModControl.I.ShowScanChooseButtons();
						
						// Because && binds tighter than ||, QROnly mode selects the first call
						// even when the scan UI is not registered, while BarOnly needs both
						// conditions.
						if(euUIControl.I!= null && euUIControl.I.uidic.ContainsKey("scan") && mStaticVar.NowScanMod == mStaticVar.ScanMod.BarOnly || mStaticVar.NowScanMod == mStaticVar.ScanMod.QROnly){
							VuforiaActionControl.I.SetEnabledVuforia(2,2,2,2);
						}else{
							VuforiaActionControl.I.SetEnabledVuforia(1,2,2,2);
						}
					}
				}
			});
		}

		/// <summary>
		/// Wraps the index into a {"dex": packageDex} query term and defers to the database-backed
		/// overload.
		/// </summary>
		public void InstantiatePackage(int packageDex, CompletedCallback completedCallback = null,
		                               LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			Hashtable term = new Hashtable{
				{"dex",packageDex}
			};
			InstantiatePackage(term, completedCallback, progressCallback, failedCallback);
		}
		
		/// <summary>
		/// Instantiates the package.
		/// 从本地数据库读取资源包，实例化
		/// 构造hashtable，其登陆应为select out的字段:value
		/// </summary>
		/// <param name="term">Term.</param>
		/// <param name="completedCallback">Completed callback.</param>
		public void InstantiatePackage(Hashtable term, CompletedCallback completedCallback = null, 
		                               LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			AssetPackage package;
			// When no row matches, only a system message is posted and none of the callbacks is
			// invoked.
			if(DB.QueryAssetPackage(out package, term)){
				InstantiatePackage(package, completedCallback, progressCallback, failedCallback);
			}else{
				if(MessagePostControl.I != null){
					MessagePostControl.I.PostSystemMessage("NoofflineAsset");
				}
			}
		}
		/// <summary>
		/// Instantiates the package.
		/// </summary>
		/// <param name="package">Package.</param>
		/// <param name="completedCallback">Completed callback.</param>
		public void InstantiatePackage(AssetPackage package, CompletedCallback completedCallback = null, 
		                               LoadProgressCallback progressCallback = null,FailedCallback failedCallback = null)
		{
			// currentPackage is set before the queue runs, so the index-based methods already see
			// this package while it is still loading.
			currentPackage = package;
			
			currentPackage.ParseContent();
			AssetOperateQueue aoq = new AssetOperateQueue();
			aoq.instantiateOp = instantiateOp;

			currentPackage.InsertInstantiateBundles(aoq);
			aoq.Execute(currentPackage, completedCallback, progressCallback, failedCallback);
		}


		/// <summary>
		/// The first non-null field wins, in this order: message, web, url. An index past the end
		/// of notices does nothing.
		/// </summary>
		public void InstanteNowNoticeByIndex(int dex)
		{
			if(currentPackage.notices.Count > 0 && dex < currentPackage.notices.Count){
				NoticeAsset na = currentPackage.notices[dex];
				if(na.message != null && na.message.message != null){
					if(MessagePostControl.I != null){
						MessagePostControl.I.PostMessage(na.message);
					}
				}else if(na.web != null){
					InstantiateWeb(na.web);
				}else if(na.url != null && na.url.url != null){
					UniWebControl.I.OpenURLAttr(na.url);
				}
			}
		}

		/// <summary>
		/// Uses the same priority as InstanteNowNoticeByIndex but takes the notice directly,
		/// without consulting currentPackage.
		/// </summary>
		public void InstanteNotice(NoticeAsset na)
		{
			if(na.message != null && na.message.message != null){
				if(MessagePostControl.I != null){
					MessagePostControl.I.PostMessage(na.message);
				}
			}else if(na.web != null){
				InstantiateWeb(na.web);
			}else if(na.url != null && na.url.url != null){
				UniWebControl.I.OpenURLAttr(na.url);
			}
		}


		/// <summary>
		/// 实例化一个 AssetBundle
		/// </summary>
		/// <param name="bundleDex">Bundle dex.</param>
		/// <param name="completedCallback">Completed callback.</param>
		/// <param name="progressCallback">Progress callback.</param>
		/// <param name="failedCallback">Failed callback.</param>
		public void InstantiateBundle(int bundleDex, CompletedCallback completedCallback = null, 
		                              LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			BundleAsset ba = null;
			
			// The Any lambda assigns ba as a side effect and stops at the first match, so with
			// bundle dexes [3, 5, 5] and bundleDex 5, ba becomes the second bundle.
			if(currentPackage == null || 
			   currentPackage.bundles.Count == 0 ||
			   currentPackage.bundles.Any(x => x.dex == bundleDex && (ba = x) != null) == false
			   ){
				
				if(failedCallback != null){
					failedCallback("未能在当前资源包中找到dex为" + bundleDex + "的bundle");
				}
				
				return;
			}
			
			AssetOperateQueue aoq = new AssetOperateQueue();
			aoq.instantiateOp = instantiateOp;
			
			// A bundle already on disk loads from its path; otherwise it loads from its url, and
			// the path is passed along as well.
			if(ba.Exists){
				aoq.Add(LoadOp.Create(AssetType.Bundle, ba.dex, ba.path, ba.version));
			}else{
				aoq.Add(LoadOp.Create(AssetType.Bundle, ba.dex, ba.url, ba.version, ba.path));
			}
			
			// Passing ba as the asset makes Execute list it for instantiation, so its load
			// completion queues it as pending and it is instantiated before completedCallback
			// fires.
			aoq.Execute(ba, completedCallback, progressCallback, failedCallback);
		}
		
		/// <summary>
		/// 实例化一个 AssetBundle
		/// </summary>
		/// <param name="bundleIndex">Bundle index.</param>
		/// <param name="completedCallback">Completed callback.</param>
		/// <param name="progressCallback">Progress callback.</param>
		/// <param name="failedCallback">Failed callback.</param>
		public void InstantiateBundleByIndex(int bundleIndex, CompletedCallback completedCallback = null, 
		                                     LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			BundleAsset ba = null;
			
			// Unlike InstantiateBundle, this looks the bundle up by its position in the list
			// rather than by its dex.
			if(currentPackage == null || 
			   currentPackage.bundles.Count == 0 ||
			   currentPackage.bundles.Count <= bundleIndex 
			   ){
				if(failedCallback != null){
					failedCallback("未能在当前资源包中找到index为" + bundleIndex + "的bundle");
				}
				
				return;
			}
			
			ba = currentPackage.bundles[bundleIndex];
			
			AssetOperateQueue aoq = new AssetOperateQueue();
			aoq.instantiateOp = instantiateOp;
			
			if(ba.Exists){
				aoq.Add(LoadOp.Create(AssetType.Bundle, ba.dex, ba.path, ba.version));
			}else{
				aoq.Add(LoadOp.Create(AssetType.Bundle, ba.dex, ba.url, ba.version, ba.path));
			}
			
			aoq.Execute(ba, completedCallback, progressCallback, failedCallback);
		}
		
		public void InstantiateWebByIndex(int webDex, CompletedCallback completedCallback = null, 
		                                  LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			WebAsset wa = null;

			// Reports a missing web asset by throwing instead of calling failedCallback;
			// progressCallback and failedCallback are never used here.
			if(currentPackage == null || currentPackage.webs.Count == 0 ||
			   webDex >= currentPackage.webs.Count)
			{
				throw new System.Exception("未能在当前资源包中找到dex为" + webDex + "的web资源");
			}

			wa = currentPackage.webs[webDex];

			// The handler is on the shared instantiateOp only while this Do runs, so it answers
			// this call alone.
			OperateCompletedHandler done = (IAssetOperate iop)=>{
				if(completedCallback != null){
					completedCallback(wa);
				}
			};
			// Completion is reported only if Do raises Completed before it returns, because the
			// handler is removed on the next line.
			instantiateOp.Completed += done;
			instantiateOp.Do(wa);
			instantiateOp.Completed -= done;
		}

		public void InstantiateWeb(WebAsset wa, CompletedCallback completedCallback = null, 
		                           LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			// Same synchronous attach, Do and detach pattern as InstantiateWebByIndex, applied to
			// a WebAsset the caller supplies.
			OperateCompletedHandler done = (IAssetOperate iop)=>{
				if(completedCallback != null){
					completedCallback(wa);
				}
			};
			instantiateOp.Completed += done;
			instantiateOp.Do(wa);
			instantiateOp.Completed -= done;
		}


		public void InstantiateMovieByIndex(int movieDex, CompletedCallback completedCallback = null, 
		                                    LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			MovieAsset ma = null;

			if(currentPackage == null || currentPackage.movies.Count == 0 ||
			   movieDex >= currentPackage.movies.Count)
			{
				// Mirrors InstantiateWebByIndex: an index outside movies throws instead of
				// reporting through failedCallback.
				throw new System.Exception("未能在当前资源包中找到dex为" + movieDex + "的movie资源");
			}

			ma = currentPackage.movies[movieDex];

			OperateCompletedHandler done = (IAssetOperate iop)=>{
				if(completedCallback != null){
					completedCallback(ma);
				}
			};
			instantiateOp.Completed += done;
			instantiateOp.Do(ma);
			instantiateOp.Completed -= done;
		}

		public void InstantiateMovie(MovieAsset ma, CompletedCallback completedCallback = null, 
		                             			LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			// completedCallback receives the MovieAsset itself, not the IAssetOperate passed to
			// the handler.
			OperateCompletedHandler done = (IAssetOperate iop)=>{
				if(completedCallback != null){
					completedCallback(ma);
				}
			};
			instantiateOp.Completed += done;
			instantiateOp.Do(ma);
			instantiateOp.Completed -= done;
		}


		/// <summary>
		/// Applies the same range check as InstantiateMovieByIndex but returns null instead of
		/// throwing.
		/// </summary>
		public MovieAsset GetMovieAssetByindex(int movieDex)
		{
			if(currentPackage == null || currentPackage.movies.Count == 0 ||
			   movieDex >= currentPackage.movies.Count)
			{
				return null;
			}
			
			return currentPackage.movies[movieDex];
		}


		public void InstantiateUI(CompletedCallback completedCallback,LoadProgressCallback progressCallback = null, 
		                          FailedCallback failedCallback = null)
		{
			// The UI bundle comes from the app configuration held in DB, not from currentPackage.
			UIAsset ua = DB.appConfig.ui;

			if(ua != null){
				AssetOperateQueue aoq = new AssetOperateQueue();
				aoq.instantiateOp = instantiateOp;

				if(ua.Exists){
					aoq.Add(LoadOp.Create(AssetType.UI, ua.dex, ua.path, ua.version));
				}else{
					aoq.Add(LoadOp.Create(AssetType.UI, ua.dex, ua.url, ua.version, ua.path));
				}

				// The UI bundle is instantiated through the queue's pending-bundle step, then the
				// caller hears of it.
				aoq.Execute(ua, completedCallback, progressCallback, failedCallback);
			}else{
				if(failedCallback != null){
					failedCallback("本地没有UI资源包，请连接网络后重试!");
				}
			}
		}

		public void InstantiateWebUI(CompletedCallback completedCallback = null, LoadProgressCallback progressCallback = null, FailedCallback failedCallback = null)
		{
			WebUIAsset wua = DB.appConfig.webui;
			if(wua != null){
				AssetOperateQueue aoq = new AssetOperateQueue();
				aoq.instantiateOp = instantiateOp;

				// When the web UI already exists locally the queue stays empty, so Execute goes
				// straight to the completion lambda below.
				if(!wua.Exists){
					aoq.Add(LoadOp.Create(AssetType.WebUI, wua.dex, wua.url, wua.version, wua.path));
				}

				// Instantiation happens in the queue's completion callback, so failedCallback can
				// hear both queue operation failures and instantiation failures.
				aoq.Execute(wua, (asset)=>{
					// These handlers are on the shared op only while this Do runs.
					OperateCompletedHandler done = (a)=>{
						if(completedCallback != null){
							completedCallback(a);
						}
					};

					OperateFailedHandler fail = (op,err)=>{
						if(failedCallback != null){
							failedCallback(err);
						}
					};
					
					instantiateOp.Completed += done;
					instantiateOp.Failed += fail;
					instantiateOp.Do(asset as ITypedAsset);
					instantiateOp.Completed -= done;
					instantiateOp.Failed -= fail;
				}, progressCallback, failedCallback);
			}else{
				if(failedCallback != null){
					// The WebUIError system message is posted only when a failedCallback was
					// supplied.
					failedCallback("本地没有webui资源包，请连接网络后重试!");
					if(MessagePostControl.I != null){
						MessagePostControl.I.PostSystemMessage("WebUIError");
					}
				}
			}
		}

		public void InstantiateWebUIURL(string weburl)
		{
			WebUIAsset wua = DB.appConfig.webui;

			// The previous web asset is remembered only when the asset actually changes.
			if(wua != mStaticVar.NowWebAsset){
				mStaticVar.LastWebAsset = mStaticVar.NowWebAsset;
				mStaticVar.NowWebAsset = wua;
			}

			// Every ".7z" is stripped from the archive path, so a path ".../webui.7z" with weburl
			// "index.html" opens ".../webui/index.html".
			string url = wua.path.Replace(".7z",string.Empty) + "/" + weburl;

			UniWebControl.I.OpenWeb(url,false);
		}

		/// <summary>
		/// Runs the package's reference operations with the first argument true, then deletes the
		/// database row and passes packageDex to the callback. When no row matches, nothing happens
		/// and the callback is not called.
		/// </summary>
		public void DeletePackage(int packageDex, CompletedCallback callback = null)
		{
			Hashtable term = new Hashtable{
				{"dex",packageDex}
			};
			AssetPackage localPackage;

			if(DB.QueryAssetPackage(out localPackage, term)){
				localPackage.ParseContent();

				var aoq = new AssetOperateQueue();
				localPackage.GenerateReferenceOperate(true, aoq, true);
				aoq.Execute(localPackage,(asset)=>{
					DB.Delete<AssetPackage>(localPackage);
					if(callback != null){
						callback(packageDex);
					}
				});
			}
		}

		/// <summary>
		/// 从数据库中获取已经缓存的资源包
		/// </summary>
		/// <returns>The cached packages.</returns>
		public string GetCachedPackages()
		{
			// Each row yields an object with "dex" as a string, "thumb" and "intro", serialized as
			// one JSON array string.
			var list = DB.Query<AssetPackage>("select * from `AssetPackage`");
			JSONArray assetDataArray = new JSONArray();

			foreach(var item in list){
				item.ParseContent();

				JSONObject assetData = new JSONObject();
				assetData.Add("dex", new JSONValue(item.dex + string.Empty));
				assetData.Add("thumb", new JSONValue(item.thumbnailPath));
				assetData.Add("intro", new JSONValue(item.intro));

				assetDataArray.Add(new JSONValue(assetData));
			}

			return assetDataArray.ToString();
		}
	}
}
