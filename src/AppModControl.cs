/*
 * Moves the app between modes kept in mStaticVar (NowAppMod, LastAppMod, ActionMod) and drives
 * sound, camera, Vuforia enablement, UI and action events to match. ChangeAppModTo first calls
 * ChangeAppModMark, which applies sound, camera and interface updates on every call but records
 * the mode only when it is new and not blocked. ChangeAppModTo then runs its per-mode switch only
 * when that call returns true or ForceChange is set. Entering Scan schedules BackToMain after 50
 * seconds. Other classes reach the component through the static I, which Awake sets.
 */
using UnityEngine;
using System;
using System.Linq;
using ZENLALIO;

public class AppModControl : MonoBehaviour
{
	private static AppModControl instance;
	public static AppModControl I
	{
		get {return instance;}
	}
	
	
	void Awake()
	{
		instance = this;
	}
	
	#region ACTION


	/// <summary>
	/// Because ignore is true, the switch in ChangeAppModTo is skipped; only the sound, camera and
	/// interface updates of ChangeAppModMark run again.
	/// </summary>
	public void ResetAppMod()
	{
		ChangeAppModTo(mStaticVar.NowAppMod,true);
	}
	
	/// <summary>
	/// Scheduled by ChangeAppModMark 50 seconds after entering Scan and cancelled by its next call.
	/// When it fires, an online app asks euUIControl, if present, to handle the scan timeout, and
	/// an offline app posts the Scantimeout system message.
	/// </summary>
	void BackToMain()
	{
		if(mStaticVar.IsInternet){
			if(euUIControl.I != null)
				euUIControl.I.ScanTimeOut();
		}else{
			MessagePostControl.I.PostSystemMessage("Scantimeout");
		} 
	}
	
	/// <summary>
	/// Counts hint displays per mode and per AppMan.I.ThisVersion in PlayerPrefs, creating the
	/// three counters at 0 on first use. For PP, P or A it posts the matching info message only
	/// while that counter is below 4, raising the counter first, so each hint shows at most four
	/// times per version. Example: a stored 3 becomes 4 and the message posts; the next call sees 4
	/// and posts nothing. Any other mode only creates the counters.
	/// </summary>
	private void MessageInfo(mStaticVar.AppMod appmod)
	{
		if(!PlayerPrefs.HasKey("PP"+AppMan.I.ThisVersion))
		{
			PlayerPrefs.SetInt("PP"+AppMan.I.ThisVersion,0);				
		}
		
		if(!PlayerPrefs.HasKey("A"+AppMan.I.ThisVersion))
		{
			PlayerPrefs.SetInt("A"+AppMan.I.ThisVersion,0);				
		}
		
		if(!PlayerPrefs.HasKey("P"+AppMan.I.ThisVersion))
		{
			PlayerPrefs.SetInt("P"+AppMan.I.ThisVersion,0);				
		}
		
		if(appmod == mStaticVar.AppMod.PP && PlayerPrefs.GetInt("PP"+AppMan.I.ThisVersion) < 4)
		{
			PlayerPrefs.SetInt("PP"+AppMan.I.ThisVersion,PlayerPrefs.GetInt("PP"+AppMan.I.ThisVersion)+1);
			MessagePostControl.I.PostSystemMessage("PPinfo");
		}
		
		
		if(appmod == mStaticVar.AppMod.P && PlayerPrefs.GetInt("P"+AppMan.I.ThisVersion) < 4)
		{
			PlayerPrefs.SetInt("P"+AppMan.I.ThisVersion,PlayerPrefs.GetInt("P"+AppMan.I.ThisVersion)+1);
			MessagePostControl.I.PostSystemMessage("Pinfo");
		}
		
		
		if(appmod == mStaticVar.AppMod.A && PlayerPrefs.GetInt("A"+AppMan.I.ThisVersion) < 4)
		{
			PlayerPrefs.SetInt("A"+AppMan.I.ThisVersion,PlayerPrefs.GetInt("A"+AppMan.I.ThisVersion)+1);
			MessagePostControl.I.PostSystemMessage("Ainfo");
		}
	}
	
