/*
 * Serializable sound set description; every member comes from InfoBase.
 */
using Ragnarok.Utility;
using Ragnarok;
using System.Runtime.Serialization;

namespace WhaleWatcher.Model
{
    [DataContract]
    public class SoundSetInfo : InfoBase
    {
    }
}
