/*
 * Abstract base that keeps the raw JSON object each attribute subclass reads its values from.
 */
using Boomlagoon.JSON;

namespace  ZENLALIO.VO.Attributes
{
    public abstract class AssetAttributes
    {
        public AssetAttributes (JSONObject json)
        {
            this.Json = json;
        }

        public JSONObject Json { get; protected set; }
    }
}