	/// <summary>
	/// Applies the side effects common to every request and returns whether NowAppMod was actually
	/// changed; ChangeAppModTo uses that result to decide whether to run its per-mode switch.
	/// </summary>
	public bool ChangeAppModMark(mStaticVar.AppMod appmod, bool ignore = false)
	{
		// Clearing any pending Scan timeout here means leaving Scan stops the timer, and entering
		// Scan again restarts it at a full 50 seconds below.
		CancelInvoke("BackToMain");


		bool mark;

		bool dontChange = false;
		
		// Modes in SoundEnableModList call SoundVolTo toward 1 and all others toward 0, on every
		// call, whether or not the mode changes.
		if( mStaticVar.SoundEnableModList.Contains(appmod))
		{
			VolActionControl.I.SoundVolTo(1f,1.5f);
		}
		else
		{
			VolActionControl.I.SoundVolTo(0f,1.6f);
		}
		
		// While a target is tracked, a request for A leaves NowAppMod unchanged and sets
		// ActionMod to TT.
		if(mStaticVar.IsTracking && appmod == mStaticVar.AppMod.A)
		{
			dontChange = true;
			mStaticVar.ActionMod = mStaticVar.AppMod.TT;

		}
		
		// These camera and scan-button steps run even when the mode is not recorded below, so a
		// repeated or ignored request still resets the camera; A has no camera step here.
		if(appmod == mStaticVar.AppMod.Scan)
		{	
			Invoke("BackToMain",50f);	
			CameraModControl.I.ResetNowMod();
			ScanModControl.I.ShowScanChooseButtons();
		}
		else if(appmod == mStaticVar.AppMod.TT)
		{
			CameraModControl.I.ResetNowMod();
			CameraModControl.I.KillTween();			
		}	
		else if(appmod == mStaticVar.AppMod.P)
		{
			CameraModControl.I.ToPCamra();
		}
		else if(appmod == mStaticVar.AppMod.A)
		{
		}
		else if(appmod == mStaticVar.AppMod.PP)
		{
			CameraModControl.I.ToPPosCam(false);
		}
		
		// The mode is recorded only if it differs, ignore is false and it was not blocked above.
		// The result tells ChangeAppModTo whether to run its switch.
		if(!ignore && mStaticVar.NowAppMod != appmod && !dontChange)
		{
			mStaticVar.LastAppMod = mStaticVar.NowAppMod;			
			mStaticVar.NowAppMod = appmod;
			// ActionMod follows the new mode only for modes in ActionModList; other modes keep the
			// previous ActionMod.
			if(mStaticVar.ActionModList.Contains(appmod))
				mStaticVar.ActionMod = appmod;
				
			mark = true;
		}
		else
		{
			mark = false;
		}
		
		
		// Back-button visibility changes only while IsWebBack is false: Scan, TT and A during
		// tracking hide it, A without tracking and other action modes show it, and any remaining
		// mode leaves it as it was.
		if(!mStaticVar.IsWebBack)
		{
			if(appmod == mStaticVar.AppMod.Scan || appmod == mStaticVar.AppMod.TT)
			{
				if(euUIControl.I != null)
					euUIControl.I.HideBack();
			}
			
			else if(appmod == mStaticVar.AppMod.A && mStaticVar.IsTracking)
			{
				if(euUIControl.I != null)
					euUIControl.I.HideBack();
			}
			else if(appmod == mStaticVar.AppMod.A && !mStaticVar.IsTracking)
			{
				if(euUIControl.I != null)
					euUIControl.I.ShowBack();
			}
			else if(mStaticVar.ActionModList.Contains(appmod))
			{
				if(euUIControl.I != null)
					euUIControl.I.ShowBack();
			}
		}
		
		// This test reads NowAppMod, not the requested mode, so when a request was not recorded
		// the current mode decides. Example: NowAppMod is PP and A is requested while tracking;
		// NowAppMod stays PP, ShowToLcam runs and MessageInfo still counts the A hint.
		if(mStaticVar.NowAppMod == mStaticVar.AppMod.PP  || (mStaticVar.NowAppMod == mStaticVar.AppMod.P && mStaticVar.NowARObjKind == mStaticVar.ARObjectKind.bundle3D))
		{
			if(euUIControl.I != null)
				euUIControl.I.ShowToLcam();
			MessageInfo(appmod);			
		}		
		else if(mStaticVar.NowAppMod == mStaticVar.AppMod.A && mStaticVar.NowARObjKind == mStaticVar.ARObjectKind.bundle3D)
		{
			if(euUIControl.I != null)
				euUIControl.I.ShowToFullView();
			MessageInfo(appmod);				
		}
		else
		{
			if(euUIControl.I != null)
				euUIControl.I.HideSwitchMod();	
		}
		
		
		Debug.LogWarning("*******NowAppMod : "+mStaticVar.NowAppMod + "******LastAppMod : "+ mStaticVar.LastAppMod);
		Debug.LogWarning("****ActionMod : " + mStaticVar.ActionMod);
		
		return mark;
	}
	
	
	/// <summary>
	/// ForceChange runs the switch even when ChangeAppModMark recorded nothing, such as a repeat of
	/// the current mode; with ignore true and ForceChange false the switch is skipped.
	/// </summary>
	public void ChangeAppModTo(mStaticVar.AppMod appmod,bool ignore = false, bool ForceChange = false)
	{
		if(ChangeAppModMark(appmod,ignore) || ForceChange)
		{
			// Every switched mode starts with objects shown and scan buttons hidden; Scan and
			// MainMenu then override these below.
			ContentManager.I.ShowObject(true);
			ScanModControl.I.HideScanChooseButtons();

			switch(appmod)
			{
			
				//VIEW MODE
				case  mStaticVar.AppMod.A :
					// A request for A while tracking makes ChangeAppModMark return false, so
					// during tracking this case is reached only through ForceChange, and then only
					// the action event is raised.
					if(!mStaticVar.IsTracking)
					{
						mStaticVar.ActionMod = appmod;
							
						CameraModControl.I.ToLcamera();
						VuforiaActionControl.I.SetEnabledVuforia(0,1,2,1);	
					}
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToA);				
				break;
				//LARGE
				case  mStaticVar.AppMod.L :					
					VuforiaActionControl.I.SetEnabledVuforia(0,1,2,0);
					CameraModControl.I.ToLcamera();
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToL);							
				break;
				//CUBENO KOUNO
				case mStaticVar.AppMod.PP:
					VuforiaActionControl.I.SetEnabledVuforia(0,1,2,0);
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChanagedToPP);				

