namespace Module.Rk7XmlInterface.Client
{
    /// <summary>
    /// Constants for the XML interface: credential header names, document names and versioned API
    /// paths. Method and Path values start with a slash and have no trailing one, so a Path
    /// followed by a Method joins cleanly, e.g. "/rk7api/v0/xmlinterface.xml".
    /// </summary>
    public static class Rk7XmlInterfaceInfo
    {
        /// <summary>
        /// Http-заголовки
        /// </summary>
        public static class Header
        {
            /// <summary>
            /// Http-имя пользователя
            /// </summary>
            public const string HttpUsername = "http-username";

            /// <summary>
            /// Http-пароль пользователя
            /// </summary>
            public const string HttpPassword = "http-password";
        }

        /// <summary>
        /// Методы
        /// </summary>
        public static class Method
        {
            /// <summary>
            /// XML-интерфейс для обработки запросов
            /// </summary>
            public const string XmlInterface = "/xmlinterface.xml";

            /// <summary>
            /// XML-интерфейс взаимодействия с языковыми ресурсами
            /// </summary>
            public const string Languages = "/languages.xml";
        }

        /// <summary>
        /// Пути
        /// </summary>
        public static class Path
        {
            /// <summary>
            /// Путь для api-версии 0
            /// </summary>
            public const string ApiVersion0 = "/rk7api/v0";

            /// <summary>
            /// Путь для api v1
            /// </summary>
            public const string ApiVersion1 = "/rk7api/v1";
        }
    }
}
