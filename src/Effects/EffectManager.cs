/*
 * Holds the display options for board effects as change-notifying properties, and builds the
 * game-over and castle-test effects on request. The constructor seeds the options from the
 * settings, or from defaults when none are given. Both factories read the shogi element through
 * LibGlobal on each call and do nothing when it is missing. The game-over factory returns its
 * effect to the caller, while the castle test hands its effect straight to AddEffect, which starts
 * any non-null effect.
 */
using System;
using System.Drawing;
using Ragnarok.Extra.Effect;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Effects;

namespace WhaleWatcher.Effects
{
    /// <summary>
    /// 盤面のエフェクトを作成し、表示を依頼します。
    /// </summary>
    /// <remarks>
    /// The effects are built from the EffectParam classes and handed to the renderer, which in
    /// this build draws nothing and ends each effect at once.
    /// </remarks>
    public sealed class EffectManager : NotifyObject
    {
        public EffectManager()
            : this(null)
        {
        }

        /// <summary>
        /// With null settings, effects are on and both flags are Default. Otherwise the effect flag
        /// and the on/off switch come from SD_EffectFlag and SD_IsUseEffect. The background flag is
        /// Default in both cases.
        /// </summary>
        public EffectManager(Settings settings)
        {
            EffectFlag = settings != null ? settings.SD_EffectFlag : EffectFlag.Default;
            BackgroundEffectFlag = EffectFlag.Default;
            EffectEnabled = settings == null || settings.SD_IsUseEffect;
        }

        public GLBackgroundElement Background { get; set; }

        public EffectFlag EffectFlag
        {
            get { return GetValue<EffectFlag>(); }
            set { SetValue(value); }
        }

        public EffectFlag BackgroundEffectFlag
        {
            get { return GetValue<EffectFlag>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// エフェクトを使うかどうかを取得または設定します。
        /// </summary>
        public bool EffectEnabled
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Another name for EffectEnabled; reading or writing it goes to the same stored value and
        /// the same change notice.
        /// </summary>
        public bool IsUseEffect
        {
            get { return EffectEnabled; }
            set { EffectEnabled = value; }
        }

        /// <summary>
        /// 自動再生中のエフェクトかどうかを取得または設定します。
        /// </summary>
        public bool IsAutoPlayEffect
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 自動再生で指した手数です。
        /// </summary>
        public int EffectMoveCount
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 局面の手数です。背景はこれに合わせて変わります。
        /// </summary>
        public int MoveCount
        {
            get { return GetValue<int>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// 背景画像の番号です。
        /// </summary>
        public int BackgroundImageIndex
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

        public bool InTheBackgroundEffectEnabledMode
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool InTheCastleEffectEnabledMode
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Sets a fixed dark grey clear colour, RGB 48, 48, 48, on the given container.
        /// </summary>
        public void SetupBackColor(GLContainer container)
        {
            container.ClearColor = Color.FromArgb(48, 48, 48);
        }

        public void InitEffect(BWType turn)
        {
            // Resets the count of moves played by auto-play to zero for a new start.
            EffectMoveCount = 0;
        }

        public void ChangeMoveCount(int moveCount)
        {
            // MoveCount has a private setter, so outside code changes it only through this method.
            MoveCount = moveCount;
        }

        /// <summary>
        /// Read on every access, so it follows whatever element Global.SetMainForm last stored; the
        /// null checks below cover the time before that.
        /// </summary>
        private GLShogiElement Shogi
        {
            get { return LibGlobal.ShogiElement; }
        }

        /// <summary>
        /// 対局終了時のエフェクトを作ります。エフェクトが無効ならnullです。
        /// </summary>
        public EffectObject CreateGameOverEffect(GameReason reason, BWType winTurn)
        {
            // Returns null when effects are off or no shogi element exists yet, so callers must
            // check the result.
            if (!EffectEnabled || Shogi == null)
                return null;

            // A resignation picks the Resign effect, and every other reason uses the general
            // game-over effect. The parameter carries the winning side.
            var name = reason == GameReason.Resign ? EffectTable.Resign : EffectTable.GameOver;
            return EffectLoader.Load(name, new TebanEffectParam(Shogi, winTurn));
        }

        /// <summary>
        /// 囲いのエフェクトを試しに表示します。
        /// </summary>
        public void AddCastleTestEffect(int index)
        {
            // Out-of-range indexes are ignored rather than thrown. This test does not look at
            // EffectEnabled, unlike the game-over factory.
            if (Shogi == null || index < 0 || index >= CastleInfo.CastleTable.Count)
                return;

            var castle = CastleInfo.CastleTable[index];
            // The castle is always shown at the same square, for Black.
            var square = new Square(5, 9);
            AddEffect(EffectLoader.Load(EffectTable.Castle, new CastleEffectParam(Shogi, castle, square, BWType.Black)));
        }

        public void AddEffect(EffectObject effect)
        {
            // A null effect, such as a failed load, is ignored.
            if (effect != null)
                effect.Start();
        }
    }
}
