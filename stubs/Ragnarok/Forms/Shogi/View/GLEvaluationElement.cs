// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Stand-in of the OpenGL renderer that draws plainly with GDI+: the evaluation value as text.
namespace Ragnarok.Forms.Shogi.View
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Ragnarok.Forms.Input;
    using Ragnarok.Shogi;
    using WhaleLibrary.Effects;

    public enum EvaluationValueMode { Score, User }

    /// <summary>
    /// Shows "評価値" and the value (clamped to ±MaxValue) in its box (centred on Coord,
    /// BaseScale x Scale in size) with the selected image set's name.
    /// </summary>
    public class GLEvaluationElement : GLElement
    {
        private readonly Dictionary<string, Type> internalTypes = new Dictionary<string, Type>();
        private static readonly Font valueFont = CreateFont(22, FontStyle.Bold), textFont = CreateFont(13);

        public GLEvaluationElement()
        {
            MaxValue = 9999;
            ImageSetList = new List<ImageSetInfo>();
        }

        public Score Score { get; set; }
        public EvaluationValueMode ValueMode { get; set; }
        /// <summary>The value shown when ValueMode is User.</summary>
        public int UserValue { get; set; }
        public double MaxValue { get; set; }
        public List<ImageSetInfo> ImageSetList { get; set; }
        public ImageSetInfo SelectedImageSet { get; set; }

        /// <summary>An element type for image sets of that internal type (kept only).</summary>
        public void AddInternalType(string name, Type type)
        {
            this.internalTypes[name] = type;
        }

        /// <summary>The text of the value: "+123", "-45", "詰3手"; "---" without a score.</summary>
        public string ValueText
        {
            get
            {
                if (ValueMode == EvaluationValueMode.Score && Score == null)
                {
                    return "---";
                }
                if (ValueMode == EvaluationValueMode.Score && Score.ScoreType == ScoreType.Mate)
                {
                    return (Score.IsMateWin ? "+詰" : "-詰") + Math.Abs(Score.Mate) + "手";
                }
                var value = ValueMode == EvaluationValueMode.User ? UserValue : Score.Value;
                return Math.Max(-MaxValue, Math.Min(MaxValue, value)).ToString("+0;-0;0");
            }
        }

        public override void Render(Graphics g, float sx, float sy)
        {
            var r = Bounds;
            Fill(g, Color.FromArgb((int)(150 * Math.Max(0, Math.Min(1, Opacity))), 0, 0, 40), r);
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                var name = ValueMode == EvaluationValueMode.Score && Score != null && !string.IsNullOrEmpty(Score.Name) ? " (" + Score.Name + ")" : "";
                var lines = new[] { "評価値" + name, ValueText, SelectedImageSet == null ? "" : SelectedImageSet.Name ?? SelectedImageSet.Id };
                for (int i = 0; i < 3; i++)
                {
                    g.DrawString(lines[i], i == 1 ? valueFont : textFont, Brushes.White, new RectangleF(r.X, r.Y + r.Height * i / 3, r.Width, r.Height / 3), format);
                }
            }
        }

        /// <summary>Parameter: the element.</summary>
        public static readonly ICommand OpenEvaluationSettingDialog = new RelayCommand(
            (_, e) => ShowSettingDialog(e.Parameter as GLEvaluationElement),
            (_, e) => e.CanExecute = e.Parameter is GLEvaluationElement);

        private static void ShowSettingDialog(GLEvaluationElement element)
        {
            if (element == null)
            {
                return;
            }
            using (var form = new Form { Text = "評価値画像の設定", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false,
                                         ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(300, 118) })
            {
                var sets = (element.ImageSetList ?? new List<ImageSetInfo>()).ToList();
                var imageCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(100, 12, 185, 24) };
                imageCombo.Items.Add("なし");
                imageCombo.Items.AddRange(sets.Select(s => (object)(s.Name ?? s.Id ?? "")).ToArray());
                imageCombo.SelectedIndex = sets.IndexOf(element.SelectedImageSet) + 1;
                var modeCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(100, 44, 185, 24) };
                modeCombo.Items.AddRange(new object[] { "評価値", "ユーザー値" });
                modeCombo.SelectedIndex = (int)element.ValueMode;
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(124, 80, 75, 26) };
                var cancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(210, 80, 75, 26) };
                form.Controls.AddRange(new System.Windows.Forms.Control[]
                {
                    new Label { Text = "画像セット", Bounds = new Rectangle(12, 15, 85, 20) }, imageCombo,
                    new Label { Text = "表示する値", Bounds = new Rectangle(12, 47, 85, 20) }, modeCombo, ok, cancel,
                });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(Form.ActiveForm) == DialogResult.OK)
                {
                    element.SelectedImageSet = imageCombo.SelectedIndex > 0 ? sets[imageCombo.SelectedIndex - 1] : null;
                    element.ValueMode = (EvaluationValueMode)modeCombo.SelectedIndex;
                }
            }
        }
    }
}
