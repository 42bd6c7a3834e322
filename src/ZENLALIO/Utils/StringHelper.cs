using System;
using System.Text;
using UnityEngine;
using Boomlagoon.JSON;
using ZENLALIO.DataBase;

namespace ZENLALIO.Utils
{
	public static class StringHelper
	{
		/// <summary>
		/// Appends the platform flag the gateway keys apps by: "_i" on iOS, "_a" otherwise
		/// ("demo" gives "demo_a"; an empty name gives the flag alone, sent as iora).
		/// </summary>
		public static string AddPlatformFlag(string name)
		{
			return name + (Application.platform == RuntimePlatform.IPhonePlayer ? "_i" : "_a");
		}

		/// <summary>
		/// The argument object a page function gets for a URL: {"url":"..."}.
		/// </summary>
		public static string GetWebObject(string url)
		{
			JSONObject o = new JSONObject();
			o.Add("url", new JSONValue(url));
			return o.ToString();
		}

		/// <summary>
		/// An AppMod by name or number, ignoring case; nullM when unknown.
		/// </summary>
		public static mStaticVar.AppMod AppModFromString(string s)
		{
			mStaticVar.AppMod m;
			if (Enum.TryParse(s, true, out m) && Enum.IsDefined(typeof(mStaticVar.AppMod), m)) {
				return m;
			}
			return mStaticVar.AppMod.nullM;
		}

		/// <summary>
		/// The page's orientation codes: 0 portrait, 1 upside down, 2 left, 3 right, 4 not locked
		/// (auto rotation). Unknown when not recognised.
		/// </summary>
		public static ScreenOrientation OrientFromString(string s)
		{
			switch (s) {
				case "0": return ScreenOrientation.Portrait;
				case "1": return ScreenOrientation.PortraitUpsideDown;
				case "2": return ScreenOrientation.LandscapeLeft;
				case "3": return ScreenOrientation.LandscapeRight;
				case "4": return ScreenOrientation.AutoRotation;
			}
			return ScreenOrientation.Unknown;
		}

		public static string EncodeBase64(string s)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
		}

		/// <summary>
		/// Text that is not Base64 decodes to string.Empty.
		/// </summary>
		public static string DecodeBase64(string s)
		{
			try {
				return Encoding.UTF8.GetString(Convert.FromBase64String(s));
			} catch (FormatException) {
				return string.Empty;
			}
		}

		/// <summary>
		/// Who is asking, for web pages opened by URL: user id, phone, app name and id, platform.
		/// </summary>
		public static string GetUserIDJsonInfo()
		{
			return UserInfo().ToString();
		}

		/// <summary>
		/// The user info plus the app version and open count, for the page's DeviceInfoInit.
		/// </summary>
		public static string GetDeviceJsonInfo()
		{
			JSONObject o = UserInfo();
			o.Add("appver", new JSONValue(AppMan.I.ThisVersion));
			o.Add("opencount", new JSONValue(DB.appConfig.opencount));
			return o.ToString();
		}

		static JSONObject UserInfo()
		{
			JSONObject o = new JSONObject();
			o.Add("userid", new JSONValue(UserActionControl.UserID));
			o.Add("phone", new JSONValue(UserActionControl.UserPhoneNum));
			o.Add("appname", new JSONValue(DB.appConfig.PublicAPPName));
			o.Add("appid", new JSONValue(DB.appConfig.appid));
			o.Add("iora", new JSONValue(AddPlatformFlag(string.Empty)));
			return o;
		}

		/// <summary>
		/// A page's text argument as the value SendMessage passes: an int, a float, a bool, or the
		/// text itself.
		/// </summary>
		public static object TryGetValue(string s)
		{
			int i;
			float f;
			bool b;
			if (int.TryParse(s, out i)) {
				return i;
			}
			if (float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) {
				return f;
			}
			if (bool.TryParse(s, out b)) {
				return b;
			}
			return s;
		}

		static readonly System.Random random = new System.Random();

		/// <summary>
		/// Letters and digits, length characters long.
		/// </summary>
		public static string GetRandomString(int length)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			StringBuilder sb = new StringBuilder(length);
			for (int i = 0; i < length; i++) {
				sb.Append(chars[random.Next(chars.Length)]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The current time down to milliseconds as one number, e.g. 20240131235959123, so photo
		/// file names sort by time.
		/// </summary>
		public static string GetLongPhotoNum()
		{
			return DateTime.Now.ToString("yyyyMMddHHmmssfff");
		}
	}
}
