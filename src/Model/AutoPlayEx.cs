/*
 * Builds and drives board move animations. The static factories choose undo, redo or fantasy
 * playback and apply timing from the global settings, and the constructors plug in an update
 * sequence that the base AutoPlay steps through. Each sequence fades effects, waits the beginning
 * interval, plays the moves, waits the ending interval and fades effects again. Starting writes
 * this animation's score into the main view model and sets the effect manager's auto-play flag;
 * stopping resets both, so the variation score is shown only while an animation runs. Timestamp,
 * Score, Nodes and MultiPV let instances be ordered by the IUsiPriority comparers.
 */
using System;
using System.Collections.Generic;
using Ragnarok.Forms.Shogi;
using Ragnarok.Shogi;
using WhaleWatcher.Effects;
using WhaleWatcher.Usi;

namespace WhaleWatcher.Model
{
    /// <summary>
    /// 棋譜のアニメーションを管理するクラスです。
    /// WhaleWatcher専用に拡張してあります。
    /// </summary>
    public sealed class AutoPlayEx : AutoPlay, IUsiPriority
    {
        /// <summary>
        /// 指定した盤を、一手ずつ指し戻していくアニメーションの管理クラスを、
        /// 初期化して返します。
        /// </summary>
        /// <param name="board">
        /// 指し戻していく盤を指定します。
        /// </param>
        /// <param name="maxMoveCount">
        /// 最大何手指すかを指定します。
        /// 盤の一番最後の手から何手分指し戻すかだと思ってください。
        /// 指定しない場合は、残っている全ての手を指し戻します。
        /// </param>
        public static AutoPlayEx CreateForUndo(
            Board board,
            int maxMoveCount = -1)
        {
            if (board == null)
                throw new ArgumentNullException(@"board");
            // A board that fails validation is rejected before any animation object is built, so
            // playback never starts from an inconsistent position.
            if (!board.Validate())
                throw new ArgumentException(@"board");
            
            // Passing false for isCloneBoard means the caller's own board is the one stepped back.
            var autoPlay = new AutoPlayEx(
                board, 
                false, 
                AutoPlayType.Undo,
                maxMoveCount);

            SetupForUndoRedo(autoPlay);

            return autoPlay;
        }

        /// <summary>
        /// 指定した盤を、指し直していくアニメーションの管理クラスを、
        /// 初期化して返します。指し直していくだけなので、
        /// 存在しない手を指定された場合は停止します。
        /// </summary>
        /// <param name="board">
        /// 指し直していく盤を指定します。
        /// </param>
        /// <param name="redoMoves">
        /// 新しい順に並んでいる指し直せる手を指定します。
        /// 返されるEnumeratorを使用してループさせるので、
        /// 無限に続くEnumeratorでも問題ありません。
        /// </param>
        public static AutoPlayEx CreateForRedo(
            Board board, 
            IEnumerable<BoardMove> redoMoves)
        {
            if (board == null)
                throw new ArgumentNullException(@"board");
            if (!board.Validate())
                throw new ArgumentException(@"board");

            // The move-list constructor is given isCloneBoard false, so the redo moves are played
            // on the caller's board itself.
            var autoPlay = new AutoPlayEx(board, false, redoMoves);

            SetupForUndoRedo(autoPlay);

            return autoPlay;
        }

        /// <summary>
        /// 指定した盤を、元の棋譜に沿って指し直していく
        /// アニメーションの管理クラスを、
        /// 初期化して返します。
        /// </summary>
        /// <param name="board">
        /// 指し直していく盤を指定します。
        /// </param>
        /// <param name="maxMoveCount">
        /// 最大何手先まで指すかを指定します。
        /// 盤の現在の局面から何手先か、だと思ってください。
        /// 指定しない場合は、最後まで指します。
        /// <paramref name="board"/> が分岐先を持った棋譜を
        /// 保持していた場合は、破棄されます。
        /// </param>
        public static AutoPlayEx CreateForRedo(
            Board board,
            int maxMoveCount = -1)
        {
            if (board == null)
                throw new ArgumentNullException(@"board");
            if (!board.Validate())
                throw new ArgumentException(@"board");
            
            // Unlike the move-list overload, the moves come from the record the board already
            // holds, limited by maxMoveCount; the default -1 plays all of them.
            var autoPlay = new AutoPlayEx(
                board,
                false,
                AutoPlayType.Redo,
                maxMoveCount);

            SetupForUndoRedo(autoPlay);

            return autoPlay;
        }

