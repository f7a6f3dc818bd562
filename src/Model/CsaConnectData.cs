/*
 * Holds the host, port, login name and password for a server connection, serializable through
 * DataContract with all four members required. Clone makes a shallow copy, and since the members
 * are immutable strings, the copy can be edited without affecting the original.
 */
namespace WhaleWatcher.Model
{
    using System;
    using System.Runtime.Serialization;

    // CSAサーバーに関する接続情報
    [Serializable]
    [DataContract]
    public sealed class CsaConnectData
    {
        public CsaConnectData()
        {
            Host = "localhost";
            Port = "4081";
        }

        // 新しい接続情報クラスを作成する
        public CsaConnectData Clone()
        {
            return (CsaConnectData)MemberwiseClone();
        }

        [DataMember(Order = 1, IsRequired = true)]
        public string Host { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public string Port { get; set; }

        // int型の数値をポートの値として使用する
        public int PortNumber
        {
            // Port is kept as text; a null Port gives -1, and non-numeric text makes int.Parse
            // throw FormatException.
            get { return (Port != null) ? int.Parse(Port) : -1; }
        }

        [DataMember(Order = 3, IsRequired = true)]
        public string LoginName { get; set; }

        [DataMember(Order = 4, IsRequired = true)]
        public string Password { get; set; }
    }
}
