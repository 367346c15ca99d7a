/*
 * Record of one named setting with its value stored as text.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public class SettingInfo
    {
        public long Id { get; set; }
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
    }
}
