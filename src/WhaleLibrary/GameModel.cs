/*
 * Keeps the engines of the game in progress, one per side, and stores and reads each one through
 * NotifyObject's GetValue and SetValue.
 */
using Ragnarok.ObjectModel;
using WhaleWatcher.Usi;

namespace WhaleLibrary
{
    /// <summary>
    /// 対局中のエンジンです。対局中でなければnullです。
    /// </summary>
    public sealed class GameModel : NotifyObject
    {
        public UsiEngine BlackEngine
        {
            get { return GetValue<UsiEngine>(); }
            set { SetValue(value); }
        }

        public UsiEngine WhiteEngine
        {
            get { return GetValue<UsiEngine>(); }
            set { SetValue(value); }
        }
    }
}
