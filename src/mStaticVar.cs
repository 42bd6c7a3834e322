/*
 * Holds application-wide state as public static fields that any script reads and writes directly.
 * This includes the current and previous AppMod, tracking state, camera configs, photo bytes, the
 * web assets and assorted flags. The enums name the app modes, events, tracking kinds and scan
 * types. The lists sort AppMod values into action, camera-enabled and sound-enabled groups.
 * FirstLoadDex is kept in PlayerPrefs; every other field starts from its initializer on each
 * launch.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using ZENLALIO.VO;

/// <summary>
/// 全局静态变量类 V2
/// </summary>


public class mStaticVar{

    public enum ARObjectKind
    {
        bundle3D = 0,
        bundleMovie = 1,
        fullmovie = 2,
        nullM = 3
    }

    /// <summary>
    /// nullM marks "no mode yet" and is the starting value of LastAppMod and NowAppMod.
    /// </summary>
    public enum AppMod
    {
        A ,
        TT,
        L ,
        P ,
        PP ,
		Init,
		MainMenu,
		Scan,
        FullMoive,
        FullWeb,
        
        nullM
    }

    /// <summary>
    /// Only All has an explicit value; the rest count up from it, so inserting a member shifts the
    /// integer value of every later one.
    /// </summary>
    public enum EUACTION{
        All = 0,
        CloudTrackingFound ,
        CloudTrackingLost ,
		CloudExtendTrackingLost,
        FrameMarkerTrackingFound,
        FrameMarkerTrackingLost,
        ChangedToL,
        ChangedToP,
        ChangedToA,
        ChanagedToPP,
        ChangeedToScan,
        ChangedToFullMovie,
        ChangedToMainMenu,
        ChangedToFullWeb,
        ChangedToTT,
        TakingPhoto,
        TakePhotoDone,
        SavePhotoDone,
        FullMovieShutDown,
        TapFocus,
        TurnFrontCamera,
        TurnBackCamera,
        EspaceClick,
        EspaceAppQuit,
        ToScanALl,
        ToScanQROnly,
        ToScanBarOnly,
        ToScanPicOnly,
        WebClose,
        WebPause,
        LongTapPPObj,
        LongTapPos,
		LoadUIDone
    }



    public enum TrackingMod
    {
        Cloud,
        FrameMarker,
        PreDefined,
        UserDefind,
        none
    }
    //these are static variables 
    public static ScreenOrientation NowOritation = ScreenOrientation.AutoRotation;

	public static bool IsInternet = false;

    public static AppMod LastAppMod = AppMod.nullM;
    public static AppMod NowAppMod = AppMod.nullM;
    /// <summary>
    /// Defaults to Scan; ScanButtonAction treats Scan, A and TT all as Scan.
    /// </summary>
    public static AppMod ActionMod = AppMod.Scan;
    public static LcameraConfig nowLcamConfig;
    public static PcameraConfig nowPcamConfig;
    public static PcameraPosConfig nowPcamPosConfig;



    public static List<Transform> Now3DActionObjsList = new List<Transform>();

    public static Transform Now3dActionObj;
	public static euTransfInfo Now3dActionObjLocation;


    //Temp location store for perch mode
	public static Vector3 TempPPPosition = new Vector3(0,0,0);
	public static bool LoadToTempPPPosition = false ;
    public static int LightCount = 0;
    public static bool isARobjectOn = false;



    public static ARObjectKind NowARObjKind = ARObjectKind.nullM ;

	//photo Actions

	public static byte[] NowRetexbyte;
	public static byte[] NowPhotobyte;


	//download
	public static string FirstLoadDex
	{
		get
		{
			// Returns an empty string when the key has never been written, never null.
			if( PlayerPrefs.HasKey("FirstLoadDex")){
				return PlayerPrefs.GetString("FirstLoadDex");
			}else{
				return string.Empty;
			}
		}
		set
		{
			PlayerPrefs.SetString("FirstLoadDex" , value);
		}
	}


	public static bool IsWebBack = false;

	public static AppMod tempWebLoadMod = AppMod.nullM;
    /// <summary>
    /// TT appears only in the sound list, and Scan only in the camera list. These are shared
    /// mutable lists, so any change made to them is seen by every reader.
    /// </summary>
    public static List<AppMod > ActionModList = new List<AppMod>(){

        AppMod.P , AppMod.PP  , AppMod.L , AppMod.A
    };

    public static List<AppMod> CameraEnableModList = new List<AppMod>()
    {
        AppMod.P , AppMod.PP  , AppMod.L , AppMod.A ,AppMod.Scan
    };

    public static List<AppMod > SoundEnableModList = new List<AppMod>(){
        
        AppMod.P , AppMod.PP  , AppMod.L , AppMod.A , AppMod.TT ,AppMod.FullMoive
    };



    //Web Config
	public static WebAsset NowWebAsset = null;
	public static WebAsset LastWebAsset = null;



    //Vuforia Tracking 

    public static bool IsTracking = false;
    public static TrackingMod NowTrackingMod = TrackingMod.none;

    //Thesse static variabls are for changing mods  first loaded?
    public static bool FirstLoadLcamera = true ;
    public static bool FirstLoadPcamera = true  ;
    public static bool FirstLoadPPosCamera = true;

    public static string SystemMessagePath;

    /// <summary>
    /// SwitchToFullViewButtonAction picks P only for P and PP for every other value.
    /// </summary>
    public static AppMod NowFullViewMod = AppMod.PP;
    public static string NowAppDownloadUrl = string.Empty;

	//setting screen parameters
	public static ScanMod NowScanMod = ScanMod.All;
	public enum ScanMod
	{
		All,
		PicOnly,
		QROnly,
		BarOnly
	}
}
