/*
 * Holds one engine option parsed from a USI option line and builds the setoption command that
 * sends its current value. Parse splits the line into words, collects the words after each keyword
 * as that keyword's value, and fills a new instance through the private setters. The current value
 * lives in DefaultValue, and SetDefault checks any new value against the type, the range or the
 * choice list before storing it. Clone gives the copy its own choice list, so copies can be edited
 * separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ragnarok;

namespace WhaleWatcher.Usi
{
    /// <summary>
    /// USIエンジンのオプション一つを表します。
    /// </summary>
    /// <remarks>
    /// Parsed from an engine's "option name N type T default D min A max B var V..." line; the
    /// current value is kept as the default text and sent with setoption.
    /// </remarks>
    public sealed class UsiOption
    {
        /// <summary>
        /// Built without Parse, so no display name is set and DisplayName falls back to Name.
        /// </summary>
        public static readonly UsiOption USI_Hash = new UsiOption
        {
            Name = "USI_Hash", OptionType = UsiOptionType.SpinBox, DefaultValue = "256", MinValue = 1, MaxValue = 65536,
        };

        public static readonly UsiOption USI_Ponder = new UsiOption
        {
            Name = "USI_Ponder", OptionType = UsiOptionType.CheckBox, DefaultValue = "false",
        };

        public UsiOption()
        {
            // Starts empty, so each var keyword in Parse can add to it without a null check.
            ComboList = new List<string>();
            DisplayName = null;
        }

        public string Name { get; private set; }

        private string displayName;
        /// <summary>
        /// 翻訳された名前を取得します。翻訳がなければ原名です。
        /// </summary>
        public string DisplayName
        {
            get { return displayName ?? Name; }
            private set { displayName = value; }
        }

        public UsiOptionType OptionType { get; private set; }
        public string DefaultValue { get; private set; }
        public long MinValue { get; private set; }
        public long MaxValue { get; private set; }
        public List<string> ComboList { get; private set; }

        public bool DefaultBool
        {
            // The comparison ignores case, so "True" also gives true; null or any other text gives
            // false.
            get { return string.Equals(DefaultValue, "true", StringComparison.OrdinalIgnoreCase); }
        }

        public UsiOption Clone()
        {
            var option = (UsiOption)MemberwiseClone();
            // MemberwiseClone alone would share the list, and ToList gives the copy its own list
            // so that adding a choice to one leaves the other unchanged.
            option.ComboList = ComboList.ToList();
            return option;
        }

        public string GetDefault()
        {
            return DefaultValue;
        }

        /// <summary>
        /// 値を設定します。型に合わない値は例外になります。
        /// </summary>
        public void SetDefault(string value)
        {
            switch (OptionType)
            {
                case UsiOptionType.CheckBox:
                    // Normalises the text, so "True" is stored as "true"; text that bool.Parse
                    // cannot read throws before DefaultValue changes.
                    value = bool.Parse(value) ? "true" : "false";
                    break;
                case UsiOptionType.SpinBox:
                    // Example: with MinValue 1 and MaxValue 65536, "0" throws, "256" is stored as
                    // written, and non-numeric text throws from long.Parse.
                    var n = long.Parse(value);
                    if (n < MinValue || MaxValue < n)
                        throw new ArgumentOutOfRangeException("value", value + ": 範囲外の値です。");
                    break;
                case UsiOptionType.ComboBox:
                    // Contains compares exactly, so a choice that differs only in case is
                    // rejected.
                    if (!ComboList.Contains(value))
                        throw new ArgumentException(value + ": 選択肢にない値です。");
                    break;
            }
            // Types not handled above are stored without any check.
            DefaultValue = value;
        }

        public string MakeSetOptionCommand()
        {
            // A button carries no value, so its command holds only the name.
            if (OptionType == UsiOptionType.Button)
                return "setoption name " + Name;
            // An option without a value yields null instead of a command.
            if (DefaultValue == null)
                return null;
            return string.Format("setoption name {0} value {1}", Name, DefaultValue);
        }

        /// <summary>
        /// optionコマンドを解析します。
        /// </summary>
        public static UsiOption Parse(string text, Dictionary<string, string> translationDic)
        {
            // Empty entries are dropped, so repeated spaces do not create empty words; null text
            // gives no words and fails the name check below.
            var words = (text ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (words.FirstOrDefault() == "option") words.RemoveAt(0);

            var option = new UsiOption();
            string key = null;
            var value = new List<string>();
            // Joins the words gathered since the current key with single spaces, stores them under
            // that key, then clears the list for the next key.
            Action flush = () =>
            {
                var v = string.Join(" ", value);
                switch (key)
                {
                    case "name": option.Name = v; break;
                    case "type":
                        // Matches the type text against the label of each UsiOptionType except
                        // None; when no label matches, FirstOrDefault gives the enum's default
                        // value.
                        option.OptionType = EnumEx.GetWrappedValues<UsiOptionType>()
                            .Select(c => c.Value).FirstOrDefault(c => c != UsiOptionType.None && c.GetLabel() == v);
                        break;
                    // The literal "<empty>" stands for an empty default string.
                    case "default": option.DefaultValue = (v == "<empty>" ? string.Empty : v); break;
                    // long.Parse throws on a non-numeric bound, so a malformed min or max makes
                    // the whole parse fail.
                    case "min": option.MinValue = long.Parse(v); break;
                    case "max": option.MaxValue = long.Parse(v); break;
                    // Each var adds one choice, so the list keeps the order in which the choices
                    // appear.
                    case "var": option.ComboList.Add(v); break;
                }
                value.Clear();
            };

            // Example: "option name Use Book type check default true" gives Name "Use Book", the
            // type whose label is "check", and DefaultValue "true".
            foreach (var word in words)
            {
                // "name" takes everything up to "type", so option names may hold other keywords.
                if ((key != "name" || word == "type") &&
                    (word == "name" || word == "type" || word == "default" || word == "min" || word == "max" || word == "var"))
                {
                    // A new keyword closes the previous one, so its gathered words are stored
                    // first.
                    if (key != null) flush();
                    key = word;
                }
                else
                {
                    value.Add(word);
                }
            }
            // The last key has no keyword after it, so its words are stored here.
            if (key != null) flush();

            if (string.IsNullOrEmpty(option.Name) || option.OptionType == UsiOptionType.None)
                throw new UsiException("invalid option: " + text);

            string translated;
            // A translation replaces only the shown name, and Name stays the text that setoption
            // sends.
            if (translationDic != null && translationDic.TryGetValue(option.Name, out translated))
                option.DisplayName = translated;
            return option;
        }

        public override string ToString()
        {
            return string.Format("{0}={1}", DisplayName, DefaultValue);
        }
    }
}
