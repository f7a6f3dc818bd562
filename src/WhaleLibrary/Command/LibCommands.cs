/*
 * Defines the main window's commands as static RelayCommands, together with the helpers they run.
 * Commands built with Create ask QueryCommand whether they can run; those built with CreateAlways
 * have no such check. Actions that can fail go through Run, which reports the error in a dialog
 * instead of letting it escape. Kifu commands read and write LibGlobal.NodeTree through KifuReader
 * and KifuWriter. Board edits replace the tree's board with an edited clone. Tool windows other
 * than the log windows are reused while they stay open.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Input;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.Forms.Utility;
using Ragnarok.Shogi;
using WhaleWatcher;
using WhaleWatcher.View;
using WhaleWatcher.View.Dialog;
using WhaleWatcher.ViewModel;

namespace WhaleLibrary.Command
{
    /// <summary>
    /// メインウィンドウの共通命令です。
    /// </summary>
    /// <remarks>
    /// Whether a command can run is asked through QueryCommand, which the current mode answers
    /// (Commands hooks it); the commands no mode lists answer for themselves.
    /// </remarks>
    public static class LibCommands
    {
        /// <summary>
        /// 命令が実行できるかを問い合わせます。
        /// </summary>
        public static event EventHandler<CanExecuteRelayEventArgs> QueryCommand;

        private static ICommand Create(EventHandler<ExecutedRelayEventArgs> execute)
        {
            // Both the sender and the can-execute arguments are passed to QueryCommand, and its
            // handlers decide.
            return new RelayCommand(execute, (sender, e) => QueryCommand.SafeRaiseEvent(sender, e));
        }

        private static ICommand CreateAlways(EventHandler<ExecutedRelayEventArgs> execute)
        {
            return new RelayCommand(execute);
        }

        public static readonly ICommand LoadKifFile = Create((_, __) => Run(ExecuteLoadKifFile, "棋譜ファイルの読み込みに失敗しました。"));
        public static readonly ICommand SaveAsKifFile = Create((_, __) => Run(ExecuteSaveAsKifFile, "棋譜ファイルの保存に失敗しました。"));
        public static readonly ICommand CopyKifuAsKif = Create((_, __) => Run(() => CopyKifu(KifuFormat.Kif), "棋譜のコピーに失敗しました。"));
        public static readonly ICommand CopyKifuAsKi2 = Create((_, __) => Run(() => CopyKifu(KifuFormat.Ki2), "棋譜のコピーに失敗しました。"));
        public static readonly ICommand CopyKifuAsCsa = Create((_, __) => Run(() => CopyKifu(KifuFormat.Csa), "棋譜のコピーに失敗しました。"));
        public static readonly ICommand CopyBoardAsKif = Create((_, __) => Run(() => CopyBoard(KifuFormat.Kif), "局面のコピーに失敗しました。"));
        public static readonly ICommand CopyBoardAsCsa = Create((_, __) => Run(() => CopyBoard(KifuFormat.Csa), "局面のコピーに失敗しました。"));
        /// <summary>
        /// Pasted text goes through the same LoadKifu path as a file; null clipboard text becomes
        /// an empty string.
        /// </summary>
        public static readonly ICommand PasteKifu = Create((_, __) => Run(() => LoadKifu(new StringReader(Clipboard.GetText() ?? string.Empty)), "棋譜の貼り付けに失敗しました。"));
        public static readonly ICommand FlipViewSide = Create((_, __) => LibGlobal.MainBoardModel.ViewSide = LibGlobal.MainBoardModel.ViewSide.Flip());

        public static readonly ICommand GotoFirstState = Create((_, __) => LibGlobal.NodeTree.SetNodeListIndex(0));
        /// <summary>
        /// The last node's index is one less than the count.
        /// </summary>
        public static readonly ICommand GotoLastState = Create((_, __) => LibGlobal.NodeTree.SetNodeListIndex(LibGlobal.NodeTree.NodeListCount - 1));
        public static readonly ICommand MoveUndo = Create((_, __) => LibGlobal.NodeTree.AddNodeListIndex(-1));
        public static readonly ICommand MoveRedo = Create((_, __) => LibGlobal.NodeTree.AddNodeListIndex(+1));
        public static readonly ICommand MoveUndoContinue = Create((_, __) => StartContinue(-1));
        public static readonly ICommand MoveRedoContinue = Create((_, __) => StartContinue(+1));
        /// <summary>
        /// Stops both the frame-driven stepping and auto play, whichever is running.
        /// </summary>
        public static readonly ICommand MoveStop = Create((_, __) => { StopContinue(); LibGlobal.AutoPlayManager.StopAutoPlay(); });
        public static readonly ICommand ReturnToMain = Create((_, __) => LibGlobal.NodeTree.ReturnToMain());

        /// <summary>
        /// A Board parameter is used as is, a BoardType is converted to a board, and any other
        /// parameter, including null, gives the HIRATE board.
        /// </summary>
        public static readonly ICommand SetBoard = Create((_, e) => ResetBoard(e.Parameter as Board ?? BoardTypeUtil.ToBoard(e.Parameter is BoardType ? (BoardType)e.Parameter : BoardType.HIRATE)));
        public static readonly ICommand SetNoHandicapBoard = Create((_, __) => ResetBoard(new Board()));
        public static readonly ICommand SetProblemBoard = Create((_, __) => ResetBoard(CreateProblemBoard()));
        /// <summary>
        /// Each edit lambda gets a clone; this one returns new Board(false) and keeps only the
        /// turn.
        /// </summary>
        public static readonly ICommand AllPieceToKomaBox = Create((_, __) => EditBoard(b => new Board(false) { Turn = b.Turn }));
        public static readonly ICommand KomaBoxPieceToWhiteHandBox = Create((_, __) => EditBoard(KomaBoxToWhiteHand));
        public static readonly ICommand FlipBoardPieces = Create((_, __) => EditBoard(FlipPieces));
        public static readonly ICommand FlipTurn = Create((_, __) => EditBoard(b => { b.Turn = b.Turn.Flip(); return b; }));

        public static readonly ICommand ToggleAutoPlay = Create((_, __) => LibGlobal.AutoPlayManager.IsHandleAutoPlay = !LibGlobal.AutoPlayManager.IsHandleAutoPlay);
        public static readonly ICommand ToggleMoveArrow = Create((_, __) => LibGlobal.MainBoardModel.IsUseArrowVisible = !LibGlobal.MainBoardModel.IsUseArrowVisible);

        public static readonly ICommand OpenEngineListDialog = Create((_, __) => Run(ExecuteOpenEngineListDialog, "エンジン設定ダイアログの表示に失敗しました。"));
        /// <summary>
        /// The ref passes the static field itself, so the form that ShowSingle creates is stored
        /// there and activated on the next call.
        /// </summary>
        public static readonly ICommand OpenKifuWindow = Create((_, __) => ShowSingle(ref kifuForm, () => new KifuForm()));
        public static readonly ICommand OpenScoreGraph = Create((_, __) => ShowSingle(ref scoreGraphForm, () => new ScoreGraphForm(LibGlobal.NodeTree)));
        public static readonly ICommand OpenDebugWindow = Create((_, __) => ShowSingle(ref debugForm, () => new DebugForm(LibGlobal.DebugFormViewModel)));
        public static readonly ICommand OpenInfoWindow = Create((_, __) =>
        {
            // InfoForm sets this on load and clears it on close, so a non-null value means an open
            // window to bring forward.
            if (LibGlobal.InfoForm != null) LibGlobal.InfoForm.Activate();
            else new InfoForm().Show(LibGlobal.MainWindow);
        });
        public static readonly ICommand OpenAnotherBoardWindow = Create((_, __) => ExecuteOpenAnotherBoardWindow());

        /// <summary>
        /// Log and version commands use CreateAlways, so QueryCommand never disables them.
        /// </summary>
        public static readonly ICommand OpenLog = CreateAlways((_, __) => ShowLogFile(Log.LogFilePath, "ログ"));
        public static readonly ICommand OpenErrorLog = CreateAlways((_, __) => ShowLogFile(Log.ErrorLogFilePath, "エラーログ"));
        public static readonly ICommand OpenVersionDialog = CreateAlways((_, __) =>
        {
            using (var dlg = new VersionDialog())
            {
                dlg.ShowDialog(LibGlobal.MainWindow);
            }
        });
        public static readonly ICommand Close = CreateAlways((_, __) => LibGlobal.MainWindow.Close());

        // 開発用のキーで使う命令です。
        public static readonly ICommand PrevBackgroundImageIndex = CreateAlways((_, __) => LibGlobal.EffectManager.BackgroundImageIndex -= 1);
        public static readonly ICommand NextBackgroundImageIndex = CreateAlways((_, __) => LibGlobal.EffectManager.BackgroundImageIndex += 1);
        public static readonly ICommand DecEvaluationValue = CreateAlways((_, __) => AddEvaluationValue(-100));
        public static readonly ICommand IncEvaluationValue = CreateAlways((_, __) => AddEvaluationValue(+100));

        private static KifuForm kifuForm;
        private static ScoreGraphForm scoreGraphForm;
        private static DebugForm debugForm;

        /// <summary>
        /// Util.ThrowIfFatal decides which exceptions pass through; every other exception is shown
        /// with errorMessage and swallowed.
        /// </summary>
        private static void Run(Action action, string errorMessage)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Util.ThrowIfFatal(ex);
                DialogUtil.ShowError(ex, errorMessage);
            }
        }

        #region 棋譜
        /// <summary>
        /// KIF, KI2, CSAの棋譜を読み込み、棋譜と盤面をそれにします。
        /// </summary>
        public static void LoadKifu(TextReader reader)
        {
            // LoadKifu runs its own Run, so a parse failure reports this message even when a file
            // command's outer Run surrounds it, while file read errors reach the outer message.
            Run(() =>
            {
                var kifu = KifuReader.Load(reader);
                LibGlobal.NodeTree.LoadKifu(kifu);

                // The reader gives every kifu both names, empty when the kifu has none.
                var model = LibGlobal.MainBoardModel;
                model.BlackPlayerName = NameOrDefault(kifu, KifuHeaderType.BlackPlayerName, "先手");
                model.WhitePlayerName = NameOrDefault(kifu, KifuHeaderType.WhitePlayerName, "後手");
            }, "棋譜の読み込みに失敗しました。");
        }

        private static string NameOrDefault(KifuObject kifu, KifuHeaderType type, string defaultName)
        {
            string name;
            // A missing or empty header gives the default; a kifu without a black name shows 先手.
            return kifu.Header.TryGetValue(type, out name) && !string.IsNullOrEmpty(name) ? name : defaultName;
        }

        /// <summary>
        /// ファイルの文字コードを判定して読みます。UTF-8として読めなければShift_JISです。
        /// </summary>
        internal static string ReadKifuText(string path)
        {
            var bytes = File.ReadAllBytes(path);
            try
            {
                // The second argument makes invalid bytes throw DecoderFallbackException instead
                // of being replaced, and GetString keeps a BOM, so it is trimmed.
                return new UTF8Encoding(false, true).GetString(bytes).TrimStart('\uFEFF');
            }
            catch (DecoderFallbackException)
            {
                return KifuObject.DefaultEncoding.GetString(bytes);
            }
        }

        private static KifuFormat FormatFromPath(string path)
        {
            // Compared in lower case, so .KI2 is read as Ki2; every other extension, or none,
            // means KIF.
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".ki2": return KifuFormat.Ki2;
                case ".csa": return KifuFormat.Csa;
                default: return KifuFormat.Kif;
            }
        }

        private const string KifuFilter = "棋譜ファイル (*.kif;*.ki2;*.csa)|*.kif;*.ki2;*.csa|すべてのファイル (*.*)|*.*";

        private static void ExecuteLoadKifFile()
        {
            using (var dlg = new OpenFileDialog { Filter = KifuFilter })
            {
                if (dlg.ShowDialog(LibGlobal.MainWindow) != DialogResult.OK) return;
                LoadKifu(new StringReader(ReadKifuText(dlg.FileName)));
            }
        }

        private static void ExecuteSaveAsKifFile()
        {
            using (var dlg = new SaveFileDialog { Filter = KifuFilter, DefaultExt = "kif" })
            {
                if (dlg.ShowDialog(LibGlobal.MainWindow) != DialogResult.OK) return;
                // Any existing file is overwritten, and DefaultEncoding is used whatever the
                // format.
                using (var writer = new StreamWriter(dlg.FileName, false, KifuObject.DefaultEncoding))
                {
                    // The format follows the extension of the chosen name, so saving as game.csa
                    // writes CSA.
                    KifuWriter.Save(writer, CreateKifuObject(), FormatFromPath(dlg.FileName));
                }
            }
        }

        private static KifuObject CreateKifuObject()
        {
            var model = LibGlobal.MainBoardModel;
            // The names come from the board model, so names set by LoadKifu are written back out.
            return LibGlobal.NodeTree.CreateKifuObject(model.BlackPlayerName, model.WhitePlayerName);
        }

        private static void CopyKifu(KifuFormat format)
        {
            Clipboard.SetText(KifuWriter.WriteTo(CreateKifuObject(), format));
        }

        private static void CopyBoard(KifuFormat format)
        {
            Clipboard.SetText(KifuWriter.WriteBoard(LibGlobal.NodeTree.Board, format));
        }
        #endregion

        #region 手の移動
        /// <summary>
        /// Shared by StartContinue and ContinueFrame; only one stepping run exists at a time,
        /// because StartContinue stops any earlier one first.
        /// </summary>
        private static TimeSpan continueElapsed;
        private static int continueStep;

        /// <summary>
        /// 一定の間隔で手を進めるか戻します。フレームごとに時間を計ります。
        /// </summary>
        private static void StartContinue(int step)
        {
            // Detaching first keeps ContinueFrame from being attached twice, which would advance
            // two moves per interval.
            StopContinue();
            continueStep = step;
            continueElapsed = TimeSpan.Zero;
            LibGlobal.FrameTimer.EnterFrame += ContinueFrame;
        }

        private static void StopContinue()
        {
            // FrameTimer can be null; the check lets MoveStop run when there is none.
            if (LibGlobal.FrameTimer != null)
                LibGlobal.FrameTimer.EnterFrame -= ContinueFrame;
        }

        private static void ContinueFrame(object sender, FrameEventArgs e)
        {
            // Elapsed frame times are summed until they reach the interval. With 0.5 s and 16 ms
            // frames, a move happens about every 32 frames. The sum then restarts at zero, and the
            // overshoot is dropped.
            continueElapsed += e.ElapsedTime;
            if (continueElapsed < Global.Settings.SD_AutoPlayMoveInterval) return;
            continueElapsed = TimeSpan.Zero;

            var tree = LibGlobal.NodeTree;
            var index = tree.NodeListIndex + continueStep;
            // Stepping stops at either end; with 10 nodes, index 9 plus a step of +1 gives 10,
            // which ends the run without moving.
            if (index < 0 || index >= tree.NodeListCount)
            {
                StopContinue();
                return;
            }
            tree.SetNodeListIndex(index);
        }
        #endregion

        #region 局面編集
        private static void ResetBoard(Board board)
        {
            LibGlobal.NodeTree.ResetBoard(board);
        }

        private static void EditBoard(Func<Board, Board> edit)
        {
            // Clone(false) gives the edit function its own board to change or replace, and the
            // result becomes the tree's board through ResetBoard.
            ResetBoard(edit(LibGlobal.NodeTree.Board.Clone(false)));
        }

        /// <summary>
        /// 詰将棋用の配置: 後手玉だけを盤に置き、他の駒は駒箱に入れます。
        /// </summary>
        private static Board CreateProblemBoard()
        {
            var board = new Board(false);
            board[5, 1] = new BoardPiece(PieceType.Gyoku, false, BWType.White);
            return board;
        }

        private static Board KomaBoxToWhiteHand(Board board)
        {
            foreach (PieceType type in Enum.GetValues(typeof(PieceType)))
            {
                // None and the king are skipped; for every other type, the piece-box count is
                // added to White's hand.
                if (type == PieceType.None || type == PieceType.Gyoku) continue;
                board.SetHand(type, BWType.White, board.GetHand(type, BWType.White) + board.GetPieceBoxCount(type));
            }
            return board;
        }

        /// <summary>
        /// 先後反転: 盤を180度回して駒の持ち主と持ち駒、手番を入れ替えます。
        /// </summary>
        private static Board FlipPieces(Board board)
        {
            var result = new Board(false) { Turn = board.Turn.Flip() };
            for (var file = 1; file <= 9; file++)
            {
                for (var rank = 1; rank <= 9; rank++)
                {
                    var piece = board[file, rank];
                    if (piece != null)
                        result[10 - file, 10 - rank] = new BoardPiece(piece.Piece, piece.BWType.Flip());
                }
            }
            foreach (PieceType type in Enum.GetValues(typeof(PieceType)))
            {
                if (type == PieceType.None) continue;
                // The hands are swapped by reading from the original board and writing into the
                // new one, so neither overwrites the other.
                result.SetHand(type, BWType.Black, board.GetHand(type, BWType.White));
                result.SetHand(type, BWType.White, board.GetHand(type, BWType.Black));
            }
            return result;
        }
        #endregion

        #region ウィンドウ
        private static void ShowSingle<T>(ref T form, Func<T> create)
            where T : Form
        {
            // A closed modeless form is disposed but still referenced, so IsDisposed triggers a
            // fresh one.
            if (form == null || form.IsDisposed)
            {
                form = create();
                form.Show(LibGlobal.MainWindow);
            }
            else
            {
                form.Activate();
            }
        }

        private static void ExecuteOpenAnotherBoardWindow()
        {
            if (LibGlobal.AnotherBoardForm != null && !LibGlobal.AnotherBoardForm.IsDisposed)
            {
                LibGlobal.AnotherBoardForm.Activate();
                return;
            }

            // The board is cloned, so moves in the other window leave the main tree untouched.
            var model = new AnotherBoardFormViewModel { Board = LibGlobal.NodeTree.Board.Clone() };
            var form = new AnotherBoardForm(model);
            // Clearing both globals on close lets the next command create a new window instead of
            // activating a disposed one.
            form.FormClosed += (_, __) =>
            {
                LibGlobal.AnotherBoardForm = null;
                LibGlobal.AnotherBoardFormViewModel = null;
            };
            LibGlobal.AnotherBoardForm = form;
            LibGlobal.AnotherBoardFormViewModel = model;
            form.Show(LibGlobal.MainWindow);
        }

        private static void ExecuteOpenEngineListDialog()
        {
            using (var dlg = new EngineListDialog(Global.EngineDataList))
            {
                DialogUtil.SetCenterMouse(dlg);
                DialogUtil.AdjustInDisplay(dlg);
                dlg.ShowDialog(LibGlobal.MainWindow);
            }
        }

        /// <summary>
        /// ログファイルを読み取り専用のウィンドウで開きます。
        /// </summary>
        private static void ShowLogFile(string path, string title)
        {
            // Each call opens a new window that is not tracked, so opening a log twice gives two
            // windows.
            var form = new Form { Text = title + " - " + path, Width = 800, Height = 500 };
            // A list of lines: Mono's TextBox takes about a minute to lay out a log of a megabyte.
            var list = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true, IntegralHeight = false };
            // A missing file gives an empty list rather than an error.
            if (File.Exists(path)) list.Items.AddRange(File.ReadAllLines(path));
            form.Controls.Add(list);
            form.Show(LibGlobal.MainWindow);
        }

        private static void AddEvaluationValue(int delta)
        {
            // Only a MainForm has the evaluation element; any other main window makes this a
            // no-op.
            var mainForm = LibGlobal.MainWindow as MainForm;
            if (mainForm == null) return;

            var element = mainForm.EvaluationElement1;
            // Switching to User mode makes the element use UserValue, which the development keys
            // move in steps of 100.
            element.ValueMode = EvaluationValueMode.User;
            element.UserValue += delta;
        }
        #endregion
    }
}
