/*
 * Lets the settings dialog edit Global.Settings in place. The image lists are copied from the main
 * view model when the dialog is created. The auto play intervals are exposed as seconds over
 * TimeSpan settings. Effect and sound options are read and written one bit at a time through
 * HasFlag and SetFlag, which pick the target field by the flag's enum type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ragnarok.ObjectModel;
using WhaleWatcher.Effects;
using WhaleWatcher.Model;

namespace WhaleWatcher.ViewModel
{
    /// <summary>
    /// 設定ダイアログのViewModelです。Global.Settingsを直接編集します。
    /// </summary>
    public sealed class SettingDialogViewModel : NotifyObject
    {
        public SettingDialogViewModel()
        {
            Settings = Global.Settings;
            var main = Global.MainViewModel;
            // ToList takes a snapshot, so later changes to the main view model's lists do not
            // reach an open dialog.
            PieceImageDataList = main.PieceImageDataList.ToList();
            BoardImageDataList = main.BoardImageDataList.ToList();
            PieceBoxImageDataList = main.PieceBoxImageDataList.ToList();
        }

        public Settings Settings { get; private set; }

        /// <summary>
        /// 選べる画像です。設定には画像のTitleが入ります。
        /// </summary>
        public List<ImageData> PieceImageDataList { get; private set; }
        public List<ImageData> BoardImageDataList { get; private set; }
        public List<ImageData> PieceBoxImageDataList { get; private set; }

        // 自動再生の時間を秒で扱います。
        public double AutoPlayIntervalSeconds
        {
            get { return Settings.SD_AutoPlayInterval.TotalSeconds; }
            // Fractions carry through both ways: 1.5 becomes a TimeSpan of 1.5 seconds, and
            // TotalSeconds reads back 1.5.
            set { Settings.SD_AutoPlayInterval = TimeSpan.FromSeconds(value); }
        }

        public double AutoPlayMoveIntervalSeconds
        {
            get { return Settings.SD_AutoPlayMoveInterval.TotalSeconds; }
            set { Settings.SD_AutoPlayMoveInterval = TimeSpan.FromSeconds(value); }
        }

        public double AutoPlayBeginningIntervalSeconds
        {
            get { return Settings.SD_AutoPlayBeginningInterval.TotalSeconds; }
            set { Settings.SD_AutoPlayBeginningInterval = TimeSpan.FromSeconds(value); }
        }

        public double AutoPlayEndingIntervalSeconds
        {
            get { return Settings.SD_AutoPlayEndingInterval.TotalSeconds; }
            set { Settings.SD_AutoPlayEndingInterval = TimeSpan.FromSeconds(value); }
        }

        /// <summary>
        /// EffectFlagまたはSoundFlagsの一つのビットが設定されているかを取得します。
        /// </summary>
        public bool HasFlag(Enum flag)
        {
            // Any flag that is not an EffectFlag is tested against the sound flags.
            return flag is EffectFlag ? Settings.SD_EffectFlag.HasFlag(flag) : Settings.SD_SoundFlag.HasFlag(flag);
        }

        public void SetFlag(Enum flag, bool value)
        {
            // OR sets the bit and AND with its complement clears it; for example, clearing 0b100
            // from 0b101 leaves 0b001, and other bits are untouched.
            if (flag is EffectFlag)
            {
                var bit = (EffectFlag)flag;
                Settings.SD_EffectFlag = value ? Settings.SD_EffectFlag | bit : Settings.SD_EffectFlag & ~bit;
            }
            else
            {
                // A flag from any enum other than EffectFlag or SoundFlags fails this cast.
                var bit = (SoundFlags)flag;
                Settings.SD_SoundFlag = value ? Settings.SD_SoundFlag | bit : Settings.SD_SoundFlag & ~bit;
            }
        }
    }
}