				break;
				
				case mStaticVar.AppMod.P:
					VuforiaActionControl.I.SetEnabledVuforia(0,1,2,0);				
					CameraModControl.I.ToPCamra();					
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToP);
				break;
				
				
				//FullMovie
				case mStaticVar.AppMod.FullMoive :
					VuforiaActionControl.I.SetEnabledVuforia(0,0,0,0);
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToFullMovie);										
				break;
				
				//FullWeb
				case  mStaticVar.AppMod.FullWeb :
					VuforiaActionControl.I.SetEnabledVuforia(0,1,2,0);
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToFullWeb);										
				break;
				
				
				//TrackingView
				case  mStaticVar.AppMod.TT :
					VuforiaActionControl.I.SetEnabledVuforia(0,1,0,1);	
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToTT);				
				break;
				
				//SCAN
				case  mStaticVar.AppMod.Scan :
					ScanModControl.I.ShowScanChooseButtons();
					// A different Vuforia setting is chosen when the UI has a scan entry and the
					// scan mode is BarOnly or QROnly.
					if(euUIControl.I != null && euUIControl.I.uidic.ContainsKey("scan")
						&& (mStaticVar.NowScanMod == mStaticVar.ScanMod.BarOnly || mStaticVar.NowScanMod == mStaticVar.ScanMod.QROnly))					
					{
                        VuforiaActionControl.I.SetEnabledVuforia(2, 1, 1, 1);
					}
					else
					{
						VuforiaActionControl.I.SetEnabledVuforia(1,1,1,1);
					}
					ContentManager.I.ShowObject(false);
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangeedToScan);
					if(euUIControl.I != null)
						euUIControl.I.HideMain();
					
				break;
				
				case mStaticVar.AppMod.Init :
					VuforiaActionControl.I.SetEnabledVuforia(1,0,0,0);
				break;
				

				
				//MenuView
				case  mStaticVar.AppMod.MainMenu :
					// Going to the main menu turns a TT action mode back to A and resets the
					// tracking mode to none.
					VuforiaActionControl.I.SetEnabledVuforia(0,0,2,0);
					if(mStaticVar.ActionMod == mStaticVar.AppMod.TT)
						mStaticVar.ActionMod = mStaticVar.AppMod.A;
					
					ContentManager.I.ShowObject(false);
					if(euUIControl.I != null)
						euUIControl.I.ShowMain();	

					mStaticVar.NowTrackingMod = mStaticVar.TrackingMod.none;
					EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToMainMenu);				

				break;

				
				// Modes without a case get only the shared steps above.
				default :
				break; 
			}
		}
	}
	
	#endregion
}
