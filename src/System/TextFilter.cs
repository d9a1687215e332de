/*
 * Keeps only the letters, digits, '_' and '-' of the input, in order, and stops adding after 16
 * kept characters, so "a b!c_d" becomes "abc_d".
 */
using System.Text;

namespace CymeRo.System
{
    /// <summary>
    /// Фильтр имени: буквы, цифры, '_' и '-', не длиннее maxLength
    /// </summary>
    public class TextFilter
    {
        public const int maxLength = 16;

        public string CheckFiler(string text)
        {
            StringBuilder result = new StringBuilder();
            foreach (char symbol in text)
            {
                if (result.Length < maxLength && (char.IsLetterOrDigit(symbol) || symbol == '_' || symbol == '-'))
                    result.Append(symbol);
            }
            return result.ToString();
        }
    }
}
