/*
 * Stores one engine option in a serializable name-and-value form. Built from a full option it
 * takes that option's default value, so a stored list starts from the engine's defaults. Name and
 * type are fixed after construction while Value can be changed; all three members are required and
 * ordered in the data contract.
 */
using System;
using System.Runtime.Serialization;
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Utility;

namespace WhaleWatcher.Usi
{
    [Serializable]
    [DataContract]
    public sealed class UsiOptionMin
    {
        public UsiOptionMin()
        { }

        public UsiOptionMin(UsiOption option)
        {
            OptionType = option.OptionType;
            Name = option.Name;
            Value = option.GetDefault();
        }

        public UsiOptionMin(UsiOptionType type, string name, string value)
        {
            OptionType = type;
            Name = name;
            Value = value;
        }

        [DataMember(Order = 1, IsRequired = true)]
        public UsiOptionType OptionType { get; private set; }

        [DataMember(Order = 2, IsRequired = true)]
        public string Name { get; private set; }

        [DataMember(Order = 3, IsRequired = true)]
        public string Value { get; set; }

        public override string ToString()
        {
            return string.Format(@"(Name={0}, Value={1})", Name, Value);
        }
    }
}
