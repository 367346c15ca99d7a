namespace Agents.Pos.Velmerix.Bll.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public static class TranslytHelper
    {
        private static readonly Dictionary<char, string> Letters = new Dictionary<char, string>
        {
            { 'а', "a" }, { 'б', "b" }, { 'в', "v" }, { 'г', "g" }, { 'д', "d" }, { 'е', "e" }, { 'ё', "e" },
            { 'ж', "zh" }, { 'з', "z" }, { 'и', "i" }, { 'й', "y" }, { 'к', "k" }, { 'л', "l" }, { 'м', "m" },
            { 'н', "n" }, { 'о', "o" }, { 'п', "p" }, { 'р', "r" }, { 'с', "s" }, { 'т', "t" }, { 'у', "u" },
            { 'ф', "f" }, { 'х', "kh" }, { 'ц', "ts" }, { 'ч', "ch" }, { 'ш', "sh" }, { 'щ', "shch" },
            { 'ъ', "" }, { 'ы', "y" }, { 'ь', "" }, { 'э', "e" }, { 'ю', "yu" }, { 'я', "ya" },
        };

        /// <summary>
        /// Кириллица латиницей (значения заголовков http - только ASCII)
        /// </summary>
        public static string Transliterate(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var sb = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                var lower = char.ToLowerInvariant(c);
                if (!Letters.TryGetValue(lower, out var latin))
                {
                    sb.Append(c);
                }
                else if (c != lower && latin.Length > 0)
                {
                    sb.Append(char.ToUpperInvariant(latin[0])).Append(latin.Substring(1));
                }
                else
                {
                    sb.Append(latin);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Переносит строки по словам под ширину ленты; слово длиннее ленты не разрывается
        /// </summary>
        public static string WordWrap(string text, int width)
        {
            if (string.IsNullOrEmpty(text) || width < 1)
            {
                return text;
            }

            var lines = new List<string>();
            foreach (var line in text.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Length <= width)
                {
                    lines.Add(line);
                    continue;
                }

                var current = new StringBuilder();
                foreach (var word in line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (current.Length > 0 && current.Length + 1 + word.Length > width)
                    {
                        lines.Add(current.ToString());
                        current.Clear();
                    }

                    if (current.Length > 0)
                    {
                        current.Append(' ');
                    }

                    current.Append(word);
                }

                lines.Add(current.ToString());
            }

            return string.Join(Environment.NewLine, lines);
        }
    }
}
