/*
 * Lets the user pick one engine from a drop-down list and ties that choice to a UsiEngineHolder.
 * Each change to a non-null selection starts creating that engine in the background, and clearing
 * the selection disconnects it. SelectedEngine later reads the engine from the holder.
 * EngineNameChanged is raised after every selection change, so a binding on EngineName can follow
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Ragnarok;
using Ragnarok.Shogi;

using WhaleWatcher.Usi;

namespace WhaleWatcher.View.Controls
{
    /// <summary>
    /// 思考エンジンを選ぶコントロールです。選んだエンジンはすぐに裏で作成を始めます。
    /// </summary>
    public class EngineSelectControl : UserControl
    {
        private readonly GroupBox groupBox = new GroupBox();
        private readonly ComboBox comboBox = new ComboBox();
        private readonly UsiEngineHolder holder = new UsiEngineHolder();

        public EngineSelectControl()
        {
            // DropDownList keeps the user from typing a name that is not in the list.
            this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox.Dock = DockStyle.Top;
            this.comboBox.SelectedIndexChanged += OnSelectedIndexChanged;
            this.groupBox.Dock = DockStyle.Fill;
            // Mono sizes an auto-sized control around a docked child as empty.
            MinimumSize = new System.Drawing.Size(240, 60);
            this.groupBox.Controls.Add(this.comboBox);
            Controls.Add(this.groupBox);
        }

        /// <summary>
        /// 選択が変わると呼ばれます（EngineNameの双方向バインディング用）。
        /// </summary>
        public event EventHandler EngineNameChanged;

        public string Title
        {
            get { return this.groupBox.Text; }
            set { this.groupBox.Text = value; }
        }

        public BWType BWType { get; set; }

        public bool DisablePonderOption { get; set; }

        /// <summary>
        /// 選択中のエンジン名です。まだ何も選ばれていなければ、その名前のエンジンを選びます。
        /// </summary>
        public string EngineName
        {
            get { var data = SelectedEngineData; return data != null ? data.Name : null; }
            set
            {
                // Fills only an empty selection: the value is ignored when an engine is already
                // chosen, and a name that is not in the list leaves the selection empty.
                if (SelectedEngineData == null)
                {
                    SelectedEngineData = this.comboBox.Items.OfType<UsiEngineData>().FirstOrDefault(d => d.Name == value);
                }
            }
        }

        public UsiEngineData SelectedEngineData
        {
            get { return this.comboBox.SelectedItem as UsiEngineData; }
            set
            {
                if (value == null)
                {
                    // When something was selected, index -1 clears the box and raises
                    // SelectedIndexChanged, which disconnects the engine.
                    this.comboBox.SelectedIndex = -1;
                }
                else
                {
                    this.comboBox.SelectedItem = value;
                }
            }
        }

        public Guid SelectedEngineId
        {
            get { var data = SelectedEngineData; return data != null ? data.Id : Guid.Empty; }
        }

        /// <summary>
        /// 作成したエンジンを取得します（作成中なら待ちます）。失敗したか未選択ならnullです。
        /// </summary>
        public UsiEngine SelectedEngine
        {
            // The selection is checked first, so a cleared box returns null without asking the
            // holder.
            get { return SelectedEngineData != null ? this.holder.GetEngine(true) : null; }
        }

        public void SetEngineList(IEnumerable<UsiEngineData> list)
        {
            this.comboBox.Items.Clear();
            // Replaces the whole list, and no item is selected after AddRange.
            this.comboBox.Items.AddRange(list.Cast<object>().ToArray());
        }

        public void DisconnectEngine()
        {
            this.holder.Disconnect();
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var data = SelectedEngineData;
            // A null selection disconnects the engine instead of starting one, so no engine is
            // left running for a cleared box.
            if (data == null)
            {
                this.holder.Disconnect();
            }
            else
            {
                this.holder.StartCreate(data, Title);
            }
            EngineNameChanged.SafeRaiseEvent(this, EventArgs.Empty);
        }
    }
}
