// Stand-in for the sound device: the program's sound manager, compiled into the program, plays
// nothing. (The sound files and the audio output are not part of this repository.)
using Ragnarok.Shogi;
using WhaleWatcher.Usi;

namespace WhaleWatcher
{
    /// <summary>
    /// 効果音を鳴らします。(音は鳴らしません)
    /// </summary>
    public sealed class SoundManager
    {
        /// <summary>
        /// 秒読みの音を鳴らします。
        /// </summary>
        public void PlayCountdownSE(BWType turn, UsiEngineType engineType, int leaveSeconds, bool isByoyomi)
        {
        }

        /// <summary>
        /// 鳴っている秒読みの音を止めます。
        /// </summary>
        public void ClearCountdownSE()
        {
        }
    }
}
