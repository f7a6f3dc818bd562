/*
 * A secondary shogi board window whose drawing is done entirely by a GL container holding a
 * background element and a board element. The constructor builds those elements, binds the toolbar
 * items to commands, gives the board its own effect manager, and binds its Board to the view
 * model. While the form is open, each tick of the global frame timer advances and then renders the
 * container; closing the form detaches that handler. Left and Right keys step the board back and
 * forward, and window resizing keeps the 640:360 aspect ratio unless Shift is held.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;
using Ragnarok.Forms.Input;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.Forms.Utility;
using Ragnarok.Shogi;
using Shogi = Ragnarok.Forms.Shogi;
using WhaleWatcher.ViewModel;
using WhaleWatcher.Effects;
using WhaleWatcher.Command;
using Ragnarok.Forms;

namespace WhaleWatcher.View
{
    public partial class AnotherBoardForm : Form
    {
        #region コンストラクタ
	#region AnotherBoardForm(viewModel)
	/// <summary>
	/// InitializeElement must run before the bindings, the effect manager and the size adjustment,
	/// because all three use shogiElement, backgroundElement or glContainer.
	/// </summary>
	public AnotherBoardForm(AnotherBoardFormViewModel model)
        {
            InitializeComponent();
	    InitializeElement();
            ViewUtil.InitializeForm(this);

            this.bindings = new BindingsCollection(this);

	    BindMenuCommands();

            this.EffectManager = new EffectManager()
            {
                EffectEnabled = true,
                EffectFlag = Global.EffectManager.EffectFlag & ~EffectFlag.Eye_Catch,    // 目玉が出現するのは盤面ウィンドウのみとする
                Background = this.backgroundElement,
                BackgroundEffectFlag = Global.EffectManager.BackgroundEffectFlag,
                IsAutoPlayEffect = false,   // 自動再生のエフェクトは出さない
            };

            this.shogiElement.EffectManager = this.EffectManager;

            // Grows the form by exactly the gap needed for a 480x270 GL area: with the designer's
            // 431x237 container, Width grows by 49 and Height by 33, and the toolbar and borders
            // stay as they were.
            this.Width += 480 - this.glContainer.Width;
            this.Height += 270 - this.glContainer.Height;

	    // From here on, the view model's Board and the board element's Board are linked through
	    // the bindings collection.
	    this.bindings.Add(this.shogiElement, "Board", model, "Board");

            // Nothing else drives animation or redraw here, so if the frame timer is null the
            // board is never rendered.
            if(Global.FrameTimer != null)
            {
                Global.FrameTimer.EnterFrame += this.FrameTick;
            }
        }
	#endregion
        #endregion

        #region メソッド
	#region 初期化
	/// <summary>
	/// The background's z-order of 0 puts it beneath the board's 200. Both elements use a 640x360
	/// scale, which matches the container's ScreenWidth and ScreenHeight. The board starts from a
	/// clone of the global node tree's current board and uses the main view model's images, opacity
	/// and player names.
	/// </summary>
	private void InitializeElement()
        {
            var mainViewModel = Global.MainViewModel;

            this.shogiElement = new GLShogiElement()
            {
                IsTimeVisible = false,
                BaseZOrder = 200,
                Scale = new Ragnarok.Utility.Point3d(640, 360, 1),
                Board = Global.NodeTree.Board.Clone(),
                BoardBitmap = mainViewModel.BoardImage,
                PieceBitmap = mainViewModel.PieceImage,
                PieceBoxBitmap = mainViewModel.PieceBoxImage,
                BoardOpacity = mainViewModel.BoardOpacity,
                BlackPlayerName = mainViewModel.BlackPlayerName,
                WhitePlayerName = mainViewModel.WhitePlayerName,
            };

            this.backgroundElement = new GLBackgroundElement()
            {
                BaseZOrder = 0,
                Scale = new Ragnarok.Utility.Point3d(640, 360, 1),
            };

            this.glContainer.GLElements.Add(this.backgroundElement);
            this.glContainer.GLElements.Add(this.shogiElement);
        }

        private void BindMenuCommands()
        {
            CommandUtil.BindMenuCommand(typeof(AnotherBoardCommands), this.iconMenuToolStrip.Items.OfType<ToolStripItem>(), this);
        }
	#endregion

	#region (override)OnLoad(e)
	protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            // Runs after layout, so this is the size of the toolbar plus the window frame. WndProc
            // subtracts it so that only the GL area is held to the aspect ratio.
            this.sizeWithoutGLContainer = new Size(this.Width - this.glContainer.Width, this.Height - this.glContainer.Height);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Detaching the handler stops the global timer from calling into a closed form.
            if (Global.FrameTimer != null)
            {
                Global.FrameTimer.EnterFrame -= this.FrameTick;
            }

            base.OnFormClosed(e);
        }
        #endregion
	#endregion

	#region プロパティ
	#region EffectManager
	public EffectManager EffectManager
	{
	    get;
	    private set;
	}
	#endregion
	#endregion

        #region プロパティエイリアス
	#region Board
	public Board Board
	{
	    get { return this.shogiElement.Board; }
	    set { this.shogiElement.Board = value; }
	}
	#endregion

	#region ViewSide
	public BWType ViewSide
	{
	    get { return this.shogiElement.ViewSide; }
	    set { this.shogiElement.ViewSide = value; }
	}
	#endregion

	#region AutoPlayState
	public Shogi.AutoPlayState AutoPlayState
	{
	    get { return this.shogiElement.AutoPlayState; }
	}
	#endregion

	#region StartAutoPlay(autoPlay)
	public void StartAutoPlay(Shogi.AutoPlay autoPlay)
        {
            // Calls made before the element exists are ignored.
            if (this.shogiElement == null)
                return;
            
            this.shogiElement.StartAutoPlay(autoPlay);
	}
	#endregion
	#region StopAutoPlay()
	public void StopAutoPlay()
        {
            if (this.shogiElement == null)
                return;

            this.shogiElement.StopAutoPlay();
	}
	#endregion
	#endregion

	#region イベントハンドラ
        private void FrameTick(object sender, FrameEventArgs e)
        {
            // Advancing before rendering means each frame draws the state that was just updated.
            DoEnterFrame(e.ElapsedTime);
            DoRender();
        }
	#endregion

        #region GLコンテナ用
	#region DoEnterFrame(elapsedTime)
	public void DoEnterFrame(TimeSpan elapsedTime)
        {
            this.glContainer.DoEnterFrame(elapsedTime);
        }
	#endregion
	#region DoRender()
	public void DoRender()
        {
            this.glContainer.DoRender();
        }
	#endregion
        #endregion

        #region (override)ProcessCmdKey(...)
	/// <summary>
	/// The key is still passed to base, and its result is returned, after the undo or redo runs.
	/// Ctrl+Left and other modified keys are skipped.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
	    // 修飾キーが何も押されてなかったら
	    if((keyData & Keys.Modifiers) == 0)
	    {
		// 左キーで戻る、右キーで進む
		switch (keyData)
		{
		    case Keys.Left:
			ShogiCommands.Undo.Execute(this.shogiElement);
			break;
		    case Keys.Right:
			ShogiCommands.Redo.Execute(this.shogiElement);
			break;
		}
	    }
	    return base.ProcessCmdKey(ref msg, keyData);
        }
	#endregion

	#region Paint等
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // このウィンドウではダブルバッファリング不要
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // このウィンドウでは描画不要
        }
	#endregion

	#region (override)WndProc(ref Message)
	protected override void WndProc(ref Message m)
        {
            const int WM_SIZING = 0x0214;

	    // Example: with 640/360 ≈ 1.78, dragging an edge reshapes the rectangle so that the GL
	    // area stays at about 1.78:1.
	    if (m.Msg == WM_SIZING)
	    {
		if (ModifierKeys.HasFlag(Keys.Shift) == false)
		{
		    int width = this.glContainer.ScreenWidth;
		    int height = this.glContainer.ScreenHeight;

		    ViewUtil.ResizeAspectRatio(ref m, (double)width / height, this.sizeWithoutGLContainer.Width, this.sizeWithoutGLContainer.Height);
		}
	    }
	    base.WndProc(ref m);
        }
        #endregion
    }
}
