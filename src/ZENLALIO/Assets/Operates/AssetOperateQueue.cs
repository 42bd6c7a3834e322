/*
 * Runs asset operations strictly one at a time: each operation's Completed or Failed event
 * advances to the next, so a failure is reported but does not stop the queue. After the last
 * operation, a package or app configuration is saved to the database, and any loaded bundles
 * marked for instantiation are instantiated through the shared instantiateOp before the completed
 * callback fires. Callers must Add operations and set instantiateOp before calling Execute. A
 * static list tracks live queues so the newest one can be cancelled.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using ZENLALIO;
using ZENLALIO.DataBase;
using ZENLALIO.Utils;
using ZENLALIO.VO;


namespace ZENLALIO.Assets.Operates
{
	public class AssetOperateQueue
	{
		private List<IAssetOperate> queue;
		private IAssetOperate currentOperate;

		public InstantiateOp instantiateOp;

		/// <summary>
		/// Every queue registers itself here and is removed on completion or cancel.
		/// </summary>
		static List<AssetOperateQueue> queues = new List<AssetOperateQueue>();

		/// <summary>
		/// Cancels the newest queue only when more than one queue is live, so a lone queue is never
		/// cancelled this way.
		/// </summary>
		public static void CancelLastQueue()
		{
			if(queues.Count > 1){
				queues[queues.Count -1].Cancel();
			}
		}

		public AssetOperateQueue()
		{
			queues.Add(this);

			// Starts at -1 so the first DoNext moves to index 0.
			CurrentOperateIndex = -1;
			queue = new List<IAssetOperate>();
			instantiateBundles = new List<BundleAsset>();
			pendingInstantiate = new Dictionary<WWW, BundleAsset>();
		}

		public int Count{ get {return queue.Count;} }

		public int LoadOpCount{ get; private set;}

		public void Add(IAssetOperate operate)
		{
			// Load operations that Equals an already queued load are dropped, so LoadOpCount
			// counts distinct loads; all other operation types are always appended.
			if(operate.Type == AssetOperate.Load){

				if(queue.Any(op=> op.Type == AssetOperate.Load && op.Equals(operate))){
					return;
				}
			
				LoadOpCount ++;
			}

			queue.Add(operate);
		}

		private string debug_operateToString(IAssetOperate op)
		{
			string log = string.Empty;
			switch(op.Type){
				case AssetOperate.Load:
					LoadOp loadOp = op as LoadOp;
					log = string.Format("type : {0} dex : {2} url : {1}",op.Type,loadOp.url , loadOp.dex);
				break;

				case AssetOperate.Instantiate:
				break;

				case AssetOperate.Reference:
					ReferenceOp refOp = op as ReferenceOp;
					log = string.Format("type : {0}  refNum : {2}  path : {1}",op.Type,refOp.path , refOp.num);
					break;
			}
			return log;
		}

		/// <summary>
		/// 重新整理操作对列，将引用计数--从0减至-1的引用操作放到最后
		/// </summary>
		void Arrangement()
		{
			List<IAssetOperate> list = new List<IAssetOperate>();
			// Walking backwards and appending reverses the moved operations' relative order:
			// [Ra(-1), L, Rb(-1)] becomes [L, Rb, Ra].
			for(int i = queue.Count - 1; i >= 0; i --){
				IAssetOperate op = queue[i];
				if(op.Type == AssetOperate.Reference && (op as ReferenceOp).num < 0){
					queue.Remove(op);
					list.Add(op);
				}
			}
			queue.AddRange(list);
		}

		public int CurrentOperateIndex{get; private set;}

		void DoNext()
		{
			// A cancelled queue stops advancing, and neither the completed callback nor the
			// database save happens.
			if(cancelFlag){
				return;
			}

			CurrentOperateIndex ++;
			// The previous operation's handlers are detached before moving on, so a late event
			// from it cannot advance the queue a second time.
			if(currentOperate != null){
				currentOperate.Completed -= operate_Completed;
				currentOperate.Progress -= operate_Progress;
				currentOperate.Failed -= operate_Failed;
			}
			if(CurrentOperateIndex < queue.Count){
				currentOperate = queue[CurrentOperateIndex];
				currentOperate.Completed += operate_Completed;
				currentOperate.Progress += operate_Progress;
				currentOperate.Failed += operate_Failed;
				
				Logger.i("执行资源操作  {0}",debug_operateToString(currentOperate));
				currentOperate.Do();
			}else{
				currentOperate = null;
				
				if(asset is AssetPackage || asset is AppConfig){
					DB.InsertOrUpdate(asset);
				}
				
				// The count is captured by the lambda below and decremented once per instantiateOp
				// completion; completed fires when it reaches 0.
				int pendingCount = pendingInstantiate.Count;
				if(pendingCount == 0){
					if(completed != null){
						completed(asset);
					}
					queues.Remove(this);
				}else{
					instantiateOp.Completed += (op)=>{
						pendingCount --;
						if(pendingCount == 0){
							pendingInstantiate.Clear();
							instantiateBundles.Clear();
							
							if(completed != null){
								completed(asset);
							}
							queues.Remove(this);
						}
					};

					// Keys are copied first because the completion handler clears the dictionary
					// once the count reaches 0, which can happen inside this loop if Do completes
					// synchronously.
					foreach (WWW www in pendingInstantiate.Keys.ToArray()) {
						instantiateOp.Do(pendingInstantiate[www],www);
					}
				}

				LoadOp.Clear();
			}
		}
		
		/// <summary>
		/// 资源包内一般有初始化时需要实例化的bundle，存储在此list中
		/// </summary>
		List<BundleAsset> instantiateBundles;
		
		/// <summary>
		/// 其资源已经加载完成，等待实例化的bundle
		/// </summary>
		Dictionary<WWW,BundleAsset> pendingInstantiate;

		CompletedCallback completed;
		LoadProgressCallback lprogressing;
		FailedCallback failed;
		bool cancelFlag;

		void operate_Progress (IAssetOperate operate, float progress)
		{
			if(lprogressing != null){
				// Because loaded starts at 1, progress reports the 1-based number of the load in
				// flight: the first load reports (1, LoadOpCount, p).
				lprogressing(loaded, LoadOpCount, progress);
			}
		}

		void operate_Failed (IAssetOperate operate, string error)
		{
			Logger.e("资源操作失败  {0}    error : {1}", debug_operateToString(operate), error);

			if(failed != null){
				// After reporting, the queue moves on to the next operation, so completed can
				// still fire later.
				failed("[" + operate + "] " + error);
			}
			DoNext();
		}

		int loaded;
		object asset;
		void operate_Completed (IAssetOperate operate)
		{
			if(operate.Type == AssetOperate.Load){
				LoadOp op = operate as LoadOp;

				if(op.assetType == AssetType.Bundle || op.assetType == AssetType.UI){
					if(instantiateBundles.Any(x => x.dex == op.dex && x.type == op.assetType) ){
						// Only bundles or UI listed in instantiateBundles with the same dex and
						// type are recorded, keyed by the loaded WWW resource.
						pendingInstantiate.Add(op.Resource, instantiateBundles.Where(x => x.dex == op.dex && x.type == op.assetType).First());
						Logger.i("发现需要初始化的bundle {0} {1} ", pendingInstantiate.Last().Value.name, pendingInstantiate.Last().Value.type);
					}
				}
				
				loaded ++;
			}

			DoNext();
		}
		
		/// <summary>
		/// Execute the specified callback, lprogressing and failed.
		/// 执行队列
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="lprogressing">Lprogressing.</param>
		/// <param name="failed">Failed.</param>
		public void Execute(object asset = null, CompletedCallback completed = null,
			LoadProgressCallback lprogressing = null, FailedCallback failed = null)
		{

			loaded = 1;
			// Reference operations that drop below zero are moved to the end before the run
			// starts.
			Arrangement();
			
			this.completed = completed;
			this.lprogressing = lprogressing;
			this.asset = asset;
			this.failed = failed;

			// The instantiation list is rebuilt from the asset: a BundleAsset lists itself, a
			// package contributes its instantiateBundles, and an AppConfig contributes its UI plus
			// any notice package bundles.
			instantiateBundles.Clear();
			pendingInstantiate.Clear();
			
			if(asset is BundleAsset){
				instantiateBundles.Add(asset as BundleAsset);
			}
			if(asset is AssetPackage){
				instantiateBundles.AddRange((asset as AssetPackage).instantiateBundles);
			}
			else if(asset is AppConfig){
				AppConfig ac = asset as AppConfig;
				instantiateBundles.Add(ac.ui);
				
				if(ac.notice != null && ac.notice.package != null){
					instantiateBundles.AddRange(ac.notice.package.instantiateBundles);
				}
			}

			DoNext();
		}

		public void Cancel ()
		{
			// An operation already running still finishes, but its events go to DoNext, which
			// returns immediately once the flag is set.
			queues.Remove(this);
			cancelFlag = true;
		}
	}
}
