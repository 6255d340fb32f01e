using System;
using System.Globalization;

namespace UMUploadFormalizedData.Core.Methods
{
    public static class ParseUtils
    {
        /// <summary>
        /// Only the decimal separator differs from invariant defaults, so "3,5" parses as 3.5 here,
        /// while signs and other symbols follow invariant rules.
        /// </summary>
        private static NumberFormatInfo DoubleInfo { get; } = new NumberFormatInfo
        {
            NumberDecimalSeparator = ",",
            
        };
        
        /// <summary>
        /// NumberStyles.Any also admits currency symbols, exponents and parenthesised negatives;
        /// null or empty text returns false with result 0.
        /// </summary>
        public static bool TryToDoubleCustom(this string text, out double result) => double.TryParse(text, NumberStyles.Any, DoubleInfo, out result);

        public static CultureInfo USCultureInfo = new CultureInfo("en-US");
        public static CultureInfo ENCultureInfo = new CultureInfo("en-US");
        public static CultureInfo RuCultureInfo = new CultureInfo("ru-RU");

        // Пробует распарсить строку в вещественное число с различными культурами.
        public static bool TryToDoubleFloat(string value, out double dvalue)
        {
            // Если парсится с домашней ЕН, то возвращаем true
            var result = double.TryParse(value, NumberStyles.Float, ENCultureInfo, out dvalue);
            // English is tried first and Russian only when it fails: with Float style "1,5" fails
            // in English, then parses as 1.5 in Russian.
            if (result)
                return true;

            // Если парсится с Русской культурой, то возвращаем его.            
            result = double.TryParse(value, NumberStyles.Float, RuCultureInfo, out dvalue);
            if (result)
                return true;

            return false;
        }

        // Пробует распарсить строку в вещественное число с различными культурами.
        public static bool TryToDoubleNumber(string value, out double dvalue)
        {
            // Если парсится с домашней ЕН, то возвращаем true
            var result = double.TryParse(value, NumberStyles.Number & ~NumberStyles.AllowThousands, ENCultureInfo, out dvalue);
            // English is read without thousands separators, so "1,5" fails here and parses as 1.5
            // in Russian instead of 15 in English.
            if (result)
                return true;

            // Если парсится с Русской культурой, то возвращаем его.            
            result = double.TryParse(value, NumberStyles.Number, RuCultureInfo, out dvalue);
            if (result)
                return true;

            return false;
        }



        /// <summary>
        /// Dates are read only in Russian order, so "01.02.2020" is 1 February; no other culture is
        /// tried.
        /// </summary>
        public static bool TryToDateTime(string value, out DateTime dvalue)
        {
            return DateTime.TryParse(value, RuCultureInfo, DateTimeStyles.None, out dvalue);
        }

    }
}
