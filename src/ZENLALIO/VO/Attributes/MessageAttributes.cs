/*
 * Builds the settings for an on-screen message, either from JSON or directly from a string. From
 * JSON, the text comes from "message", or is Base64-decoded from "message64" when "message" is
 * absent or empty. Backslashes are stripped from the link, and the two colours come from optional
 * RGB or RGBA arrays. Colours default to translucent black for the background and translucent
 * white for the text, and lasttime defaults to 4.
 */
using System;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;
using ZENLALIO.Utils;

namespace ZENLALIO.VO.Attributes
{
    public class MessageAttributes : AssetAttributes
    {
        public string message { get; private set; }
        public string link { get; private set; }
        public Color bgcolor { get; private set; }
        public Color color { get; private set; }
		public float lasttime { get; private set; }

        public MessageAttributes(JSONObject json) : base(json)
        {
            // Plain "message" wins; "message64" is read only when "message" is missing, null or
            // empty.
            if (json.ContainsKey("message") && json.GetString("message") != null && json.GetString("message") != string.Empty) {
                message = json.GetString("message");
                if(message == string.Empty) {
                    message = null;
                }
            }
            else if(json.ContainsKey("message64")) {
                // In this constructor an empty decoded text is turned into null, so the text is
                // either non-empty or null.
                message = StringHelper.DecodeBase64(json.GetString("message64"));
                if(message == string.Empty) {
                    message = null;
                }
            }
            else {
                message = null;
            }

            if(json.ContainsKey("link")) {
                // Every backslash is removed, so "a\/b" becomes "a/b"; a link that ends up empty
                // is stored as null.
                link = json.GetString("link").Replace("\\",string.Empty);
                if(link == string.Empty) {
                    link = null;
                }
            }
            else {
                link = null;
            }

            if(json.ContainsKey("bgcolor")) {
                var v = json.GetArray("bgcolor");
                // Three elements get alpha 0.7 and four give an explicit alpha. Any other length
                // falls back to the same default as a missing key; for example, [1,0,0] gives
                // Color(1,0,0,0.7).
                if(v.Length == 3) {
                    bgcolor = new Color((float)v[0].Number,(float)v[1].Number,(float)v[2].Number,0.7f);
                }
                else if(v.Length == 4) {
                    bgcolor = new Color((float)v[0].Number,(float)v[1].Number,(float)v[2].Number,(float)v[3].Number);
                }
                else {
                    bgcolor = new Color(0,0,0,0.7f);
                }
            }
            else {
                bgcolor = new Color(0,0,0,0.7f);
            }
            if(json.ContainsKey("color")) {
                var v = json.GetArray("color");
                if(v.Length == 3) {
                    color = new Color((float)v[0].Number,(float)v[1].Number,(float)v[2].Number,0.7f);
                }
                else if(v.Length == 4) {
                    color = new Color((float)v[0].Number,(float)v[1].Number,(float)v[2].Number,(float)v[3].Number);
                }
                else {
                    color = new Color(1,1,1,0.7f);
                }
            }
            else {
                color = new Color(1,1,1,0.7f);
            }
            if(json.ContainsKey("lasttime")) {
                lasttime = (float)json.GetNumber("lasttime");
            }
            else {
                lasttime = 4.0f;
            }
        }
        /// <summary>
        /// Builds a message without JSON: Json is null, lasttime defaults to 2.4 instead of 4, and
        /// the colours match the JSON defaults.
        /// </summary>
        public MessageAttributes(string str,float t = 2.4f,string lk = null) : base(null) {
            message = str;
            lasttime = t;
            link = lk;
            bgcolor = new Color(0,0,0,0.7f);
            color = new Color(1,1,1,0.7f);
        }
    }
}
