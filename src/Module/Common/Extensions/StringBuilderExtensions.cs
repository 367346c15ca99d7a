namespace Module.Common.Extensions
{
    using System.Collections.Generic;
    using System.Text;

    public static class StringBuilderExtensions
    {
        /// <summary>Appends each item of the sequence on a line of its own.</summary>
        public static StringBuilder AppendSequence<T>(this StringBuilder sb, IEnumerable<T> items)
        {
            if (items == null)
            {
                return sb;
            }

            foreach (var item in items)
            {
                sb.AppendLine(item?.ToString());
            }

            return sb;
        }
    }
}
