/*
 * Wraps a single master key string in an object.
 */
namespace Zallevan.BaseCores.Commons
{
    public class ExportMasterKey
    {
        public string MasterKey { get; set; }
    }
}