        /// <summary>
        /// CreateForUndo/CreateForRedoで初期化したあとに
        /// デフォルト値を設定するための共通処理
        /// </summary>
        private static void SetupForUndoRedo(AutoPlayEx autoPlay)
        {
            // Undo and redo share these values, and they differ from fantasy playback only in the
            // last three flags.
            var settings = Global.Settings;

            autoPlay.EffectManager = Global.EffectManager;
            autoPlay.Interval = settings.SD_AutoPlayMoveInterval;
            autoPlay.BeginningInterval = settings.SD_AutoPlayBeginningInterval;
            autoPlay.EndingInterval = settings.SD_AutoPlayEndingInterval;
            autoPlay.IsResetInterval = true;
            // Undo and redo keep the background fixed, skip effects and do not wait on the last
            // move, unlike fantasy playback.
            autoPlay.IsChangeBackgroundSeason = false;
            autoPlay.IsUseEffect = false;
            autoPlay.IsWaitForLastMove = false;
        }

        /// <summary>
        /// 指定した棋譜を再生する、ファンタジーモードの
        /// アニメーションの管理クラスを初期化して返します。
        /// このクラスは、効果音などの細かい設定がしてあります。
        /// </summary>
        /// <param name="board">
        /// 再生する棋譜に沿って現在の局面としている盤を
        /// 指定します。
        /// Duplicateされた上でアニメーション管理クラスに設定されます。
        /// </param>
        /// <param name="moveList">
        /// 再生したい棋譜を指定します。
        /// 最初に再生される手から順に返されるEnumeratorを指定してください。
        /// </param>
        public static AutoPlayEx CreateForFantasy(
            Board board,
            IEnumerable<BoardMove> moveList)
        {
            if (board == null)
                throw new ArgumentNullException(@"board");
            if (!board.Validate())
                throw new ArgumentException(@"board");
            if (moveList == null)
                throw new ArgumentNullException(@"moveList");
            
            var settings = Global.Settings;
            // Passing true duplicates the board first, so the caller's position is left as it was
            // while the given moves are replayed with effects.
            var autoPlay = new AutoPlayEx(board, true, moveList)
            {
                EffectManager = Global.EffectManager,
                Interval = settings.SD_AutoPlayMoveInterval,
                BeginningInterval = settings.SD_AutoPlayBeginningInterval,
                EndingInterval = settings.SD_AutoPlayEndingInterval,
                IsResetInterval = true,
                IsChangeBackgroundSeason = true,
                IsUseEffect = true,
                IsWaitForLastMove = true,
            };

            return autoPlay;
        }

        /// <summary>
        /// 指定された手を連続して指していくアニメーション管理クラスを
        /// 初期化して返します。
        /// </summary>
        /// <param name="board">
        /// 指定手を指していく盤を指定します。
        /// アニメーション描画時に、盤の表示領域を元に、移動座標を算出するので、
        /// この盤の表示領域を0,0にしておくことを推奨します。
        /// </param>
        /// <param name="isCloneBoard">
        /// <paramref name="board"/> をデュプリケートしてから使うならtrueを
        /// 指定します。
        /// このクラスではUsiThinkReport.PVMoveに対して駒移動を行い
        /// 再生するので、指定した盤の状態を変更してしまいます。
        /// それを防止するために、使用前にClone()を行ってから、UsiThinkReport
        /// の指し手を再生したい場合は、trueを指定してください。
        /// </param>
        public AutoPlayEx(Board board, bool isCloneBoard, IEnumerable<BoardMove> moveList)
            : base(board, isCloneBoard, moveList)
        {
            // The base class calls this factory to obtain the step sequence it advances through,
            // so every instance uses the sequence defined below.
            UpdateEnumeratorFactory = () => MakeUpdateEnumerator();
            // Creation time, which UsiTimestampComparer uses to put newer animations first.
            Timestamp = DateTime.Now;

            // The stop handler restores the effect manager and clears the variation score; both
            // constructors attach it, so every instance cleans up when it stops.
            Stopped += AutoPlayStopped;
        }

