namespace Agents.Pos.Common
{
    using System.Linq;

    /// <summary>Names and values written as "Name1: value1, Name2: value2" (for ToString of settings-like objects).</summary>
    public class Arguments
    {
        private readonly string[] names;

        private readonly object[] values;

        private Arguments(string[] names, object[] values)
        {
            this.names = names;
            this.values = values;
        }

        public static Arguments WithNames(params string[] names)
        {
            return new Arguments(names, new object[0]);
        }

        public Arguments AndValues(params object[] values)
        {
            return new Arguments(names, values);
        }

        public override string ToString()
        {
            return string.Join(", ", names.Select((name, i) => name + ": " + (i < values.Length ? values[i] : null)));
        }
    }
}
