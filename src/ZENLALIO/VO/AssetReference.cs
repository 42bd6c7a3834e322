/*
 * A SimpleSQL table row, keyed by path, that holds a count and a version. The full constructor
 * sets all three values, with the version defaulting to -1 rather than the column default of 0.
 */
using SimpleSQL;

namespace ZENLALIO.VO
{
    public class AssetReference
    {
        public AssetReference()
        {
        }

        public AssetReference(string path = null, int count = 0, int version = -1)
        {
            this.path = path;
            this.count = count;
            this.version = version;
        }

        [PrimaryKey]
        public string path { get; set; }

        [MaxLength(6)]
        [Default(0)]
        [NotNull]
        public int version { get; set; }

        [MaxLength(6)]
        [Default(0)]
        public int count { get; set; }
    }
}
