// Stand-in for Microsoft.International.Converters.PinYinConverter.ChineseChar (ChnCharInfo.dll of the
// Visual Studio International Pack, not served by NuGet). The readings come from the Unihan-based
// dictionary of Debian's golang-github-mozillazg-go-pinyin-dev package, given in the pack's form:
// upper case with the tone digit last ("ZHONG1"; 5 is the neutral tone, V stands for Ü).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        public const string Dictionary = "/usr/share/gocode/src/github.com/mozillazg/go-pinyin/pinyin_dict.go";

        private static readonly Lazy<Dictionary<int, string[]>> Readings = new Lazy<Dictionary<int, string[]>>(Load);

        /// <summary>
        /// The readings of a Chinese character; any other character is not supported.
        /// </summary>
        public ChineseChar(char ch)
        {
            if (!Readings.Value.TryGetValue(ch, out var readings))
            {
                throw new NotSupportedException("Not a Chinese character: " + ch);
            }
            var pinyins = new string[8];
            PinyinCount = (short)Math.Min(readings.Length, pinyins.Length);
            Array.Copy(readings, pinyins, PinyinCount);
            Pinyins = new ReadOnlyCollection<string>(pinyins);
        }

        public short PinyinCount { get; }

        public ReadOnlyCollection<string> Pinyins { get; }

        private static Dictionary<int, string[]> Load()
        {
            var readings = new Dictionary<int, string[]>();
            foreach (Match match in Regex.Matches(File.ReadAllText(Dictionary), "0x([0-9A-F]+): \"([^\"]+)\""))
            {
                readings[int.Parse(match.Groups[1].Value, NumberStyles.HexNumber)] = match.Groups[2].Value.Split(',').Select(WithToneDigit).Distinct().ToArray();
            }
            return readings;
        }

        private static string WithToneDigit(string reading)
        {
            var tone = '5';
            var letters = new StringBuilder();
            foreach (var c in reading.Normalize(NormalizationForm.FormD))
            {
                switch (c)
                {
                    case '\u0304':
                        tone = '1';
                        break;
                    case '\u0301':
                        tone = '2';
                        break;
                    case '\u030C':
                        tone = '3';
                        break;
                    case '\u0300':
                        tone = '4';
                        break;
                    case '\u0308':
                        letters[letters.Length - 1] = 'V';
                        break;
                    default:
                        if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                        {
                            letters.Append(char.ToUpperInvariant(c));
                        }
                        break;
                }
            }
            return letters.Append(tone).ToString();
        }
    }
}
