using UnityEngine;

public class UserActionControl : MonoBehaviour {

    private static UserActionControl instance;
    public static UserActionControl I{
        get { return instance; }
    }

	private void Awake () {
        instance = this;
	}

    //使用用户的自定义参数
    public static string UserPhoneNum
    {
        get {
            if (PlayerPrefs.HasKey("UserPhoneNum")) return PlayerPrefs.GetString("UserPhoneNum");
            return "null";
        }
        set{PlayerPrefs.SetString("UserPhoneNum", value);}
    }

    public static string UserID
    {
        get
        {
            if (PlayerPrefs.HasKey("UserID")) return PlayerPrefs.GetString("UserID");
            return "null";
        }
        set { PlayerPrefs.SetString("UserID", value); }
    }
}
