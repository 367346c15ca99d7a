/*
 * Value type holding a promocode's printable text.
 */
namespace Agents.Pos.Core.ValueObjects
{
    public struct Promocode
    {
        public Promocode(string organizationExternalId, string pcode)
        {
            // For example, organization ORG and code 123 give ORG#123.
            PrintableValue = organizationExternalId + "#" + pcode;
        }

        public Promocode(string printableValue)
        {
            PrintableValue = printableValue;
        }

        public string PrintableValue { get; }
        public bool IsEmpty => string.IsNullOrWhiteSpace(PrintableValue);

        /// <summary>
        /// Same as default(Promocode): PrintableValue is null, so IsEmpty is true.
        /// </summary>
        public static Promocode Empty => new Promocode();
    }
}
