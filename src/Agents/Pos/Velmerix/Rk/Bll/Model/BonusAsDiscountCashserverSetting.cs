/*
 * Holds three flags, one per mode name, and ToString renders them as a bracketed list of name:
 * value pairs that ends with a comma and space before the closing bracket.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    // ReSharper disable once InconsistentNaming
    public class BonusAsDiscountCashserverSetting
    {
        public bool EnabledForTs { get; set; }
        public bool EnabledForTs2Fr { get; set; }
        public bool EnabledForFf { get; set; }

        public override string ToString()
        {
            return "[" +
                   $"{nameof(this.EnabledForTs)}: {this.EnabledForTs}, " +
                   $"{nameof(this.EnabledForTs2Fr)}: {this.EnabledForTs2Fr}, " +
                   $"{nameof(this.EnabledForFf)}: {this.EnabledForFf}, " +
                   "]";
        }
    }
}
