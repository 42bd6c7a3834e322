/*
 * Reads a bundle's JSON attributes into typed settings: an optional companion script name and
 * version, an extend flag, a nine-number location, a full-view app mode, three camera configs and
 * a map from int to view mode. The L and P camera configs start from clones of the defaults on
 * CameraModControl.I, and only the positions the JSON array supplies overwrite them. The PP config
 * is either set entirely from a three-number array or cloned from its default. All reading happens
 * once, in the constructor, and every property except lcameraconfig has a private setter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Boomlagoon.JSON;
using ZENLALIO.Utils;

namespace ZENLALIO.VO.Attributes
{
    public class BundleAttributes : AssetAttributes
    {
        public string scriptName {get; private set;}
        public int scriptVersion {get;private set;}
        public bool extend {get; private set;}
        public euTransfInfo location {get; private set;}
        public mStaticVar.AppMod FullViewMod {get; private set;}
        public LcameraConfig lcameraconfig {get; set;}
        public PcameraConfig pcameraconfig {get; private set;}
        public PcameraPosConfig pposconfig {get; private set;}
        public Dictionary<int,mStaticVar.AppMod> viewMode {get; private set;}
        //---
        public BundleAttributes(JSONObject json) : base(json) {
            scriptName = null;
            // -1 stands for "no script version" when "scriptv" is absent.
            scriptVersion = -1;
            if(json.ContainsKey("scriptname")) {
                scriptName = json.GetString("scriptname");
                // A non-empty script name must be a bare file name, because BundleAsset later
                // substitutes it into a cache path and a URL. A name with a directory part, a
                // backslash, or equal to "." or ".." throws ArgumentException; for example
                // "a/b.dll" fails because Path.GetFileName returns "b.dll".
                if(!string.IsNullOrEmpty(scriptName) && (scriptName != Path.GetFileName(scriptName) || scriptName.IndexOf('\\') >= 0 || scriptName == "." || scriptName == "..")) {
                    throw new ArgumentException("Invalid script file name: " + scriptName);
                }
            }
            if(json.ContainsKey("scriptv")) {
                scriptVersion = (int)json.GetNumber("scriptv");
            }
            // extend is true unless "ex" is present and says otherwise.
            if(json.ContainsKey("ex")) {
                extend = json.GetBoolean("ex");
            }
            else {
                extend = true;
            }
            // location is set only from an array of exactly nine numbers; any other length, or a
            // missing key, leaves it null.
            if(json.ContainsKey("location") && json.GetArray("location").Length == 9) {
                var v = json.GetArray("location");
                location = new euTransfInfo(new float[]{(float)v[0].Number,(float)v[1].Number,(float)v[2].Number,(float)v[3].Number,(float)v[4].Number,(float)v[5].Number,(float)v[6].Number,(float)v[7].Number,(float)v[8].Number});
            }
            else {
                location = null;
            }
            // Only a string that maps to AppMod.P selects P; every other value, and a missing key,
            // gives PP.
            if(json.ContainsKey("fv")) {
                var apmod = StringHelper.AppModFromString(json.GetString("fv"));
                if(apmod == mStaticVar.AppMod.P) {
                    FullViewMod = mStaticVar.AppMod.P;
                }
                else {
                    FullViewMod = mStaticVar.AppMod.PP;
                }
            }
            else {
                FullViewMod = mStaticVar.AppMod.PP;
            }
            lcameraconfig = new LcameraConfig();
            // "L" is read by position: 0–2 root position, 3 mindis, 4 distance, 5 maxdis, 6
            // enablePan, 7 minRotX, 8 RotX, 9 maxRotX. Each guard requires Length to exceed the
            // highest index it reads, so a shorter array keeps the cloned default for the rest.
            // For example, a 5-element array sets only RootPos, mindis and distance.
            if(json.ContainsKey("L")) {
                var v = json.GetArray("L");
                lcameraconfig = CameraModControl.I.def3DLconfig.Clone();
                if(v.Length>2) {
                    lcameraconfig.RootPos = new UnityEngine.Vector3((float)v[0].Number,(float)v[1].Number,(float)v[2].Number);
                }
                if(v.Length>3) {
                    lcameraconfig.mindis = (float)v[3].Number;
                }
                if(v.Length>4) {
                    lcameraconfig.distance = (float)v[4].Number;
                }
                if(v.Length>5) {
                    lcameraconfig.maxdis = (float)v[5].Number;
                }
                if(v.Length>6) {
                    lcameraconfig.enablePan = v[6].Boolean;
                }
                if(v.Length>7) {
                    lcameraconfig.minRotX = (float)v[7].Number;
                }
                if(v.Length>8) {
                    lcameraconfig.RotX = (float)v[8].Number;
                }
                if(v.Length>9) {
                    lcameraconfig.maxRotX = (float)v[9].Number;
                }
            }
            else {
                lcameraconfig = CameraModControl.I.def3DLconfig.Clone();
            }

            pcameraconfig = new PcameraConfig();
            // "P" uses the same positional scheme: 0–2 root position, 3 enalbemove, 4
            // enablerotate, 5 speed. For example, a 4-element array sets only RootPos and
            // enalbemove on the cloned default.
            if(json.ContainsKey("P")) {
                pcameraconfig = CameraModControl.I.defPconfig.Clone();
                var v = json.GetArray("P");
                if(v.Length>2) {
                    pcameraconfig.RootPos = new UnityEngine.Vector3((float)v[0].Number,(float)v[1].Number,(float)v[2].Number);
                }
                if(v.Length>3) {
                    pcameraconfig.enalbemove = v[3].Boolean;
                }
                if(v.Length>4) {
                    pcameraconfig.enablerotate = v[4].Boolean;
                }
                if(v.Length>5) {
                    pcameraconfig.speed = (float)v[5].Number;
                }
            }
            else {
                pcameraconfig = CameraModControl.I.defPconfig.Clone();
            }

            pposconfig = new PcameraPosConfig();
            // "PP" is used only when it has exactly three numbers, in the order ScaleDown,
            // scalevalue, ScaleUp. Any other length, or a missing key, clones the default instead;
            // values are never merged partly.
            if(json.ContainsKey("PP") && json.GetArray("PP").Length == 3) {
                var v = json.GetArray("PP");
                pposconfig.ScaleDown = (float)v[0].Number;
                pposconfig.scalevalue = (float)v[1].Number;
                pposconfig.ScaleUp = (float)v[2].Number;
            }
            else {
                pposconfig = CameraModControl.I.defPPosconfig.Clone();
            }
            viewMode = new Dictionary<int, mStaticVar.AppMod>();
            // Each key of the "viewmode" object is converted to an int. A non-numeric key makes
            // Convert.ToInt32 throw. Keys that convert to the same number, such as "1" and "01",
            // make Dictionary.Add throw on the second one.
            if(json.ContainsKey("viewmode")) {
                var v = json.GetObject("viewmode");
                foreach (var m in v)
                {
                    viewMode.Add(Convert.ToInt32(m.Key), StringHelper.AppModFromString(m.Value.Str));
                }
            }
        }
    }
}
