/*
 * Reads a movie's playback settings from JSON: the integers screenmod, loop and playmod, the
 * soundmacth flag, a nine-number bounds value and a two-number size. A missing integer or flag key
 * keeps the C# default of 0 or false, and a missing "size" leaves size at Vector2.zero. Only
 * bounds has an explicit fallback.
 */
using Boomlagoon.JSON;
using UnityEngine;

namespace ZENLALIO.VO.Attributes
{
    public class MovieAttributes : AssetAttributes
    {
        public int screenmod {get;private set;}
        public int loop {get;private set;}
        public bool soundmacth {get;private set;}
        public int playmod {get;private set;}
        public euTransfInfo bounds {get;private set;}
        public Vector2 size {get;private set;}
        public MovieAttributes(JSONObject json) :base(json) {
            if (json.ContainsKey("screenmod")) {
                screenmod = (int)json.GetNumber("screenmod");
            }
            if (json.ContainsKey("loop")) {
                loop = (int)json.GetNumber("loop");
            }
            if (json.ContainsKey("soundmacth")) {
                soundmacth = json.GetBoolean("soundmacth");
            }
            if (json.ContainsKey("playmod")) {
                playmod = (int)json.GetNumber("playmod");
            }
            // When the array is missing or is not exactly nine long, bounds uses zeros for the
            // first six values and ones for the last three.
            if(json.ContainsKey("bounds") && json.GetArray("bounds").Length == 9) {
                var v = json.GetArray("bounds");
                bounds = new euTransfInfo(new float[]{(float)v[0].Number,(float)v[1].Number,(float)v[2].Number,(float)v[3].Number,(float)v[4].Number,(float)v[5].Number,(float)v[6].Number,(float)v[7].Number,(float)v[8].Number});
            }
            else {
                bounds = new euTransfInfo(new float[]{0f,0f,0f,0f,0f,0f,1f,1f,1f});
            }
            if (json.ContainsKey("size")) {
                var arr = json.GetArray("size");
                size = new Vector2((float)arr[0].Number,(float)arr[1].Number);
            }
        }
            
    }
}
