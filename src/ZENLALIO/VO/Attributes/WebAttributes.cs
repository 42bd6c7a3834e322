/*
 * Reads display settings for a web view from JSON: a four-number rect, flags for scaling, toolbar
 * and autostart, and a lasttime value. When a key is missing, toolbar and autostart default to
 * true, scalable stays false, lasttime is -1 and rect is an all-zero Rect.
 */
using UnityEngine;
using Boomlagoon.JSON;

namespace ZENLALIO.VO.Attributes
{
    public class WebAttributes : AssetAttributes
    {
        public Rect rect{ get; private set; }
        public bool scalable {get;private set;}
        public bool autostart{ get; private set; }
        public bool showtoolbar{ get; private set; }
        public float lasttime {get; private set;}

        public WebAttributes(JSONObject json) : base(json)
        {
            
            rect = new Rect();
            if (json.ContainsKey("rect")) {
                var arr = json.GetArray("rect");
                // The array order is x, y, width, height, as UnityEngine.Rect's constructor takes
                // them.
                rect = new Rect((float)arr[0].Number, (float)arr[1].Number, (float)arr[2].Number, (float)arr[3].Number);
            }
            if (json.ContainsKey("scale")) {
                scalable = json.GetBoolean("scale");
            }
            if(json.ContainsKey("toolbar")) {
                showtoolbar = json.GetBoolean("toolbar");
            }
            else {
                showtoolbar = true;
            }
			if(json.ContainsKey("lasttime")) {
				lasttime = (float)json.GetNumber("lasttime");
			}
			else {
				lasttime = -1;
			}
            if(json.ContainsKey("autostart")) {
                autostart = json.GetBoolean("autostart");
            }
            else {
                autostart = true;
            }
        }

    }
}
