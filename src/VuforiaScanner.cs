/*
 * Reads barcodes and QR codes from the Vuforia camera and acts on them. Each Update, when the app,
 * tracking and scan modes allow it, grabs a grayscale frame and decodes it with ZXing's
 * MultiFormatReader on a Loom worker thread. The result is passed back to the main thread, where
 * Scaned handles it. isDecoding allows only one decode at a time. It is cleared only by
 * IEwaitdecode, 1.8 s after a result, an empty read or an error. Scaned skips a code equal to the
 * last one it handled, then loads an asset through AppMan or opens a web view, and plays a sound.
 * SetpushEnabled resets that duplicate check.
 */
using UnityEngine;
using System.Collections;
using System;
using com.google.zxing.common;

using ZENLALIO.Utils;
using ZENLALIO;

		[AddComponentMenu ("System/VuforiaScanner")]
		public class VuforiaScanner : MonoBehaviour {
			public Vuforia.QCARBehaviour vuforia;
			
			/// <summary>
			/// True from frame capture until the 1.8 s cooldown after the decode ends. Frames that
			/// arrive in between are not decoded.
			/// </summary>
			private bool isDecoding = false;
			//Gray状态是否已经设置
			private bool initGray = false;
			/// <summary>
			/// Returns the instance whose Awake ran most recently.
			/// </summary>
			public static VuforiaScanner I{
				get{ return instance;}
			}
			
			/// <summary>
			/// Set when a scanned QR code led to an asset load. Scaned and SetpushEnabled clear it.
			/// </summary>
			public bool hasLoadAsset = false;
			
			private static VuforiaScanner instance;
			
			void Awake(){
				instance = this;
			}
			
			void Update()
			{
				//Check App Mod
				bool check = false;
				
				if(vuforia == null)
					return;
				
				// Scanning runs only for frame-marker tracking in TT or A app mode, or in Scan
				// mode with scan mode All, BarOnly or QROnly.
				if(mStaticVar.NowAppMod == mStaticVar.AppMod.TT || mStaticVar.NowAppMod == mStaticVar.AppMod.A)
				{
					if(mStaticVar.NowTrackingMod == mStaticVar.TrackingMod.FrameMarker)
						check = true;
				}
				else if(mStaticVar.NowAppMod == mStaticVar.AppMod.Scan)
				{
					if(!(mStaticVar.NowScanMod == mStaticVar.ScanMod.All || mStaticVar.NowScanMod == mStaticVar.ScanMod.BarOnly || mStaticVar.NowScanMod == mStaticVar.ScanMod.QROnly))
					{
						return;
					}
					check = true;
				}
				
				// In any other app mode, or in TT or A mode without frame-marker tracking, nothing
				// is scanned.
				if(!check)
					return;
				
				// initGray is set at once, so the format request is queued only once. The queued
				// callback then stores SetFrameFormat's result, so a false result lets a later
				// frame try again.
				if(vuforia.enabled == true && initGray == false && isDecoding == false)
				{
					initGray = true;
					Loom.QueueOnMainThread(
						()=>{
							initGray = Vuforia.CameraDevice.Instance.SetFrameFormat(Vuforia.Image.PIXEL_FORMAT.GRAYSCALE,true);
						}
					
						,0.25f);
				}
				if (vuforia.enabled == true && Vuforia.CameraDevice.Instance != null && isDecoding == false) {
					
					// The image is captured by the worker lambda below, and its pixel buffer is
					// read off the main thread.
					var cameraImage = Vuforia.CameraDevice.Instance.GetCameraImage(Vuforia.Image.PIXEL_FORMAT.GRAYSCALE);
					
					if(cameraImage != null)
					{
						// Set before the worker starts so later frames skip decoding; every path
						// below must end in IEwaitdecode to clear it.
						isDecoding = true;
						Loom.RunAsync( ()=>{
							try{
								// The grayscale buffer is wrapped at its buffer width and height,
								// binarized with HybridBinarizer and decoded with the TRY_HARDER
								// hint, which spends more time per frame.
								com.google.zxing.BinaryBitmap binaryBitmap = new com.google.zxing.BinaryBitmap(new com.google.zxing.common.HybridBinarizer(new RGBLuminanceSource(cameraImage.Pixels,cameraImage.BufferWidth , cameraImage.BufferHeight,true)));
								Hashtable hints = new Hashtable();
								hints.Add(com.google.zxing.DecodeHintType.TRY_HARDER, true);
								var read = new com.google.zxing.MultiFormatReader();
								var data = read.decode(binaryBitmap, hints);
								if(data != null)
								{
									
									Loom.QueueOnMainThread(()=>{
										// QROnly sends any format through the QR branch and
										// BarOnly through the barcode branch; only in All mode
										// does the format decide.
										if((data.BarcodeFormat == com.google.zxing.BarcodeFormat.QR_CODE && mStaticVar.NowScanMod == mStaticVar.ScanMod.All) || mStaticVar.NowScanMod == mStaticVar.ScanMod.QROnly)
										{
											UnityEngine.Debug.LogWarning("ScannedQRCode: " + data.Text);
											Scaned(data.Text,true);
										}
										else if((data.BarcodeFormat != com.google.zxing.BarcodeFormat.QR_CODE && mStaticVar.NowScanMod == mStaticVar.ScanMod.All) || mStaticVar.NowScanMod == mStaticVar.ScanMod.BarOnly)
										{
											UnityEngine.Debug.LogWarning("ScannedBarCode :" + data.Text);
											Scaned(data.Text,false);
										}
										else
										{
											// A code read while only images are wanted is passed
											// over, and scanning resumes after the cooldown.
											waitdecode();
										}
									}
										);
									
								}
								else 
								{
									Loom.QueueOnMainThread(()=>{waitdecode();});
								}
							}catch {
								// Any exception during decoding also ends in the cooldown, so
								// isDecoding does not stay set.
								Loom.QueueOnMainThread(()=>{waitdecode();});
							}
						});
					}
				}
				
			}
			private string info = "";
			/// <summary>
			/// Last code acted on, used to skip duplicates. Its starting value "x" means the first
			/// real scan counts as new.
			/// </summary>
			private string lastinfo = "x";
			void OnGUI() {
			}
			
			
			/// <summary>
			/// Handles one decoded code on the main thread. The cooldown starts first, so every
			/// path, including ignored codes, frees the decoder 1.8 s later. force skips the
			/// duplicate check and the app-mode-A QR rule, leaves lastinfo unchanged, and mutes the
			/// QR sound.
			/// </summary>
			public void Scaned(string code,bool isQR,bool force = false)
			{
				// Unicode normalization, so the same text in different encodings compares equal to
				// lastinfo.
				code= code.Normalize();
				StartCoroutine(IEwaitdecode());
				hasLoadAsset = false;
				
				Debug.LogWarning(code !=lastinfo);
				// Example: scanning the same code twice with no SetpushEnabled in between does
				// nothing the second time except restart the cooldown.
				if(code !=lastinfo || force)
				{
					// In app mode A only QR codes are acted on.
					if(mStaticVar.NowAppMod != mStaticVar.AppMod.A || (mStaticVar.NowAppMod == mStaticVar.AppMod.A && isQR) || force)
					{
						if(!force)
						{
							lastinfo = code;
						}
						info = DateTime.Now +"\n" +code;				
						UnityEngine.Debug.LogWarning("Push : " + info);
						
						if(!isQR)
						{
							
							if((mStaticVar.NowScanMod == mStaticVar.ScanMod.All)|| mStaticVar.NowScanMod == mStaticVar.ScanMod.BarOnly)
							{
								AudioControl.I.mPlayOneShot(AudioControl.I.ding_BAR);
								AppMan.I.LoadAsset("barcode" ,code,(int)TargetEntry.Enter_Scan);
							}else{
								waitdecode();
							}
							
						}
						else 
						{
							bool provideAudio = true;
							if((mStaticVar.NowScanMod == mStaticVar.ScanMod.All)|| mStaticVar.NowScanMod == mStaticVar.ScanMod.QROnly)
							{
								if(code.StartsWith("http"))
								{
									UniWebViewMessage message = new UniWebViewMessage(code);
									
									bool isAsset = false;
									
									if(message.args.ContainsKey("xadd")&& message.args["xadd"] == "1" )
									{
										AppMan.I.addObj = true;
									}else
									{
										AppMan.I.addObj = false;
									}
									if(message.args.ContainsKey("xname"))
									{
										AppMan.I.LoadAsset("qrcode" ,message.args["xname"],(int)TargetEntry.Enter_Scan);							
										isAsset = true;
									}
									else if(message.args.ContainsKey("xhash"))
									{
										AppMan.I.LoadAsset("hash" ,message.args["xhash"],(int)TargetEntry.Enter_Scan);							
										isAsset = true;
									}
									else if(message.args.ContainsKey("xdex"))
									{
										AppMan.I.LoadAsset("dex" ,message.args["xdex"],(int)TargetEntry.Enter_Scan);							
										isAsset = true;
									}								
									if(message.args.ContainsKey("xorient"))
									{
										ScreenOrientation so = StringHelper.OrientFromString(message.args["xorient"]);
										if(so != ScreenOrientation.Unknown)
										{
											// Orientation is locked only when xorient names a
											// known orientation.
											ScreenOrientControl.I.LockOrientTo(so);
										}
									}
									
									hasLoadAsset = isAsset;
									
									if(isAsset)
									{
										// With an asset loaded, the page opens only if xopen is
										// present and not "0".
										if (message.args.ContainsKey ("xopen") && message.args ["xopen"] != "0") {
											UniWebControl.I.OpenArgsWeb (code);
										}
									}else if(!message.args.ContainsKey("xignore"))
									{
										// A URL with no asset key opens as a web page unless it
										// has xignore.
										UniWebControl.I.OpenArgsWeb(code);
									}else if(!force)
									{
										Debug.LogError("被忽略的网页二维码");
										provideAudio = false;
									}
									
								}else{
									
									// A plain-text code such as "xhash=42" splits into
									// ["xhash","42"]. Dropping the first character gives the type
									// "hash", the same as the URL branch. xname maps to "qrcode"
									// instead. Only the text up to a second '=' is used as the
									// value.
									string xname = "xname";
									string xhash = "xhash";
									string xdex = "xdex";
									
									
									if (code.IndexOf("=") > -1) {
										
										if (code.IndexOf(xname) > -1 || code.IndexOf(xhash) > -1 || code.IndexOf(xdex) > -1) {
											
											AppMan.I.addObj = false;
											
											string[] parts = code.Split (new char[]{'='});
											hasLoadAsset = true;
											if (parts [0] == "xname") {
												AppMan.I.LoadAsset("qrcode" ,parts[1],(int)TargetEntry.Enter_Scan);
											}else
											{
												AppMan.I.LoadAsset("" + parts [0].Substring (1, parts [0].Length - 1),parts[1],(int)TargetEntry.Enter_Scan);
											}
											Debug.LogError ("二维码加载" + "  " + parts [0].Substring (1, parts [0].Length - 1) + "=" + parts [1]);
										}
									}else if(!force)
									{
										Debug.LogError("被忽略的二维码");
										provideAudio = false;
									}
									
								}
							}else{
								
								// A QR code is passed over in BarOnly mode, and no sound plays.
								waitdecode();
								provideAudio = false;
							}
							// The QR sound plays for every handled, non-forced QR code except
							// those logged as ignored.
							if(provideAudio && !force)
							AudioControl.I.mPlayOneShot(AudioControl.I.ding_QR);						
						}
					}
				}
			}
			
			/// <summary>
			/// Lets the same code be acted on again by resetting the duplicate check and the asset
			/// flag.
			/// </summary>
			public void SetpushEnabled()
			{
				lastinfo = "x";
				hasLoadAsset = false;
			}
			
			/// <summary>
			/// This is the only place isDecoding is cleared, so a new frame is decoded no sooner
			/// than 1.8 s after the previous result.
			/// </summary>
			IEnumerator IEwaitdecode()
			{
				yield return new WaitForSeconds(1.8f);
				isDecoding = false;
			}
			/// <summary>
			/// Lets the Loom callbacks and branches in Scaned start the cooldown coroutine.
			/// </summary>
			void waitdecode()
			{
				StartCoroutine(IEwaitdecode());
			}
		}
