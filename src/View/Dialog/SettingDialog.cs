/*
 * Binds the general settings controls to the settings object and to the view model, so each edit
 * changes the live settings at once. Image and quality choices go through BindCombo. The effect
 * and sound checkboxes are built at run time by AddFlagCheckBoxes. OnFormClosed then either saves
 * or reloads the settings, depending on how the dialog was closed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ragnarok;
using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;
using WhaleWatcher.Effects;
using WhaleWatcher.Model;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher.View.Dialog
{
    /// <summary>
    /// 全般設定ダイアログです。編集は設定に直接反映され、OKで保存、キャンセルで読み直します。
    /// </summary>
    public partial class SettingDialog : Form
    {
        private readonly BindingsCollection bindings;
        private readonly SettingDialogViewModel model;

        public SettingDialog(SettingDialogViewModel model)
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);

            this.bindings = new BindingsCollection(this);
            this.model = model;
            var st = model.Settings;

            // Each image combo shows and stores the same member, so the selected Title is what is
            // written to the setting.
            BindCombo(pieceImageComboBox, model.PieceImageDataList, "Title", "SD_PieceImageFileName");
            BindCombo(boardImageComboBox, model.BoardImageDataList, "Title", "SD_BoardImageFileName");
            BindCombo(pieceBoxImageComboBox, model.PieceBoxImageDataList, "Title", "SD_PieceBoxImageFileName");
            BindCombo(renderingQualityComboBox, EnumEx.GetWrappedValues<RenderingQuality>().ToList(), "Value", "SD_RenderingQuality");
            // This overrides the display member set by BindCombo, so users see Label while Value
            // is what gets stored.
            renderingQualityComboBox.DisplayMember = "Label";
            bindings.Add(boardOpacityUpDown, "Value", st, "SD_BoardOpacity");

            // The four interval boxes bind to view model properties, while the move counts and
            // checkboxes bind directly to the settings.
            bindings.Add(autoPlayIntervalUpDown, "Value", model, "AutoPlayIntervalSeconds");
            bindings.Add(moveIntervalUpDown, "Value", model, "AutoPlayMoveIntervalSeconds");
            bindings.Add(beginningIntervalUpDown, "Value", model, "AutoPlayBeginningIntervalSeconds");
            bindings.Add(endingIntervalUpDown, "Value", model, "AutoPlayEndingIntervalSeconds");
            bindings.Add(minimumMoveCountUpDown, "Value", st, "SD_AutoPlayMinimumMoveCount");
            bindings.Add(maximumMoveCountUpDown, "Value", st, "SD_AutoPlayMaximumMoveCount");

            bindings.Add(autoShowGameInfoCheckBox, "Checked", st, "SD_IsAutoShowGameInfo");
            bindings.Add(autoShowKifuInfoCheckBox, "Checked", st, "SD_IsAutoShowKifuInfo");
            bindings.Add(autoShowScoreGraphCheckBox, "Checked", st, "SD_IsAutoShowScoreGraph");
            bindings.Add(useEffectCheckBox, "Checked", st, "SD_IsUseEffect");

            // Flags and labels are parallel arrays: each label must sit at the same index as its
            // flag, and labels must be at least as long as flags.
            AddFlagCheckBoxes(effectFlagPanel,
                new Enum[] { EffectFlag.PrevSquare, EffectFlag.MovableSquare, EffectFlag.Teban, EffectFlag.Move, EffectFlag.Castle, EffectFlag.AutoPlay, EffectFlag.Eye_Catch },
                new[] { "直前の指し手のマス", "移動できるマス", "手番", "駒の移動", "囲い", "自動再生", "アイキャッチ" });
            AddFlagCheckBoxes(soundFlagPanel,
                new Enum[] { SoundFlags.Countdown, SoundFlags.ComputerCountdown, SoundFlags.Move, SoundFlags.Effect },
                new[] { "秒読み", "コンピュータの秒読み", "駒音", "エフェクトの音" });
        }

        private void BindCombo(ComboBox comboBox, object dataSource, string valueMember, string settingName)
        {
            // The members are set before DataSource, so the list is bound with them from the
            // start.
            comboBox.DisplayMember = valueMember;
            comboBox.ValueMember = valueMember;
            comboBox.DataSource = dataSource;
            bindings.Add(comboBox, "SelectedValue", model.Settings, settingName);
        }

        private void AddFlagCheckBoxes(FlowLayoutPanel panel, Enum[] flags, string[] labels)
        {
            for (var i = 0; i < flags.Length; i++)
            {
                // The flag is copied into a local so that each handler keeps its own value;
                // capturing i would leave every handler reading flags at the final index after the
                // loop.
                var flag = flags[i];
                // Checked is set in the initializer before the handler is attached, so building
                // the boxes does not call SetFlag.
                var checkBox = new CheckBox { Text = labels[i], AutoSize = true, Checked = model.HasFlag(flag) };
                checkBox.CheckedChanged += (_, __) => model.SetFlag(flag, checkBox.Checked);
                panel.Controls.Add(checkBox);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // The bindings have already written every edit into the settings, so any close other
            // than OK reloads them to discard the changes. OK comes from okButton, or from Enter
            // through AcceptButton.
            if (DialogResult == DialogResult.OK)
                model.Settings.Save();
            else
                model.Settings.Reload();
        }
    }
}
