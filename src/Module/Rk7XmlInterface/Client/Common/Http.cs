namespace Module.Rk7XmlInterface.Client.Common
{
    /// <summary>
    /// Holds HTTP string constants. The Schema values are lowercase URI scheme names without the
    /// "://" separator.
    /// </summary>
    public static class Http
    {
        /// <summary>
        /// Протоколы (схемы) Http-запросов
        /// </summary>
        public static class Schema
        {
            /// <summary>
            /// Обычный Http-протокол
            /// </summary>
            public const string Http = "http";

            /// <summary>
            /// Защищенный протокол
            /// </summary>
            public const string Https = "https";
        }
    }
}
