/*
 * Describes how to reach a USI engine: no connection, a local executable with working directory
 * and arguments, or a command run over SSH with an optional key file and passphrase. The factory
 * methods are the only way to build one. Each sets ConnectType and just the members of its kind,
 * leaving the rest null, while the port stays 22 unless given. The object is serialized as a data
 * contract and copied with Clone.
 */
using System;
using System.Runtime.Serialization;

namespace WhaleWatcher.Usi
{
    [DataContract]
    [Serializable]
    public sealed class UsiConnectData
    {
        public static UsiConnectData CreateNone()
        {
            return new UsiConnectData {
                ConnectType = UsiConnectType.None,
            };
        }

        public static UsiConnectData CreateExe(string filepath, string workingDir = null, string arguments = null)
        {
            return new UsiConnectData {
                ConnectType = UsiConnectType.Exe,
                ExeFilePath = filepath,
                ExeWorkingDir = workingDir,
                ExeArguments = arguments,
            };
        }

        public static UsiConnectData CreateSsh(string host, int port, string userName, string command, string keyFile = null, string passphrase = null)
        {
            return new UsiConnectData {
                ConnectType = UsiConnectType.Ssh,
                SshHost = host,
                SshPort = port,
                SshUserName = userName,
                SshCommand = command,
                SshKeyFile = keyFile,
                SshPassPhrase = passphrase,
            };
        }

        /// <summary>
        /// DataContractSerializer does not run this constructor, so a deserialized instance takes
        /// SshPort only from the data, where IsRequired makes the member mandatory.
        /// </summary>
        UsiConnectData()
        {
            this.SshPort = 22;
        }

        public UsiConnectData Clone()
        {
            return (UsiConnectData)this.MemberwiseClone();
        }

        /// <summary>
        /// The private setter fixes the kind chosen by the factory; the other members keep public
        /// setters and can be changed afterwards.
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)] public UsiConnectType ConnectType { get; private set; }

        [DataMember(Order = 2, IsRequired = true)] public string ExeFilePath { get; set; }
        [DataMember(Order = 3, IsRequired = true)] public string ExeWorkingDir { get; set; }
        [DataMember(Order = 4, IsRequired = true)] public string ExeArguments { get; set; }

        [DataMember(Order = 10, IsRequired = true)] public string SshHost { get; set; }
        [DataMember(Order = 11, IsRequired = true)] public int SshPort { get; set; }
        [DataMember(Order = 12, IsRequired = true)] public string SshUserName { get; set; }
        [DataMember(Order = 13, IsRequired = true)] public string SshCommand { get; set; }
        [DataMember(Order = 14, IsRequired = true)] public string SshKeyFile { get; set; }
        [DataMember(Order = 15, IsRequired = true)] public string SshPassPhrase { get; set; }
    }
}
