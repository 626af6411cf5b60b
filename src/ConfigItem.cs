/*
 * Six integer counts held as plain settable properties, with no logic or validation.
 */
namespace EBOX
{
    public class ConfigItem
    {
        public int nWCOMNum { get; set; }
        public int nWNetNum { get; set; }
        public int nWLocalNum { get; set; }
        public int nRCOMNum { get; set; }
        public int nRNetNum { get; set; }
        public int nRLocalNum { get; set; }
    }
}