        /// <summary>
        /// 指定された盤に対して、棋譜を戻していく、もしくは
        /// 盤で保持された棋譜に沿って再生していアニメーション管理クラスを
        /// 初期化して返します。
        /// </summary>
        /// <param name="board">
        /// 棋譜を戻していく、もしくは盤で保持された棋譜に沿って
        /// 再生する盤を指定します。
        /// アニメーション描画時に、盤の表示領域を元に、移動座標を算出するので、
        /// この盤の表示領域を0,0にしておくことを推奨します。
        /// </param>
        /// <param name="isCloneBoard">
        /// <paramref name="board"/> をデュプリケートしてから使うならtrueを
        /// 指定します。
        /// </param>
        /// <param name="autoPlayType">
        /// 棋譜を戻していくならAutoPlayType.Undo
        /// 棋譜を再生していくならAutoPlayType.Redo
        /// を指定してください。
        /// </param>
        /// <param name="maxMoveCount">
        /// 最大何手アニメーションを再生させるかを指定してください。
        /// 指定しない場合は、全ての手を再生します。
        /// 
        /// AutoPlayType.Redo の場合:
        /// 盤の現在の局面から、何手分再生させるかを指定します
        /// AutoPlayType.Undo の場合:
        /// 盤の棋譜の最終手から、何手分戻していくかを指定します。
        /// </param>
        public AutoPlayEx(Board board, bool isCloneBoard, AutoPlayType autoPlayType, int maxMoveCount = -1)
            : base(board, isCloneBoard, autoPlayType, maxMoveCount)
        {
            // Same setup as the other constructor, so instances made either way behave the same
            // once playing.
            UpdateEnumeratorFactory = () => MakeUpdateEnumerator();
            Timestamp = DateTime.Now;

            Stopped += AutoPlayStopped;
        }

        /// <summary>
        /// このアニメーションの管理に対して使用される、エフェクトの管理クラスを
        /// 取得、設定します。
        /// </summary>
        public EffectManager EffectManager { get; set; }

        /// <summary>
        /// このアニメーションの作成日時を取得、設定します。
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// アニメーションの評価値を取得、設定します。
        /// 変化分の解析用の機能です。
        /// </summary>
        public Score Score { get; set; }

        #region IUsiPriorityメンバ
        // 変化分の解析に用いるパラメータ。

        /// <summary>
        /// このアニメーションのノード数を取得、設定します。
        /// </summary>
        public long Nodes { get; set; }

        /// <summary>
        /// アニメーションの候補手順の番号を取得、設定します。
        /// </summary>
        public int MultiPV { get; set; }

        #endregion


        #region UImageGenerator向けパラメータ
        // 画像生成に用いるパラメータ。

        /// <summary>
        /// 一つのアニメーションに対して、何回Updateを行ったかを
        /// 取得、設定します。
        /// </summary>
        public int PlayedCount { get; set; }

        /// <summary>
        /// 変化手順のアニメーションを再生する際に、
        /// MoveCountを設定しなおし、盤上の指し手・
        /// 取った駒のモーションを最初から再生させるならば
        /// trueを設定します。
        /// </summary>
        public bool IsResetInterval { get; set; }

        /// <summary>
        /// 指し手再生中に背景の色を季節の変わり目ごとに
        /// 変更するならばtrueを設定します。
        /// </summary>
        public bool IsChangeBackgroundSeason { get; set; }

        #endregion

        /// <summary>
        /// The iterator runs lazily: nothing here, not even AutoPlayStarted, happens until the base
        /// class begins enumerating.
        /// </summary>
        private IEnumerable<bool> MakeUpdateEnumerator()
        {
            // アニメーションの再生を開始するイベント処理

            AutoPlayStarted();

            // エフェクト・駒移動のページ削りを行う

            foreach (var value in EffectFadeExecutor(false))
                yield return value;

            foreach (var value in WaitExecutor(BeginningInterval))
                yield return value;
            
            // 手を一手分動かす

            foreach (var value in DoMoveExecutor())
            {
                // When season changes are enabled, each step of the move phase first passes the
                // board's current move count to the effect manager, so the background follows the
                // move being shown.
                if (IsChangeBackgroundSeason && (EffectManager != null))
                    EffectManager.ChangeMoveCount(Board.MoveCount);
                yield return value;
            }

            foreach (var value in WaitExecutor(EndingInterval))
                yield return value;

            // エフェクト・駒移動のページ削りを行う

            foreach (var value in EffectFadeExecutor(true))
                yield return value;

            yield break;
        }

        /// <summary>
        /// AutoPlayが起動した際に実行します。
        /// </summary>
        private void AutoPlayStarted()
        {
            if (EffectManager != null)
            {
                // Effects are marked as auto-play effects unless the animation is flagged
                // important by the base class.
                EffectManager.IsAutoPlayEffect = !IsImportant;
                // Resetting the effect move count here and again on stop keeps one animation's
                // count from carrying into the next.
                EffectManager.EffectMoveCount = 0;
            }

            // The main view shows this animation's score while it plays; an instance whose Score
            // was never set shows none.
            Global.MainViewModel.VariationScore = Score;
        }

        /// <summary>
        /// AutoPlayが停止した際に実行します。
        /// </summary>
        private void AutoPlayStopped(object sender, EventArgs e)
        {
            if (EffectManager != null)
            {
                EffectManager.IsAutoPlayEffect = false;
                EffectManager.EffectMoveCount = 0;
            }

            // Cleared on stop so no variation score stays on screen after playback ends.
            Global.MainViewModel.VariationScore = null;
        }
    }
}
