/*
 * Hosts the main window: an OpenGL container that layers a background, a shogi board and two
 * evaluation images, plus menus and a toolbar wired to commands and to a view model. The
 * constructor builds the controls, then the GL elements, bindings and effect manager, then
 * subscribes to the shared frame timer. Each timer tick advances every element, but a render
 * happens only when the frame was not skipped or a second has passed since the last one. OnLoad
 * fixes the initial size and the non-GL margin that WndProc later uses to keep the drawing area's
 * aspect ratio while resizing. Closing asks for confirmation outside Edit mode and then
 * unsubscribes from the timer.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;

using Ragnarok;
using Ragnarok.Utility;
using Ragnarok.Forms.Utility;
using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;
using Ragnarok.Forms.Input;
using Ragnarok.Shogi;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.Forms.Shogi;
using WhaleWatcher.Command;
using WhaleWatcher.AppModes;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleLibrary.View;
using WhaleLibrary.View.Controls;
using WhaleLibrary.Effects;
using WhaleWatcher.Effects;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher.View {
  public class MainForm:Form {
    readonly BindingsCollection bindings;
    /// <summary>
    /// Times the current FPS sampling window; FrameTick restarts it once 1000 ms or more have
    /// accumulated.
    /// </summary>
    readonly Stopwatch stopwatch = new Stopwatch();
    /// <summary>
    /// Form size minus GL container size, i.e. the menu, toolbar and window frame; set in OnLoad
    /// and used by WndProc so the aspect constraint covers only the GL area.
    /// </summary>
    Size sizeWithoutGLContainer;
    /// <summary>
    /// Environment.TickCount at the last render, used to force at least one render per 1000 ms even
    /// when every frame is being skipped.
    /// </summary>
    long prevRenderTick;
    /// <summary>
    /// Frames counted since the stopwatch last restarted; reset together with it.
    /// </summary>
    int frameCount;

    public GLShogiElement ShogiElement { get; private set; }
    public GLBackgroundElement BackgroundElement { get; private set; }
    public GLEvaluationElement EvaluationElement1 { get; private set; }
    public GLEvaluationElement EvaluationElement2 { get; private set; }
    public EffectManager EffectManager { get; private set; }

    /// <summary>
    /// Order matters: InitializeComponent must create glContainer before InitializeElement adds
    /// elements to it, the bindings collection must exist before Bind clears and fills it, and
    /// EffectManager needs BackgroundElement, so it comes after InitializeElement.
    /// </summary>
    public MainForm(MainViewModel model) {
      if (model == null) {
        throw new ArgumentNullException("model");
      }

      InitializeComponent();
      InitializeElement();

      ViewUtil.InitializeForm(this);
      this.bindings = new BindingsCollection(this);

      BindMenuCommands();
      Bind(model);

      EffectManager = new EffectManager(Global.Settings) {
        Background = BackgroundElement,
        IsUseEffect = true,
      };
      // The board element and the container's back color both take the same effect manager, so
      // effects and background share one instance.
      ShogiElement.EffectManager = EffectManager;
      EffectManager.SetupBackColor(glContainer);

      // Title is the entry assembly name and version; in unpublished builds FrameTick overwrites
      // it with the FPS once per second.
      var name = Assembly.GetEntryAssembly().GetName();
      Text = string.Format("{0} {1}", name.Name, name.Version);

      // ウィンドウの位置を設定
      ViewUtil.LoadLocation(this, this.bindings, "AS_MainFormOpened", "AS_MainFormLocation");

      // Without a frame timer nothing subscribes, so this form never advances or renders through
      // FrameTick.
      if (LibGlobal.FrameTimer != null) {
        LibGlobal.FrameTimer.EnterFrame += FrameTick;
      }
      Global.SetMainForm(this);
      // Seeding both timers here makes the first FPS window and the one-second render fallback
      // start at construction.
      prevRenderTick = Environment.TickCount;
      stopwatch.Start();
    }

    /// <summary>
    /// Z orders stack the layers: background 0, board 100 (using 100-101), evaluation images 102.
    /// The 640x360 scale of background and board matches the container's ScreenWidth and
    /// ScreenHeight set in InitializeComponent.
    /// </summary>
    void InitializeElement() {
      BackgroundElement = new GLBackgroundElement() {
        BaseZOrder = 0,
        BaseScale = new Point3d(640, 360, 1),
      };

      ShogiElement = new GLShogiElement(LibGlobal.BoardModel) {
        IsTimeVisible = true,
        BaseZOrder = 100,
        BaseScale = new Point3d(640, 360, 1),
        BoardOpacity = 0.6,
      };

      // 100-101: 盤面オブジェクト
      // 102: 評価値オブジェクト
      EvaluationElement1 = new GLEvaluationElement() {
        BaseZOrder = ShogiElement.BaseZOrder + 2,
        MaxValue = 30000,
        BaseScale = new Point3d(140, 140, 1),
        Coord = new Point3d(565, 90, 0)
      };
      // Copies z order, MaxValue and scale from the first element, so it must be created after it;
      // the two differ only in Coord.
      EvaluationElement2 = new GLEvaluationElement() {
        BaseZOrder = EvaluationElement1.BaseZOrder,
        MaxValue = EvaluationElement1.MaxValue,
        BaseScale = EvaluationElement1.BaseScale,
        Coord = new Point3d(75, 280, 0)
      };

      // Both elements register the same "live2d" key, so either can host a GLLive2DElement.
      EvaluationElement1.AddInternalType("live2d", typeof(GLLive2DElement));
      EvaluationElement2.AddInternalType("live2d", typeof(GLLive2DElement));

      // 画像アイテムの登録
      glContainer.GLElements.Add(BackgroundElement);
      // Elements are added in back-to-front order, background first.
      glContainer.GLElements.Add(ShogiElement);
      glContainer.GLElements.Add(EvaluationElement1);
      glContainer.GLElements.Add(EvaluationElement2);
    }

    void BindMenuCommands() {
      Commands.BindMenuCommand(mainMenuStrip.Items.OfType<ToolStripItem>());
      Commands.BindMenuCommand(iconMenuToolStrip.Items.OfType<ToolStripItem>());

      // The evaluation settings item is bound with EvaluationElement1 as its parameter;
      // EvaluationElement2 gets no dialog of its own here.
      CommandManager.AddCommandBinding(settingEvaluationToolStripMenuItem, GLEvaluationElement.OpenEvaluationSettingDialog, EvaluationElement1);
    }

    /// <summary>
    /// Clears all bindings first, so calling Bind again with another model replaces the earlier
    /// bindings instead of stacking them. The image set infos are read once and shared by both
    /// evaluation elements, told apart by the numbers 1 and 2. Uri resolution replaces the last
    /// segment of DataDir unless it ends with a slash.
    /// </summary>
    public void Bind(MainViewModel model) {
      var resultAssetsDir = new Uri(LibGlobal.DataDir, "Evaluation");
      var assetInfos = InfoBase.ReadInfoDirectory<ImageSetInfo>(resultAssetsDir.LocalPath);

      bindings.Clear();
      model.BindShogi(ShogiElement, bindings);
      model.BindEvaluation(EvaluationElement1, 1, bindings, assetInfos);
      model.BindEvaluation(EvaluationElement2, 2, bindings, assetInfos);
      bindings.Add(visibleEvaluationToolStripMenuItem, "Checked", model, "IsUseEvaluationElement");
      bindings.Add(autoPlayToolStripButton, "Checked", LibGlobal.AutoPlayManager, "IsHandleAutoPlay");
      bindings.Add(moveArrowToolStripButton, "Checked", LibGlobal.MainBoardModel, "IsUseArrowVisible");
      // One-way, format only: for a MoveCount of 37 the label reads "手数 37".
      bindings.Add(moveCountToolStripLabel, "Text", LibGlobal.NodeTree, "MoveCount", BindingMode.OneWay, "手数 {0}");
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      // OpenGLの情報を出力
      var logFileUri = new Uri(LibGlobal.AsmDir, "logs/opengl.txt");
      // The log path is resolved against AsmDir with the same Uri rules as the Evaluation folder.
      LibGlobal.OutOpenGLInfo(logFileUri.LocalPath);

      // With UserPaint and AllPaintingInWmPaint, all painting goes through OnPaint, which is
      // empty, so GDI never draws over the GL surface.
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);

      // 初期サイズを設定
      Width += glContainer.ScreenWidth - glContainer.Width;
      Height += glContainer.ScreenHeight - glContainer.Height;

      // Taken after the resize above: the designer has a 640x406 client area with the GL container
      // at 640x354 against a 360-high screen, so Height grows by 6 and the margin is the rest of
      // the form around the container.
      sizeWithoutGLContainer = new Size(Width - glContainer.Width, Height - glContainer.Height);

      // エフェクトの先行読み込みを行う
      EffectTable.PreLoadEffects();
    }

    /// <summary>
    /// Any mode other than Edit triggers the question, with the mode's label in the text; anything
    /// but Yes cancels and skips base.OnClosing.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e) {
      if (AppMode.CurrentType != AppModeType.Edit) {
        var label = AppMode.CurrentType.GetLabel();
        var res = MessageBox.Show(this, label + "を実行中ですが終了しますか？", "終了確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (res != DialogResult.Yes) {
          e.Cancel = true;
          return;
        }
      }
      base.OnClosing(e);
    }

    /// <summary>
    /// Unsubscribing stops the timer from calling FrameTick on a closed form; MainWindow is cleared
    /// only while it still refers to this form, so another window registered there is left alone.
    /// </summary>
    protected override void OnClosed(EventArgs e) {
      if (LibGlobal.FrameTimer != null) {
        LibGlobal.FrameTimer.EnterFrame -= FrameTick;
      }
      if (LibGlobal.MainWindow == this) {
        LibGlobal.MainWindow = null;
      }
      base.OnClosed(e);
    }

    /// <summary>
    /// FPS is frames over elapsed time: 60 frames in 1000 ms gives 60.00, and 45 frames in 1500 ms
    /// gives 30.00.
    /// </summary>
    void FrameTick(object sender, FrameEventArgs e) {
      frameCount++;
      var time = stopwatch.ElapsedMilliseconds;
      if (time >= 1000) {
        if (Global.IsPublished == false) {
          var fps = frameCount * 1000.0 / time;
          Text = string.Format("FPS: {0:0.00}", fps);
        }
        stopwatch.Restart();
        frameCount = 0;
      }

      // Per-frame state always advances, even on skipped frames, so animation time does not fall
      // behind.
      DoEnterFrame(e.ElapsedTime);
      var tick = Environment.TickCount;
      // A skipped frame still renders if 1000 ms or more have passed since the last render, so the
      // screen never freezes for longer than about a second.
      if (!e.FrameSkipped || tick - prevRenderTick >= 1000) {
        DoRender();
        prevRenderTick = tick;
      }
    }

    public void DoEnterFrame(TimeSpan elapsedTime) {
      glContainer.DoEnterFrame(elapsedTime);
    }

    /// <summary>
    /// Both OnPaint and OnPaintBackground are empty, so this is the only path that draws the
    /// window.
    /// </summary>
    public void DoRender() {
      // レンダリング開始，終了は必ずこのメソッドを通してすること
      glContainer.DoRender();
    }

    /// <summary>
    /// Plain Left and Right step back and forward through moves. The Ctrl combinations work only in
    /// unpublished builds. The key is always passed to base afterwards, so menu shortcuts still
    /// work.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
      if ((keyData & Keys.Modifiers) == 0) {
        switch (keyData) {
        case Keys.Left:
          CommandUtil.ExecuteCommand(LibCommands.MoveUndo, null);
          break;
        case Keys.Right:
          CommandUtil.ExecuteCommand(LibCommands.MoveRedo, null);
          break;
        }
      }
      if (keyData.HasFlag(Keys.Control)) {
        if (Global.IsPublished == false) {
          // Only the Control bit is masked off, so Ctrl+Shift+Left leaves Shift set and matches no
          // case.
          switch (keyData & ~Keys.Control) {
          case Keys.Left:
            CommandUtil.ExecuteCommand(LibCommands.PrevBackgroundImageIndex, null);
            break;
          case Keys.Right:
            CommandUtil.ExecuteCommand(LibCommands.NextBackgroundImageIndex, null);
            break;
          case Keys.Down:
            CommandUtil.ExecuteCommand(LibCommands.DecEvaluationValue, null);
            break;
          case Keys.Up:
            CommandUtil.ExecuteCommand(LibCommands.IncEvaluationValue, null);
            break;
          }
          var ch = keyData & ~Keys.Control;
          // Maps NumPad1 through NumPad9 to 2 through 10: Ctrl+NumPad1 gives 2 and Ctrl+NumPad9
          // gives 10.
          if (Keys.NumPad1 <= ch && ch <= Keys.NumPad9) {
            var index = ch - Keys.NumPad1 + 2;
            LibGlobal.EffectManager.AddCastleTestEffect(index);
          }
        }
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Left empty so no background fill is drawn between GL frames.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e) {
      // ここでBackgroundPaintをしないようにすることにより
      // 緑色や灰色の背景が表示される問題を防ぐ
    }

    protected override void OnPaint(PaintEventArgs e) {
      // DoRender()以外での描画はしない
    }

    /// <summary>
    /// Only file drops are accepted, as copies; every other data format shows the no-drop cursor.
    /// </summary>
    protected override void OnDragEnter(DragEventArgs e) {
      base.OnDragEnter(e);
      e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    /// <summary>
    /// Only the first dropped file is loaded: its text is read and parsed as a game record, and any
    /// other paths are ignored.
    /// </summary>
    protected override void OnDragDrop(DragEventArgs e) {
      base.OnDragDrop(e);
      var paths = e.Data.GetData(DataFormats.FileDrop) as string[];
      if (paths != null && paths.Any()) {
        LibCommands.LoadKifu(new StringReader(LibCommands.ReadKifuText(paths[0])));
      }
    }

    /// <summary>
    /// While the user drags a window edge, the sizing rectangle is adjusted to keep the GL area at
    /// ScreenWidth:ScreenHeight (640:360, about 1.78) after subtracting the fixed margin. Holding
    /// Shift skips this and allows a free resize.
    /// </summary>
    protected override void WndProc(ref Message m) {
      if (m.Msg == ViewUtil.WM_SIZING && !Control.ModifierKeys.HasFlag(Keys.Shift)) { // WM_SIZING
        var scWidth = glContainer.ScreenWidth;
        var scHeight = glContainer.ScreenHeight;
        ViewUtil.ResizeAspectRatio(ref m, (double)scWidth / scHeight, sizeWithoutGLContainer.Width, sizeWithoutGLContainer.Height);
      }
      base.WndProc(ref m);
    }

    protected override void Dispose(bool disposing) {
      // The components container is disposed only when it was created; the GL elements are not
      // disposed here.
      if (disposing && components != null) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: each menu item and toolbar button carries a command name in Tag, and
    /// BindMenuCommands passes these items to Commands.BindMenuCommand. AllowDrop and KeyPreview
    /// enable the drag-drop and key handlers, and the GL container's screen size is fixed at
    /// 640x360.
    /// </summary>
    void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
      this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.編集EToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.copyKifuAsKifToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.copyKifuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.cSA形式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.kIF形式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.kI2形式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.copyBoardAsKifToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.copyBoardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.cSA形式ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.kIFKI2形式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.pasteKifuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.表示VToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.盤面反転TToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.visibleEvaluationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
      this.棋譜ウィンドウを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.情報ウィンドウを開くIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
      this.継ぎ盤を開くBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.対局ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.normalGameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.normalGameCurrentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
      this.analyzeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.観戦WToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
      this.csaGameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.floodgateGameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.局面編集BToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.startEditModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.stopEditModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.setNoHandicapBoardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.setProblemBoardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
      this.flipBoardPiecesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.flipTurnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.settingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.engineListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.settingDialogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.settingEvaluationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
      this.debugWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ヘルプHToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.エラーログ表示EToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ログ表示LToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.バージョン確認VToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.iconMenuToolStrip = new System.Windows.Forms.ToolStrip();
      this.gameToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
      this.analyzeToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
      this.resignToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.mulliganToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.hurryupToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.interruptToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
      this.autoPlayToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.moveArrowToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
      this.moveGotoFirstToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.undoContinueToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.undoToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.pauseToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.redoToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.redoContinueToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.moveGotoLastToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
      this.moveCountToolStripLabel = new System.Windows.Forms.ToolStripLabel();
      this.glContainer = new Ragnarok.Forms.Shogi.View.GLContainer();
      this.mainMenuStrip.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.iconMenuToolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainMenuStrip
      // 
      this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.編集EToolStripMenuItem,
            this.表示VToolStripMenuItem,
            this.対局ToolStripMenuItem,
            this.局面編集BToolStripMenuItem,
            this.settingToolStripMenuItem,
            this.ヘルプHToolStripMenuItem});
      this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
      this.mainMenuStrip.Name = "mainMenuStrip";
      this.mainMenuStrip.Size = new System.Drawing.Size(640, 24);
      this.mainMenuStrip.TabIndex = 1;
      this.mainMenuStrip.Text = "menuStrip1";
      // 
      // fileToolStripMenuItem
      // 
      this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator1,
            this.closeToolStripMenuItem});
      this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
      this.fileToolStripMenuItem.Size = new System.Drawing.Size(67, 20);
      this.fileToolStripMenuItem.Text = "ファイル(&F)";
      // 
      // openToolStripMenuItem
      // 
      this.openToolStripMenuItem.Name = "openToolStripMenuItem";
      this.openToolStripMenuItem.Size = new System.Drawing.Size(280, 22);
      this.openToolStripMenuItem.Tag = "LoadKifFile";
      this.openToolStripMenuItem.Text = "棋譜ファイルを開く(O)";
      // 
      // saveToolStripMenuItem
      // 
      this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
      this.saveToolStripMenuItem.Size = new System.Drawing.Size(280, 22);
      this.saveToolStripMenuItem.Tag = "SaveAsKifFile";
      this.saveToolStripMenuItem.Text = "棋譜ファイルの上書き保存(&S)";
      this.saveToolStripMenuItem.Visible = false;
      // 
      // saveAsToolStripMenuItem
      // 
      this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
      this.saveAsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
      this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(280, 22);
      this.saveAsToolStripMenuItem.Tag = "SaveAsKifFile";
      this.saveAsToolStripMenuItem.Text = "棋譜ファイルに名前をつけて保存(&A)";
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(277, 6);
      // 
      // closeToolStripMenuItem
      // 
      this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
      this.closeToolStripMenuItem.Size = new System.Drawing.Size(280, 22);
      this.closeToolStripMenuItem.Tag = "Close";
      this.closeToolStripMenuItem.Text = "アプリの終了(&X)";
      // 
      // 編集EToolStripMenuItem
      // 
      this.編集EToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyKifuAsKifToolStripMenuItem,
            this.copyKifuToolStripMenuItem,
            this.toolStripSeparator2,
            this.copyBoardAsKifToolStripMenuItem,
            this.copyBoardToolStripMenuItem,
            this.toolStripSeparator3,
            this.pasteKifuToolStripMenuItem});
      this.編集EToolStripMenuItem.Name = "編集EToolStripMenuItem";
      this.編集EToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
      this.編集EToolStripMenuItem.Text = "編集(&E)";
      // 
      // copyKifuAsKifToolStripMenuItem
      // 
      this.copyKifuAsKifToolStripMenuItem.Name = "copyKifuAsKifToolStripMenuItem";
      this.copyKifuAsKifToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
      this.copyKifuAsKifToolStripMenuItem.Size = new System.Drawing.Size(258, 22);
      this.copyKifuAsKifToolStripMenuItem.Tag = "CopyKifuAsKif";
      this.copyKifuAsKifToolStripMenuItem.Text = "KIF形式で棋譜をコピー(&C)";
      // 
      // copyKifuToolStripMenuItem
      // 
      this.copyKifuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cSA形式ToolStripMenuItem,
            this.kIF形式ToolStripMenuItem,
            this.kI2形式ToolStripMenuItem});
      this.copyKifuToolStripMenuItem.Name = "copyKifuToolStripMenuItem";
      this.copyKifuToolStripMenuItem.Size = new System.Drawing.Size(258, 22);
      this.copyKifuToolStripMenuItem.Text = "指定の形式で棋譜をコピー";
      // 
      // cSA形式ToolStripMenuItem
      // 
      this.cSA形式ToolStripMenuItem.Name = "cSA形式ToolStripMenuItem";
      this.cSA形式ToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
      this.cSA形式ToolStripMenuItem.Tag = "CopyKifuAsCsa";
      this.cSA形式ToolStripMenuItem.Text = "CSA形式";
      // 
      // kIF形式ToolStripMenuItem
      // 
      this.kIF形式ToolStripMenuItem.Name = "kIF形式ToolStripMenuItem";
      this.kIF形式ToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
      this.kIF形式ToolStripMenuItem.Tag = "CopyKifuAsKif";
      this.kIF形式ToolStripMenuItem.Text = "KIF形式";
      // 
      // kI2形式ToolStripMenuItem
      // 
      this.kI2形式ToolStripMenuItem.Name = "kI2形式ToolStripMenuItem";
      this.kI2形式ToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
      this.kI2形式ToolStripMenuItem.Tag = "CopyKifuAsKi2";
      this.kI2形式ToolStripMenuItem.Text = "KI2形式";
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(255, 6);
      // 
      // copyBoardAsKifToolStripMenuItem
      // 
      this.copyBoardAsKifToolStripMenuItem.Name = "copyBoardAsKifToolStripMenuItem";
      this.copyBoardAsKifToolStripMenuItem.Size = new System.Drawing.Size(258, 22);
      this.copyBoardAsKifToolStripMenuItem.Tag = "CopyBoardAsKif";
      this.copyBoardAsKifToolStripMenuItem.Text = "KIF/KI2形式で局面をコピー(&K)";
      // 
      // copyBoardToolStripMenuItem
      // 
      this.copyBoardToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cSA形式ToolStripMenuItem1,
            this.kIFKI2形式ToolStripMenuItem});
      this.copyBoardToolStripMenuItem.Name = "copyBoardToolStripMenuItem";
      this.copyBoardToolStripMenuItem.Size = new System.Drawing.Size(258, 22);
      this.copyBoardToolStripMenuItem.Text = "指定の形式で局面をコピー";
      // 
      // cSA形式ToolStripMenuItem1
      // 
      this.cSA形式ToolStripMenuItem1.Name = "cSA形式ToolStripMenuItem1";
      this.cSA形式ToolStripMenuItem1.Size = new System.Drawing.Size(135, 22);
      this.cSA形式ToolStripMenuItem1.Tag = "CopyBoardAsCsa";
      this.cSA形式ToolStripMenuItem1.Text = "CSA形式";
      // 
      // kIFKI2形式ToolStripMenuItem
      // 
      this.kIFKI2形式ToolStripMenuItem.Name = "kIFKI2形式ToolStripMenuItem";
      this.kIFKI2形式ToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
      this.kIFKI2形式ToolStripMenuItem.Tag = "CopyBoardAsKif";
      this.kIFKI2形式ToolStripMenuItem.Text = "KIF/KI2形式";
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(255, 6);
      // 
      // pasteKifuToolStripMenuItem
      // 
      this.pasteKifuToolStripMenuItem.Name = "pasteKifuToolStripMenuItem";
      this.pasteKifuToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
      this.pasteKifuToolStripMenuItem.Size = new System.Drawing.Size(258, 22);
      this.pasteKifuToolStripMenuItem.Tag = "PasteKifu";
      this.pasteKifuToolStripMenuItem.Text = "棋譜の貼り付け(&V)";
      // 
      // 表示VToolStripMenuItem
      // 
      this.表示VToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.盤面反転TToolStripMenuItem,
            this.visibleEvaluationToolStripMenuItem,
            this.toolStripSeparator8,
            this.toolStripMenuItem2,
            this.棋譜ウィンドウを開くToolStripMenuItem,
            this.情報ウィンドウを開くIToolStripMenuItem,
            this.toolStripSeparator9,
            this.継ぎ盤を開くBToolStripMenuItem});
      this.表示VToolStripMenuItem.Name = "表示VToolStripMenuItem";
      this.表示VToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
      this.表示VToolStripMenuItem.Text = "表示(&V)";
      // 
      // 盤面反転TToolStripMenuItem
      // 
      this.盤面反転TToolStripMenuItem.Name = "盤面反転TToolStripMenuItem";
      this.盤面反転TToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
      this.盤面反転TToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
      this.盤面反転TToolStripMenuItem.Tag = "FlipViewSide";
      this.盤面反転TToolStripMenuItem.Text = "盤面反転(T)";
      // 
      // visibleEvaluationToolStripMenuItem
      // 
      this.visibleEvaluationToolStripMenuItem.CheckOnClick = true;
      this.visibleEvaluationToolStripMenuItem.Name = "visibleEvaluationToolStripMenuItem";
      this.visibleEvaluationToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
      this.visibleEvaluationToolStripMenuItem.Text = "評価値画像を表示(&E)";
      // 
      // toolStripSeparator8
      // 
      this.toolStripSeparator8.Name = "toolStripSeparator8";
      this.toolStripSeparator8.Size = new System.Drawing.Size(220, 6);
      // 
      // toolStripMenuItem2
      // 
      this.toolStripMenuItem2.Name = "toolStripMenuItem2";
      this.toolStripMenuItem2.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
      this.toolStripMenuItem2.Size = new System.Drawing.Size(223, 22);
      this.toolStripMenuItem2.Tag = "OpenScoreGraph";
      this.toolStripMenuItem2.Text = "評価値グラフを開く(&G)";
      // 
      // 棋譜ウィンドウを開くToolStripMenuItem
      // 
      this.棋譜ウィンドウを開くToolStripMenuItem.Name = "棋譜ウィンドウを開くToolStripMenuItem";
      this.棋譜ウィンドウを開くToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.K)));
      this.棋譜ウィンドウを開くToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
      this.棋譜ウィンドウを開くToolStripMenuItem.Tag = "OpenKifuWindow";
      this.棋譜ウィンドウを開くToolStripMenuItem.Text = "棋譜ウィンドウを開く(&K)";
      // 
      // 情報ウィンドウを開くIToolStripMenuItem
      // 
      this.情報ウィンドウを開くIToolStripMenuItem.Name = "情報ウィンドウを開くIToolStripMenuItem";
      this.情報ウィンドウを開くIToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
      this.情報ウィンドウを開くIToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
      this.情報ウィンドウを開くIToolStripMenuItem.Tag = "OpenInfoWindow";
      this.情報ウィンドウを開くIToolStripMenuItem.Text = "情報ウィンドウを開く(&I)";
      // 
      // toolStripSeparator9
      // 
      this.toolStripSeparator9.Name = "toolStripSeparator9";
      this.toolStripSeparator9.Size = new System.Drawing.Size(220, 6);
      // 
      // 継ぎ盤を開くBToolStripMenuItem
      // 
      this.継ぎ盤を開くBToolStripMenuItem.Name = "継ぎ盤を開くBToolStripMenuItem";
      this.継ぎ盤を開くBToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B)));
      this.継ぎ盤を開くBToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
      this.継ぎ盤を開くBToolStripMenuItem.Tag = "OpenAnotherBoardWindow";
      this.継ぎ盤を開くBToolStripMenuItem.Text = "継ぎ盤(&B)";
      // 
      // 対局ToolStripMenuItem
      // 
      this.対局ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.normalGameToolStripMenuItem,
            this.normalGameCurrentToolStripMenuItem,
            this.toolStripSeparator15,
            this.analyzeToolStripMenuItem,
            this.観戦WToolStripMenuItem,
            this.toolStripSeparator14,
            this.csaGameToolStripMenuItem,
            this.floodgateGameToolStripMenuItem});
      this.対局ToolStripMenuItem.Name = "対局ToolStripMenuItem";
      this.対局ToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
      this.対局ToolStripMenuItem.Text = "対局(&G)";
      // 
      // normalGameToolStripMenuItem
      // 
      this.normalGameToolStripMenuItem.Name = "normalGameToolStripMenuItem";
      this.normalGameToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
      this.normalGameToolStripMenuItem.Tag = "OpenNormalGameDialog";
      this.normalGameToolStripMenuItem.Text = "指定局面から対局(&G)";
      // 
      // normalGameCurrentToolStripMenuItem
      // 
      this.normalGameCurrentToolStripMenuItem.Name = "normalGameCurrentToolStripMenuItem";
      this.normalGameCurrentToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
      this.normalGameCurrentToolStripMenuItem.Tag = "OpenNormalGameDialog_Current";
      this.normalGameCurrentToolStripMenuItem.Text = "現局面から対局(&C)";
      // 
      // toolStripSeparator15
      // 
      this.toolStripSeparator15.Name = "toolStripSeparator15";
      this.toolStripSeparator15.Size = new System.Drawing.Size(184, 6);
      // 
      // analyzeToolStripMenuItem
      // 
      this.analyzeToolStripMenuItem.Name = "analyzeToolStripMenuItem";
      this.analyzeToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
      this.analyzeToolStripMenuItem.Tag = "OpenAnalyzeDialog";
      this.analyzeToolStripMenuItem.Text = "検討(&A)";
      // 
      // 観戦WToolStripMenuItem
      // 
      this.観戦WToolStripMenuItem.Name = "観戦WToolStripMenuItem";
      this.観戦WToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
      this.観戦WToolStripMenuItem.Tag = "OpenWatchDialog";
      this.観戦WToolStripMenuItem.Text = "観戦(&W)";
      // 
      // toolStripSeparator14
      // 
      this.toolStripSeparator14.Name = "toolStripSeparator14";
      this.toolStripSeparator14.Size = new System.Drawing.Size(184, 6);
      // 
      // csaGameToolStripMenuItem
      // 
      this.csaGameToolStripMenuItem.Name = "csaGameToolStripMenuItem";
      this.csaGameToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
      this.csaGameToolStripMenuItem.Tag = "OpenCsaGameDialog";
      this.csaGameToolStripMenuItem.Text = "サーバー通信対局(&N)";
      // 
      // floodgateGameToolStripMenuItem
      // 
      this.floodgateGameToolStripMenuItem.Name = "floodgateGameToolStripMenuItem";
      this.floodgateGameToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
      this.floodgateGameToolStripMenuItem.Tag = "OpenFloodgateGameDialog";
      this.floodgateGameToolStripMenuItem.Text = "floodgate通信対局(&F)";
      // 
      // 局面編集BToolStripMenuItem
      // 
      this.局面編集BToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startEditModeToolStripMenuItem,
            this.stopEditModeToolStripMenuItem,
            this.toolStripSeparator5,
            this.setNoHandicapBoardToolStripMenuItem,
            this.setProblemBoardToolStripMenuItem,
            this.toolStripMenuItem1,
            this.toolStripMenuItem3,
            this.flipBoardPiecesToolStripMenuItem,
            this.flipTurnToolStripMenuItem});
      this.局面編集BToolStripMenuItem.Name = "局面編集BToolStripMenuItem";
      this.局面編集BToolStripMenuItem.Size = new System.Drawing.Size(82, 20);
      this.局面編集BToolStripMenuItem.Text = "局面編集(&B)";
      // 
      // startEditModeToolStripMenuItem
      // 
      this.startEditModeToolStripMenuItem.Name = "startEditModeToolStripMenuItem";
      this.startEditModeToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
      this.startEditModeToolStripMenuItem.Tag = "StartEditMode";
      this.startEditModeToolStripMenuItem.Text = "局面編集開始(&S)";
      // 
      // stopEditModeToolStripMenuItem
      // 
      this.stopEditModeToolStripMenuItem.Name = "stopEditModeToolStripMenuItem";
      this.stopEditModeToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
      this.stopEditModeToolStripMenuItem.Tag = "StopEditMode";
      this.stopEditModeToolStripMenuItem.Text = "局面編集終了(&E)";
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new System.Drawing.Size(209, 6);
      // 
      // setNoHandicapBoardToolStripMenuItem
      // 
      this.setNoHandicapBoardToolStripMenuItem.Name = "setNoHandicapBoardToolStripMenuItem";
      this.setNoHandicapBoardToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
      this.setNoHandicapBoardToolStripMenuItem.Tag = "SetNoHandicapBoard";
      this.setNoHandicapBoardToolStripMenuItem.Text = "平手初期配置(&H)";
      // 
      // setProblemBoardToolStripMenuItem
      // 
      this.setProblemBoardToolStripMenuItem.Name = "setProblemBoardToolStripMenuItem";
      this.setProblemBoardToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
      this.setProblemBoardToolStripMenuItem.Tag = "SetProblemBoard";
      this.setProblemBoardToolStripMenuItem.Text = "詰将棋用配置(&M)";
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new System.Drawing.Size(212, 22);
      this.toolStripMenuItem1.Tag = "AllPieceToKomaBox";
      this.toolStripMenuItem1.Text = "すべての駒を駒箱へ(&K)";
      // 
      // toolStripMenuItem3
      // 
      this.toolStripMenuItem3.Name = "toolStripMenuItem3";
      this.toolStripMenuItem3.Size = new System.Drawing.Size(212, 22);
      this.toolStripMenuItem3.Tag = "KomaBoxPieceToWhiteHandBox";
      this.toolStripMenuItem3.Text = "駒箱の駒を後手の駒台に(&G)";
      // 
      // flipBoardPiecesToolStripMenuItem
      // 
      this.flipBoardPiecesToolStripMenuItem.Name = "flipBoardPiecesToolStripMenuItem";
      this.flipBoardPiecesToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
      this.flipBoardPiecesToolStripMenuItem.Tag = "FlipBoardPieces";
      this.flipBoardPiecesToolStripMenuItem.Text = "先後反転(&I)";
      // 
      // flipTurnToolStripMenuItem
      // 
      this.flipTurnToolStripMenuItem.Name = "flipTurnToolStripMenuItem";
      this.flipTurnToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
      this.flipTurnToolStripMenuItem.Tag = "FlipTurn";
      this.flipTurnToolStripMenuItem.Text = "手番変更(&F)";
      // 
      // settingToolStripMenuItem
      // 
      this.settingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.engineListToolStripMenuItem,
            this.settingDialogToolStripMenuItem,
            this.toolStripSeparator6,
            this.settingEvaluationToolStripMenuItem,
            this.toolStripSeparator7,
            this.debugWindowToolStripMenuItem});
      this.settingToolStripMenuItem.Name = "settingToolStripMenuItem";
      this.settingToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
      this.settingToolStripMenuItem.Text = "設定(&S)";
      // 
      // engineListToolStripMenuItem
      // 
      this.engineListToolStripMenuItem.Name = "engineListToolStripMenuItem";
      this.engineListToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
      this.engineListToolStripMenuItem.Tag = "OpenEngineListDialog";
      this.engineListToolStripMenuItem.Text = "エンジン設定(&E)";
      // 
      // settingDialogToolStripMenuItem
      // 
      this.settingDialogToolStripMenuItem.Name = "settingDialogToolStripMenuItem";
      this.settingDialogToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
      this.settingDialogToolStripMenuItem.Tag = "OpenSettingDialog";
      this.settingDialogToolStripMenuItem.Text = "設定(&O)";
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      this.toolStripSeparator6.Size = new System.Drawing.Size(179, 6);
      // 
      // settingEvaluationToolStripMenuItem
      // 
      this.settingEvaluationToolStripMenuItem.Name = "settingEvaluationToolStripMenuItem";
      this.settingEvaluationToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
      this.settingEvaluationToolStripMenuItem.Text = "評価値画像の設定(&L)";
      // 
      // toolStripSeparator7
      // 
      this.toolStripSeparator7.Name = "toolStripSeparator7";
      this.toolStripSeparator7.Size = new System.Drawing.Size(179, 6);
      // 
      // debugWindowToolStripMenuItem
      // 
      this.debugWindowToolStripMenuItem.Name = "debugWindowToolStripMenuItem";
      this.debugWindowToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
      this.debugWindowToolStripMenuItem.Tag = "OpenDebugWindow";
      this.debugWindowToolStripMenuItem.Text = "デバッグウィンドウ(&D)";
      // 
      // ヘルプHToolStripMenuItem
      // 
      this.ヘルプHToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.エラーログ表示EToolStripMenuItem,
            this.ログ表示LToolStripMenuItem,
            this.toolStripSeparator4,
            this.バージョン確認VToolStripMenuItem});
      this.ヘルプHToolStripMenuItem.Name = "ヘルプHToolStripMenuItem";
      this.ヘルプHToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
      this.ヘルプHToolStripMenuItem.Text = "ヘルプ(&H)";
      // 
      // エラーログ表示EToolStripMenuItem
      // 
      this.エラーログ表示EToolStripMenuItem.Name = "エラーログ表示EToolStripMenuItem";
      this.エラーログ表示EToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
      this.エラーログ表示EToolStripMenuItem.Tag = "OpenLog";
      this.エラーログ表示EToolStripMenuItem.Text = "ログ表示(&L)";
      // 
      // ログ表示LToolStripMenuItem
      // 
      this.ログ表示LToolStripMenuItem.Name = "ログ表示LToolStripMenuItem";
      this.ログ表示LToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
      this.ログ表示LToolStripMenuItem.Tag = "OpenErrorLog";
      this.ログ表示LToolStripMenuItem.Text = "エラーログ表示(&E)";
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size(154, 6);
      // 
      // バージョン確認VToolStripMenuItem
      // 
      this.バージョン確認VToolStripMenuItem.Name = "バージョン確認VToolStripMenuItem";
      this.バージョン確認VToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
      this.バージョン確認VToolStripMenuItem.Tag = "OpenVersionDialog";
      this.バージョン確認VToolStripMenuItem.Text = "バージョン確認(&V)";
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.iconMenuToolStrip, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.glContainer, 0, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 24);
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 150F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(640, 382);
      this.tableLayoutPanel1.TabIndex = 2;
      // 
      // iconMenuToolStrip
      // 
      this.iconMenuToolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
      this.iconMenuToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gameToolStripButton,
            this.toolStripButton1,
            this.analyzeToolStripButton,
            this.toolStripButton2,
            this.toolStripSeparator11,
            this.resignToolStripButton,
            this.mulliganToolStripButton,
            this.hurryupToolStripButton,
            this.interruptToolStripButton,
            this.toolStripSeparator12,
            this.autoPlayToolStripButton,
            this.moveArrowToolStripButton,
            this.toolStripSeparator10,
            this.toolStripButton3,
            this.moveGotoFirstToolStripButton,
            this.undoContinueToolStripButton,
            this.undoToolStripButton,
            this.pauseToolStripButton,
            this.redoToolStripButton,
            this.redoContinueToolStripButton,
            this.moveGotoLastToolStripButton,
            this.toolStripSeparator13,
            this.moveCountToolStripLabel});
      this.iconMenuToolStrip.Location = new System.Drawing.Point(0, 0);
      this.iconMenuToolStrip.Name = "iconMenuToolStrip";
      this.iconMenuToolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
      this.iconMenuToolStrip.Size = new System.Drawing.Size(640, 28);
      this.iconMenuToolStrip.TabIndex = 4;
      this.iconMenuToolStrip.Text = "toolStrip1";
      // 
      // gameToolStripButton
      // 
      this.gameToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.gameToolStripButton.Image = global::WhaleWatcher.Properties.Resources.game;
      this.gameToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.gameToolStripButton.Name = "gameToolStripButton";
      this.gameToolStripButton.Size = new System.Drawing.Size(24, 24);
      this.gameToolStripButton.Tag = "OpenNormalGameDialog";
      this.gameToolStripButton.Text = "指定局面から対局";
      this.gameToolStripButton.ToolTipText = "指定局面から対局を開始します。";
      // 
      // toolStripButton1
      // 
      this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButton1.Image = global::WhaleWatcher.Properties.Resources.game_current;
      this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButton1.Name = "toolStripButton1";
      this.toolStripButton1.Size = new System.Drawing.Size(24, 24);
      this.toolStripButton1.Tag = "OpenNormalGameDialog_Current";
      this.toolStripButton1.Text = "現局面から対局";
      this.toolStripButton1.ToolTipText = "現局面から対局を開始します。";
      // 
      // analyzeToolStripButton
      // 
      this.analyzeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.analyzeToolStripButton.Image = global::WhaleWatcher.Properties.Resources.analyze;
      this.analyzeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.analyzeToolStripButton.Name = "analyzeToolStripButton";
      this.analyzeToolStripButton.Size = new System.Drawing.Size(24, 24);
      this.analyzeToolStripButton.Tag = "OpenAnalyzeDialog";
      this.analyzeToolStripButton.Text = "toolStripButton1";
      this.analyzeToolStripButton.ToolTipText = "検討を開始します。";
      // 
      // toolStripButton2
      // 
      this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButton2.Image = global::WhaleWatcher.Properties.Resources.watch;
      this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButton2.Name = "toolStripButton2";
      this.toolStripButton2.Size = new System.Drawing.Size(24, 24);
      this.toolStripButton2.Tag = "OpenWatchDialog";
      this.toolStripButton2.Text = "toolStripButton1";
      this.toolStripButton2.ToolTipText = "対局の観戦を開始します。";
      // 
      // toolStripSeparator11
      // 
      this.toolStripSeparator11.Name = "toolStripSeparator11";
      this.toolStripSeparator11.Size = new System.Drawing.Size(6, 27);
      // 
      // resignToolStripButton
      // 
      this.resignToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.resignToolStripButton.Image = global::WhaleWatcher.Properties.Resources.resign;
      this.resignToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.resignToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.resignToolStripButton.Name = "resignToolStripButton";
      this.resignToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.resignToolStripButton.Tag = "Resign";
      this.resignToolStripButton.Text = "toolStripButton1";
      this.resignToolStripButton.ToolTipText = "投了します。";
      // 
      // mulliganToolStripButton
      // 
      this.mulliganToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.mulliganToolStripButton.Image = global::WhaleWatcher.Properties.Resources.mulligan;
      this.mulliganToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.mulliganToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.mulliganToolStripButton.Name = "mulliganToolStripButton";
      this.mulliganToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.mulliganToolStripButton.Tag = "Mulligan";
      this.mulliganToolStripButton.Text = "toolStripButton1";
      this.mulliganToolStripButton.ToolTipText = "待ったします。";
      // 
      // hurryupToolStripButton
      // 
      this.hurryupToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.hurryupToolStripButton.Image = global::WhaleWatcher.Properties.Resources.hurryup;
      this.hurryupToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.hurryupToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.hurryupToolStripButton.Name = "hurryupToolStripButton";
      this.hurryupToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.hurryupToolStripButton.Tag = "Immediate";
      this.hurryupToolStripButton.Text = "toolStripButton1";
      this.hurryupToolStripButton.ToolTipText = "すぐに次の手を指させます。";
      // 
      // interruptToolStripButton
      // 
      this.interruptToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.interruptToolStripButton.Image = global::WhaleWatcher.Properties.Resources.interrupt;
      this.interruptToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.interruptToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.interruptToolStripButton.Name = "interruptToolStripButton";
      this.interruptToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.interruptToolStripButton.Tag = "Interrupt";
      this.interruptToolStripButton.Text = "toolStripButton1";
      this.interruptToolStripButton.ToolTipText = "中断します。";
      // 
      // toolStripSeparator12
      // 
      this.toolStripSeparator12.Name = "toolStripSeparator12";
      this.toolStripSeparator12.Size = new System.Drawing.Size(6, 27);
      // 
      // autoPlayToolStripButton
      // 
      this.autoPlayToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.autoPlayToolStripButton.Image = global::WhaleWatcher.Properties.Resources.autoplay;
      this.autoPlayToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.autoPlayToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.autoPlayToolStripButton.Name = "autoPlayToolStripButton";
      this.autoPlayToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.autoPlayToolStripButton.Tag = "ToggleAutoPlay";
      this.autoPlayToolStripButton.Text = "toolStripButton1";
      this.autoPlayToolStripButton.ToolTipText = "自動再生を許可します。";
      // 
      // moveArrowToolStripButton
      // 
      this.moveArrowToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveArrowToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_arrow;
      this.moveArrowToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.moveArrowToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.moveArrowToolStripButton.Name = "moveArrowToolStripButton";
      this.moveArrowToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.moveArrowToolStripButton.Tag = "ToggleMoveArrow";
      this.moveArrowToolStripButton.Text = "toolStripButton1";
      this.moveArrowToolStripButton.ToolTipText = "候補手を矢印で示すことを許可します。";
      // 
      // toolStripSeparator10
      // 
      this.toolStripSeparator10.Name = "toolStripSeparator10";
      this.toolStripSeparator10.Size = new System.Drawing.Size(6, 27);
      // 
      // toolStripButton3
      // 
      this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButton3.Image = global::WhaleWatcher.Properties.Resources.refresh_small;
      this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButton3.Margin = new System.Windows.Forms.Padding(0);
      this.toolStripButton3.Name = "toolStripButton3";
      this.toolStripButton3.Size = new System.Drawing.Size(24, 27);
      this.toolStripButton3.Tag = "ReturnToMain";
      this.toolStripButton3.Text = "toolStripButton1";
      this.toolStripButton3.ToolTipText = "本譜に戻ります。";
      // 
      // moveGotoFirstToolStripButton
      // 
      this.moveGotoFirstToolStripButton.AutoToolTip = false;
      this.moveGotoFirstToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveGotoFirstToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_goto_first;
      this.moveGotoFirstToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.moveGotoFirstToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.moveGotoFirstToolStripButton.Name = "moveGotoFirstToolStripButton";
      this.moveGotoFirstToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.moveGotoFirstToolStripButton.Tag = "GotoFirstState";
      this.moveGotoFirstToolStripButton.Text = "toolStripButton1";
      // 
      // undoContinueToolStripButton
      // 
      this.undoContinueToolStripButton.AutoToolTip = false;
      this.undoContinueToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.undoContinueToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_undo_continue;
      this.undoContinueToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.undoContinueToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.undoContinueToolStripButton.Name = "undoContinueToolStripButton";
      this.undoContinueToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.undoContinueToolStripButton.Tag = "MoveUndoContinue";
      this.undoContinueToolStripButton.Text = "toolStripButton1";
      // 
      // undoToolStripButton
      // 
      this.undoToolStripButton.AutoToolTip = false;
      this.undoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.undoToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_undo;
      this.undoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.undoToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.undoToolStripButton.Name = "undoToolStripButton";
      this.undoToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.undoToolStripButton.Tag = "MoveUndo";
      this.undoToolStripButton.Text = "toolStripButton1";
      // 
      // pauseToolStripButton
      // 
      this.pauseToolStripButton.AutoToolTip = false;
      this.pauseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.pauseToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_pause;
      this.pauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.pauseToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.pauseToolStripButton.Name = "pauseToolStripButton";
      this.pauseToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.pauseToolStripButton.Tag = "MoveStop";
      this.pauseToolStripButton.Text = "toolStripButton1";
      // 
      // redoToolStripButton
      // 
      this.redoToolStripButton.AutoToolTip = false;
      this.redoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.redoToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_redo;
      this.redoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.redoToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.redoToolStripButton.Name = "redoToolStripButton";
      this.redoToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.redoToolStripButton.Tag = "MoveRedo";
      this.redoToolStripButton.Text = "toolStripButton1";
      // 
      // redoContinueToolStripButton
      // 
      this.redoContinueToolStripButton.AutoToolTip = false;
      this.redoContinueToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.redoContinueToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_redo_continue;
      this.redoContinueToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.redoContinueToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.redoContinueToolStripButton.Name = "redoContinueToolStripButton";
      this.redoContinueToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.redoContinueToolStripButton.Tag = "MoveRedoContinue";
      this.redoContinueToolStripButton.Text = "toolStripButton1";
      // 
      // moveGotoLastToolStripButton
      // 
      this.moveGotoLastToolStripButton.AutoToolTip = false;
      this.moveGotoLastToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveGotoLastToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_goto_last;
      this.moveGotoLastToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.moveGotoLastToolStripButton.Margin = new System.Windows.Forms.Padding(0);
      this.moveGotoLastToolStripButton.Name = "moveGotoLastToolStripButton";
      this.moveGotoLastToolStripButton.Size = new System.Drawing.Size(24, 27);
      this.moveGotoLastToolStripButton.Tag = "GotoLastState";
      this.moveGotoLastToolStripButton.Text = "toolStripButton1";
      // 
      // toolStripSeparator13
      // 
      this.toolStripSeparator13.Name = "toolStripSeparator13";
      this.toolStripSeparator13.Size = new System.Drawing.Size(6, 27);
      // 
      // moveCountToolStripLabel
      // 
      this.moveCountToolStripLabel.Name = "moveCountToolStripLabel";
      this.moveCountToolStripLabel.Size = new System.Drawing.Size(52, 24);
      this.moveCountToolStripLabel.Text = "手数 100";
      // 
      // glContainer
      // 
      this.glContainer.BackColor = System.Drawing.Color.White;
      this.glContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.glContainer.Location = new System.Drawing.Point(0, 28);
      this.glContainer.Margin = new System.Windows.Forms.Padding(0);
      this.glContainer.Name = "glContainer";
      this.glContainer.ScreenHeight = 360;
      this.glContainer.ScreenSize = new System.Drawing.Size(640, 360);
      this.glContainer.ScreenWidth = 640;
      this.glContainer.Size = new System.Drawing.Size(640, 354);
      this.glContainer.TabIndex = 5;
      this.glContainer.VSync = false;
      // 
      // MainForm
      // 
      this.AllowDrop = true;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.ClientSize = new System.Drawing.Size(640, 406);
      this.Controls.Add(this.tableLayoutPanel1);
      this.Controls.Add(this.mainMenuStrip);
      this.KeyPreview = true;
      this.MainMenuStrip = this.mainMenuStrip;
      this.Name = "MainForm";
      this.Text = "WhaleWatcher";
      this.mainMenuStrip.ResumeLayout(false);
      this.mainMenuStrip.PerformLayout();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.iconMenuToolStrip.ResumeLayout(false);
      this.iconMenuToolStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.MenuStrip mainMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem 編集EToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem copyKifuAsKifToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem copyKifuToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem cSA形式ToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem kIF形式ToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem kI2形式ToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem copyBoardAsKifToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem copyBoardToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem cSA形式ToolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem kIFKI2形式ToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripMenuItem pasteKifuToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem 対局ToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem normalGameCurrentToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem csaGameToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem floodgateGameToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem analyzeToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem 局面編集BToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem startEditModeToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem stopEditModeToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripMenuItem setNoHandicapBoardToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem setProblemBoardToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem flipBoardPiecesToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem flipTurnToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem settingToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem engineListToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem settingDialogToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    private System.Windows.Forms.ToolStripMenuItem settingEvaluationToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    private System.Windows.Forms.ToolStripMenuItem debugWindowToolStripMenuItem;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.ToolStrip iconMenuToolStrip;
    private System.Windows.Forms.ToolStripMenuItem 表示VToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem 盤面反転TToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    private System.Windows.Forms.ToolStripMenuItem 棋譜ウィンドウを開くToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem 情報ウィンドウを開くIToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
    private System.Windows.Forms.ToolStripMenuItem visibleEvaluationToolStripMenuItem;
    private System.Windows.Forms.ToolStripButton resignToolStripButton;
    private System.Windows.Forms.ToolStripButton mulliganToolStripButton;
    private System.Windows.Forms.ToolStripButton hurryupToolStripButton;
    private System.Windows.Forms.ToolStripButton interruptToolStripButton;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
    private System.Windows.Forms.ToolStripButton moveArrowToolStripButton;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
    private System.Windows.Forms.ToolStripButton moveGotoFirstToolStripButton;
    private System.Windows.Forms.ToolStripButton undoContinueToolStripButton;
    private System.Windows.Forms.ToolStripButton undoToolStripButton;
    private System.Windows.Forms.ToolStripButton pauseToolStripButton;
    private System.Windows.Forms.ToolStripButton redoToolStripButton;
    private System.Windows.Forms.ToolStripButton redoContinueToolStripButton;
    private System.Windows.Forms.ToolStripButton moveGotoLastToolStripButton;
    private System.Windows.Forms.ToolStripMenuItem 継ぎ盤を開くBToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
    private System.Windows.Forms.ToolStripButton gameToolStripButton;
    private System.Windows.Forms.ToolStripButton analyzeToolStripButton;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
    private System.Windows.Forms.ToolStripLabel moveCountToolStripLabel;
    private System.Windows.Forms.ToolStripMenuItem normalGameToolStripMenuItem;
    /// <summary>
    /// The single rendering surface; it fills the second row of tableLayoutPanel1 below the icon
    /// toolbar and holds all four GL elements.
    /// </summary>
    private Ragnarok.Forms.Shogi.View.GLContainer glContainer;
    private System.Windows.Forms.ToolStripButton toolStripButton1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
    private System.Windows.Forms.ToolStripMenuItem 観戦WToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem ヘルプHToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem エラーログ表示EToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem ログ表示LToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripMenuItem バージョン確認VToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
    private System.Windows.Forms.ToolStripButton toolStripButton2;
    private System.Windows.Forms.ToolStripButton toolStripButton3;
    private System.Windows.Forms.ToolStripButton autoPlayToolStripButton;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
  }
}
