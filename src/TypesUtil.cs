/*
 * Extension helpers that map a rendering quality to a frame rate, swap win and loss between the
 * two sides, work out which side won or lost from one side's result, and turn a game-end reason
 * into the matching special move. ToSpecialMove builds on ToSpecialMoveType, so both share the
 * same set of supported reasons and the same exception for any other reason.
 */
using Ragnarok.Shogi;

namespace WhaleWatcher
{
    /// <summary>
    /// 型関係のユーティリティクラスです。
    /// </summary>
    public static class TypesUtil
    {
        /// <summary>
        /// フレームレート(FPS)を取得します。
        /// </summary>
        /// <param name="q">描画の品質</param>
        /// <returns>フレームレート</returns>
        public static double GetFPS(this RenderingQuality q)
        {
            // Best gives 60, Normal 30 and Poor 20. Any other value falls back to 30, the same as
            // Normal.
            switch (q)
            {
                case RenderingQuality.Best: return 60;
                case RenderingQuality.Normal: return 30;
                case RenderingQuality.Poor: return 20;
                default: return 30;
            }
        }

        /// <summary>
        /// 「勝敗」と「引き分け」を反転させます。
        /// </summary>
        /// <param name="result">指定の勝敗</param>
        /// <returns>反転した勝敗</returns>
        public static GameResult Flip(this GameResult result)
        {
            // None and Draw have no winning side, so they come back unchanged. An undefined enum
            // value throws ArgumentException.
            switch (result)
            {
                case GameResult.Win: return GameResult.Lose;
                case GameResult.Lose: return GameResult.Win;
                case GameResult.None:
                case GameResult.Draw: return result;
                default: throw new System.ArgumentException("result");
            }
        }

        /// <summary>
        /// 指定の勝敗において、指定の手番に対応した勝者の手番を取得します。
        /// </summary>
        /// <param name="turn">手番</param>
        /// <param name="result">指定の勝敗</param>
        /// <returns>勝者の手番</returns>
        public static BWType GetWinTurn(this BWType turn, GameResult result)
        {
            // Only Lose flips the side. If turn is Black with Lose, the winner is turn.Flip().
            // Win, Draw and None keep turn, so for a draw both GetWinTurn and GetLoseTurn return
            // the same side.
            return (result == GameResult.Lose) ? turn.Flip() : turn;
        }

        /// <summary>
        /// 指定の勝敗において、指定の手番に対応した敗者の手番を取得します。
        /// </summary>
        /// <param name="turn">手番</param>
        /// <param name="result">指定の勝敗</param>
        /// <returns>敗者の手番</returns>
        public static BWType GetLoseTurn(this BWType turn, GameResult result)
        {
            // This mirrors GetWinTurn: only Win flips the side, and every other result returns
            // turn.
            return (result == GameResult.Win) ? turn.Flip() : turn;
        }

        /// <summary>
        /// 勝負の理由を、対応する終局の特殊な指し手の種類に変換します。
        /// </summary>
        /// <param name="reason">勝負の理由</param>
        /// <returns>対応する終局の特殊な指し手の種類</returns>
        /// <exception cref="System.InvalidOperationException">対応していない特殊な指し手が指定された場合</exception>
        public static SpecialMoveType ToSpecialMoveType(this GameReason reason)
        {
            // Each supported reason maps to the special move type of the same name. Any other
            // reason throws InvalidOperationException, and the message includes that reason.
            switch(reason)
            {
                case GameReason.Interrupt: return SpecialMoveType.Interrupt;
                case GameReason.Resign: return SpecialMoveType.Resign;
                case GameReason.Jishogi: return SpecialMoveType.Jishogi;
                case GameReason.Sennichite: return SpecialMoveType.Sennichite;
                case GameReason.OuteSennichite: return SpecialMoveType.OuteSennichite;
                case GameReason.CheckMate: return SpecialMoveType.CheckMate;
                case GameReason.TimeUp: return SpecialMoveType.TimeUp;
                case GameReason.IllegalMove: return SpecialMoveType.IllegalMove;
                default: throw new System.InvalidOperationException(reason + ": 対応していない特殊な指し手です。");
            }
        }

        /// <summary>
        /// 指定の勝負の理由から、終局の特殊な指し手を取得します。
        /// </summary>
        /// <param name="reason">勝負の理由</param>
        /// <param name="turn">終局の理由を起こしたプレイヤーの手番</param>
        /// <returns>特殊な指し手</returns>
        public static BoardMove ToSpecialMove(this GameReason reason, BWType turn)
        {
            // An unsupported reason throws InvalidOperationException from ToSpecialMoveType,
            // before any move is built.
            return BoardMove.CreateSpecialMove(turn, reason.ToSpecialMoveType());
        }
    }
}
