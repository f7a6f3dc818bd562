/*
 * Serializable settings for one engine entry: a null entry, the human player, or a computer engine
 * reached through its UsiConnectData. The factories set the identity and kind, after the private
 * constructor supplies the defaults: no connection, no options, a 10-second state change timeout
 * and low priority. Members are written in DataMember Order, so ConnectData (10) comes after
 * OptionList, IsLowPriority and StateChangeTimeout (7, 8, 9).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WhaleWatcher.Usi.Engine;


namespace WhaleWatcher.Usi
{
    [DataContract]
    [Serializable]
    public sealed class UsiEngineData
    {
        public static UsiEngineData CreateNull()
        {
            return new UsiEngineData {
                Id = Guid.Empty,
                EngineType = UsiEngineType.Null,
                Name = "なし",
                Author = String.Empty,
            };
        }

        public static UsiEngineData CreatePlayer()
        {
            return new UsiEngineData {
                Id = UsiPlayerEngine.PlayerGuid,
                EngineType = UsiEngineType.Player,
                Name = "あなた",
                Author = "あなた",
            };
        }

        /// <summary>
        /// Without an id, a fresh Guid is made; Name and Author start empty.
        /// </summary>
        public static UsiEngineData CreateEngine(UsiConnectData connectData, Guid? id = null)
        {
            return new UsiEngineData {
                Id = id ?? Guid.NewGuid(),
                EngineType = UsiEngineType.Computer,
                Name = String.Empty,
                Author = String.Empty,
                ConnectData = connectData,
            };
        }

        UsiEngineData()
        {
            this.ConnectData = UsiConnectData.CreateNone();
            this.OptionList = new List<UsiOptionMin>();
            this.StateChangeTimeout = TimeSpan.FromSeconds(10);
            this.IsLowPriority = true;
        }

        /// <summary>
        /// Shallow copy: the copy shares the same OptionList and ConnectData objects with the
        /// original, so changing them through one is seen by the other.
        /// </summary>
        public UsiEngineData Clone()
        {
            return (UsiEngineData)this.MemberwiseClone();
        }

        [DataMember(Order = 1, IsRequired = true)] public Guid Id { get; private set; }
        [DataMember(Order = 2, IsRequired = true)] public UsiEngineType EngineType { get; private set; }
        [DataMember(Order = 3, IsRequired = true)] public string Name { get; set; }
        [DataMember(Order = 4, IsRequired = true)] public string Author { get; set; }
        [DataMember(Order = 10, IsRequired = true)] public UsiConnectData ConnectData { get; set; }
        [DataMember(Order = 7, IsRequired = true)] public List<UsiOptionMin> OptionList { get; set; }

        [DataMember(Order = 9, IsRequired = true)] public TimeSpan StateChangeTimeout { get; set; }
        [DataMember(Order = 8, IsRequired = true)] public bool IsLowPriority { get; set; }

        /// <summary>
        /// Unlike UsiEngine.PonderOption, this does not check the engine kind.
        /// </summary>
        public UsiOptionMin PonderOption
        {
            get { return this.OptionList.FirstOrDefault(c => c.Name == UsiOption.USI_Ponder.Name && c.OptionType == UsiOption.USI_Ponder.OptionType); }
        }

        /// <summary>
        /// Compares the stored option value with "true" exactly, so "True" or "1" counts as off.
        /// </summary>
        public bool UsePonder
        {
            get {
                var option = this.PonderOption;
                if (option == null)
                    return false;
                return option.Value == "true";
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
