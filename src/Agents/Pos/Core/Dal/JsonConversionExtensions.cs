using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Newtonsoft.Json;

namespace Agents.Pos.Core.Dal
{
    internal static class JsonConversionExtensions
    {
        /// <summary>
        /// Stores the property as its JSON text in one column.
        /// </summary>
        public static PropertyBuilder<T> HasJsonConversion<T>(this PropertyBuilder<T> propertyBuilder)
        {
            return propertyBuilder.HasConversion(new ValueConverter<T, string>(
                value => JsonConvert.SerializeObject(value),
                json => JsonConvert.DeserializeObject<T>(json)));
        }
    }
}
