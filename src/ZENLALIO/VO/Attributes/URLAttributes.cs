/*
 * Extends WebAttributes with the url itself and with url-prefixed copies of its settings, read
 * again from the same JSON keys. The base constructor has already read "rect", "scale", "toolbar"
 * and "lasttime" into rect, scalable, showtoolbar and lasttime. This constructor reads them a
 * second time into urlrect, urlscalable, urlshowtoolbar and urllasttime.
 */
using System;
using System.Text;
using UnityEngine;
using Boomlagoon.JSON;


namespace ZENLALIO.VO.Attributes
{
    /// <summary>
    /// Url attributes.
    /// </summary>
    public class URLAttributes : WebAttributes
    {
        public string url { get; private set; }
        public Rect urlrect{ get; private set; }
        public bool urlscalable {get;private set;}
        public float urllasttime {get; private set;}
        public bool urlshowtoolbar{ get; private set; }
        public URLAttributes(JSONObject json) : base(json)
        {
            if(json.ContainsKey("url")) {
                // Backslashes are stripped before the emptiness check, so a value made only of
                // backslashes leaves url null.
                if(json.GetString("url").Replace("\\",string.Empty) != string.Empty) {
                    url = json.GetString("url").Replace("\\",string.Empty);
                }
                else {
                    url = null;
                }
            }
            else {
                url = null;
            }
            urlrect = new Rect();
            if (json.ContainsKey("rect")) {
                var arr = json.GetArray("rect");
                // The array order is x, y, width, height, as UnityEngine.Rect's constructor takes
                // them.
                urlrect = new Rect((float)arr[0].Number, (float)arr[1].Number, (float)arr[2].Number, (float)arr[3].Number);
            }


            // Unlike the base scalable, which stays false when "scale" is missing, urlscalable
            // defaults to true.
            if (json.ContainsKey("scale")) {
                urlscalable = json.GetBoolean("scale");
            }
            else {
                urlscalable = true;
            }
			if(json.ContainsKey("lasttime")) {
				urllasttime = (float)json.GetNumber("lasttime");
			}
			else {
				// -1 means no "lasttime" was given, matching the base lasttime.
				urllasttime = -1;
			}
            if(json.ContainsKey("toolbar")) {
                urlshowtoolbar = json.GetBoolean("toolbar");
            }
            else {
                urlshowtoolbar = true;
            }
        }
    }
}
