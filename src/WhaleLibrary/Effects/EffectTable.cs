/*
 * Holds the names of three effects; PreLoadEffects hands each one to EffectLoader.Load, with null
 * as the second argument, so they are loaded before their first use.
 */
using Ragnarok.Extra.Effect;

namespace WhaleLibrary.Effects
{
    /// <summary>
    /// エフェクトの名前の一覧です。
    /// </summary>
    public static class EffectTable
    {
        public const string GameOver = "GameOver";
        public const string Resign = "Resign";
        public const string Castle = "Castle";

        /// <summary>
        /// エフェクトを先に読み込んでおきます。
        /// </summary>
        public static void PreLoadEffects()
        {
            foreach (var name in new[] { GameOver, Resign, Castle })
                EffectLoader.Load(name, null);
        }
    }
}
