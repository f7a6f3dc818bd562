/*
 * Adapts a MoveNodeTree and Settings for display on a shogi board element and evaluation elements.
 * Board, ViewBoard and EditMode forward to the tree, while names, times, scores and flags live in
 * the object's property store, and derived properties combine them, each naming its inputs in
 * DependOnProperty attributes. The constructor builds three image lists from a built-in default
 * plus image files on disk, and the image properties choose from them by names stored in Settings.
 * BindShogi and BindEvaluation wire view elements to these properties one way, and BindShogi also
 * feeds moves and board edits from the element back into the tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ragnarok;
using Ragnarok.Extra;
using Ragnarok.ObjectModel;
using Ragnarok.Utility;
using Ragnarok.Forms;
using Ragnarok.Forms.Bindings;
using Ragnarok.Forms.Shogi;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.Shogi;
using WhaleLibrary.Effects;
using WhaleWatcher.Model;

namespace WhaleWatcher.ViewModel
{
    /// <summary>
    /// メインフォームのViewModelです。
    /// </summary>
    public sealed class MainViewModel : NotifyObject
    {
        #region 定数宣言
        /// <summary>
        /// 画像のデフォルトのタイトルを表す文字列です。
        /// </summary>
        public const string DefaultImageTitle = "default";

        #endregion

        #region コンストラクタ
        /// <summary>
        /// Settings and NodeTree must be assigned first, since the EditMode setter writes through
        /// to NodeTree; a null nodeTree therefore fails with NullReferenceException at the EditMode
        /// assignment. Constructing the view model also resets the tree's edit mode to Normal. The
        /// image lists are read from disk here, once, so image files added later are not picked up.
        /// </summary>
        public MainViewModel(Settings settings, MoveNodeTree nodeTree)
        {
            Settings = settings;
            NodeTree = nodeTree;
            EditMode = EditMode.Normal;
            ViewSide = BWType.Black;

            BlackPlayerName = "先手";
            WhitePlayerName = "後手";

            IsUseEvaluationElement = true;

            // 画像リストの作成
            PieceImageDataList = CreateImageList("Piece", GLShogiElement.DefaultPieceBitmap);
            BoardImageDataList = CreateImageList("Board", GLShogiElement.DefaultBoardBitmap);
            PieceBoxImageDataList = CreateImageList("PieceBox", GLShogiElement.DefaultPieceBoxBitmap);

            // The typed DependOnProperty attributes below refer to properties of these two models.
            AddDependModel(settings);
            AddDependModel(nodeTree);
        }

        #endregion

        #region 画像読み込み関連
        /// <summary>
        /// The built-in default entry, titled DefaultImageTitle, goes first and the loaded files
        /// follow in enumeration order, so the list has at least one entry even when no file loads.
        /// </summary>
        private NotifyCollection<ImageData> CreateImageList(string typeDir, Bitmap defaultImage)
        {
            var defaultData = new ImageData(DefaultImageTitle, defaultImage, false);
            var loadedList = LoadImageList(typeDir);
            var result = new NotifyCollection<ImageData>();
            result.Add(defaultData);
            loadedList.ForEach(c => result.Add(c));
            return result;
        }

        /// <summary>
        /// 画像のリストを作成します。
        /// </summary>
        /// <param name="typeDir"></param>
        /// <returns></returns>
        private List<ImageData> LoadImageList(string typeDir)
        {
            // The folder is resolved against Global.BaseDir, e.g. typeDir "Board" gives
            // Image/Board beneath it; Directory.EnumerateFiles throws DirectoryNotFoundException
            // if that folder is missing, so the constructor needs all three folders to exist.
            var directoryPath = new Uri(Global.BaseDir, "Image/" + typeDir);
            var files = Directory.EnumerateFiles(directoryPath.LocalPath, "*");
            // Files are filtered by extension before loading, and any file for which LoadImageData
            // returns null is dropped from the list.
            return files.Where(c => IsImageFile(c)).Select(c => ImageData.LoadImageData(c)).Where(c => c != null).ToList();
        }

        /// <summary>
        /// Accepts only .bmp, .jpg and .png, ignoring case, so "a.PNG" passes while "a.jpeg" or
        /// "a.gif" do not; a path without an extension gives an empty extension and is rejected.
        /// </summary>
        private bool IsImageFile(string path)
        {
            if (String.IsNullOrEmpty(path)) return false;
            var ext = Path.GetExtension(path);
            return ext.Equals(".bmp", StringComparison.InvariantCultureIgnoreCase) ||
                ext.Equals(".jpg", StringComparison.InvariantCultureIgnoreCase) ||
                ext.Equals(".png", StringComparison.InvariantCultureIgnoreCase);
        }
        #endregion

        #region View(非ViewModel)からのプロパティ

        /// <summary>
        /// 全般設定
        /// </summary>
        public Settings Settings { get; private set; }

        public MoveNodeTree NodeTree { get; private set; }

        /// <summary>
        /// 局面を取得します。
        /// </summary>
        [DependOnProperty(typeof(MoveNodeTree), "Board")]
        public Board Board
        {
            // The tree's position, read only; the board element displays ViewBoard instead, and
            // the move handler in BindShogi restores ViewBoard from this value.
            get { return NodeTree.Board; }
        }

        /// <summary>
        /// 局面を取得または設定します。
        /// </summary>
        [DependOnProperty(typeof(MoveNodeTree), "ViewBoard")]
        public Board ViewBoard
        {
            get { return NodeTree.ViewBoard; }
            set { NodeTree.ViewBoard = value; }
        }

        /// <summary>
        /// 局面の操作を取得または設定します。
        /// </summary>
        [DependOnProperty(typeof(MoveNodeTree), "EditMode")]
        public EditMode EditMode
        {
            get { return NodeTree.EditMode; }
            set { NodeTree.EditMode = value; }
        }

        /// <summary>
        /// 表示する側を取得または設定します。
        /// </summary>
        public BWType ViewSide
        {
            get { return GetValue<BWType>(); }
            set { SetValue(value); }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 先手の名前を取得または設定します。
        /// </summary>
        public string BlackPlayerName
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 後手の名前を取得または設定します。
        /// </summary>
        public string WhitePlayerName
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 先手の時間を取得または設定します。
        /// </summary>
        public TimeSpan BlackThinkTime
        {
            get { return GetValue<TimeSpan>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 後手の時間を取得または設定します。
        /// </summary>
        public TimeSpan WhiteThinkTime
        {
            get { return GetValue<TimeSpan>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 先手の総時間を取得または設定します。
        /// </summary>
        public TimeSpan BlackTotalTime
        {
            get { return GetValue<TimeSpan>(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// 後手の総時間を取得または設定します。
        /// </summary>
        public TimeSpan WhiteTotalTime
        {
            get { return GetValue<TimeSpan>(); }
            set { SetValue(value); }
        }


        /// <summary>
        /// 評価値を取得または設定します。
        /// </summary>
        public Score EvaluationScore
        {
            get { return GetValue<Score>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 評価値を取得または設定します。
        /// </summary>
        public Score EvaluationScore2
        {
            get { return GetValue<Score>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 変化の評価値を取得または設定します。
        /// </summary>
        public Score VariationScore
        {
            get { return GetValue<Score>(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// A variation score takes precedence when one is set: with VariationScore null the
        /// evaluation score is shown, otherwise the variation score is shown whatever
        /// EvaluationScore holds.
        /// </summary>
        [DependOnProperty("VariationScore")]
        [DependOnProperty("EvaluationScore")]
        public Score DisplayScore
        {
            get
            {
                if (VariationScore == null) return EvaluationScore;
                return VariationScore;
            }
        }
        /// <summary>
        /// Passes EvaluationScore2 through unchanged; BindEvaluation binds index 2 to this name.
        /// </summary>
        [DependOnProperty("EvaluationScore2")]
        public Score DisplayScore2
        {
            get { return EvaluationScore2; }
        }

        /// <summary>
        /// 駒の画像リストを取得します。
        /// </summary>
        public NotifyCollection<ImageData> PieceImageDataList
        {
            get { return GetValue<NotifyCollection<ImageData>>(); }
            private set { SetValue(value); }
        }
        /// <summary>
        /// 盤の画像リストを取得します。
        /// </summary>
        public NotifyCollection<ImageData> BoardImageDataList
        {
            get { return GetValue<NotifyCollection<ImageData>>(); }
            private set { SetValue(value); }
        }
        /// <summary>
        /// 駒台の画像リストを取得します。
        /// </summary>
        public NotifyCollection<ImageData> PieceBoxImageDataList
        {
            get { return GetValue<NotifyCollection<ImageData>>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// 駒の画像を取得します。
        /// </summary>
        [DependOnProperty(typeof(Settings), "SD_PieceImageFileName")]
        public Bitmap PieceImage
        {
            get
            {
                // The first entry whose title equals the stored name is used. If none matches, the
                // getter writes DefaultImageTitle back into Settings and returns the built-in
                // bitmap, so a stored name whose file is gone or failed to load is replaced by the
                // default on first read. As the default entry is first in the list, it wins over
                // any loaded entry with the same title.
                var title = Global.Settings.SD_PieceImageFileName;
                var result = PieceImageDataList.FirstOrDefault(c => c.Title == title);
                if (result == null)
                {
                    Global.Settings.SD_PieceImageFileName = MainViewModel.DefaultImageTitle;
                    return GLShogiElement.DefaultPieceBitmap;
                }
                return result.Bitmap;
            }
        }
        /// <summary>
        /// 盤の画像を取得します。
        /// </summary>
        [DependOnProperty(typeof(Settings), "SD_BoardImageFileName")]
        public Bitmap BoardImage
        {
            get
            {
                // Same lookup and fallback as PieceImage, against the board list and
                // SD_BoardImageFileName.
                var title = Global.Settings.SD_BoardImageFileName;
                var result = BoardImageDataList.FirstOrDefault(c => c.Title == title);
                if (result == null)
                {
                    Global.Settings.SD_BoardImageFileName = MainViewModel.DefaultImageTitle;
                    return GLShogiElement.DefaultBoardBitmap;
                }
                return result.Bitmap;
            }
        }
        /// <summary>
        /// 駒台の画像を取得します。
        /// </summary>
        [DependOnProperty(typeof(Settings), "SD_PieceBoxImageFileName")]
        public Bitmap PieceBoxImage
        {
            get
            {
                // Same lookup and fallback as PieceImage, against the piece-box list and
                // SD_PieceBoxImageFileName.
                var title = Global.Settings.SD_PieceBoxImageFileName;
                var result = PieceBoxImageDataList.FirstOrDefault(c => c.Title == title);
                if (result == null)
                {
                    Global.Settings.SD_PieceBoxImageFileName = MainViewModel.DefaultImageTitle;
                    return GLShogiElement.DefaultPieceBoxBitmap;
                }
                return result.Bitmap;
            }
        }

        /// <summary>
        /// 盤の不透明度を取得します。
        /// </summary>
        [DependOnProperty(typeof(Settings), "SD_BoardOpacity")]
        public double BoardOpacity
        {
            get { return Global.Settings.SD_BoardOpacity; }
        }

        /// <summary>
        /// 変化時の駒の外枠の不透明度を取得または設定します。
        /// </summary>
        public double VariationBorderOpacity
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 評価値表示に関する設定を利用するかどうかを取得または設定します。
        /// </summary>
        public bool IsUseEvaluationElement
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// The numeric suffix matches the property name that BindEvaluation builds from its index.
        /// </summary>
        [DependOnProperty("IsUseEvaluationElement")]
        public bool IsVisibleEvaluationElement1 { get { return IsUseEvaluationElement; } }

        /// <summary>
        /// 第二評価値の表示項目を使用するかどうかを取得または設定します。
        /// </summary>
        public bool IsUseEvaluationElement2
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
        [DependOnProperty("IsUseEvaluationElement2")]
        [DependOnProperty("IsUseEvaluationElement")]
        public bool IsVisibleEvaluationElement2
        {
            // Shown only when both flags are true, so turning off IsUseEvaluationElement hides
            // both evaluation elements.
            get { return IsUseEvaluationElement && IsUseEvaluationElement2; }
        }


        #endregion

        #region 公開メソッド
        /// <summary>
        /// None throws ArgumentException; Black sets the black fields and any other value the white
        /// ones. The think time is always replaced, while a null totalTime keeps the stored total,
        /// e.g. SetTime(BWType.White, 30 s) changes only WhiteThinkTime. The assignments run inside
        /// the LazyLock scope.
        /// </summary>
        public void SetTime(BWType turn, TimeSpan thinkTime, TimeSpan? totalTime = null)
        {
            if (turn == BWType.None) throw new ArgumentException("turn");
            using (LazyLock())
            {
                if (turn == BWType.Black)
                {
                    BlackThinkTime = thinkTime;
                    if (totalTime != null) BlackTotalTime = totalTime.Value;
                }
                else
                {
                    WhiteThinkTime = thinkTime;
                    if (totalTime != null) WhiteTotalTime = totalTime.Value;
                }
            }
        }
        #endregion

        #region 盤面と評価値の表示
        /// <summary>
        /// 盤面の要素で使う編集モードです。
        /// </summary>
        [DependOnProperty("EditMode")]
        public ShogiEditMode ShogiEditMode
        {
            // Converts by member name, not numeric value: EditMode.Normal becomes the string
            // "Normal" and is parsed as the ShogiEditMode member of that name; an EditMode member
            // with no same-named ShogiEditMode member makes Enum.Parse throw ArgumentException.
            get { return (ShogiEditMode)Enum.Parse(typeof(ShogiEditMode), EditMode.ToString()); }
        }

        /// <summary>
        /// 候補手の矢印を表示できるモードかどうかを取得または設定します。
        /// </summary>
        public bool CanArrowVisibleMode
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 候補手の矢印を表示するかどうかを取得または設定します。
        /// </summary>
        public bool IsUseArrowVisible
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 候補手の矢印を取得または設定します。
        /// </summary>
        public List<MoveArrowInfo> MoveArrowList
        {
            get { return GetValue<List<MoveArrowInfo>>(); }
            set { SetValue(value); }
        }

        [DependOnProperty("MoveArrowList")]
        [DependOnProperty("IsUseArrowVisible")]
        [DependOnProperty("CanArrowVisibleMode")]
        public List<MoveArrowInfo> VisibleMoveArrowList
        {
            // Gives null rather than an empty list, so the element receives arrows only while
            // CanArrowVisibleMode and IsUseArrowVisible are both true.
            get { return (CanArrowVisibleMode && IsUseArrowVisible) ? MoveArrowList : null; }
        }

        /// <summary>
        /// 盤面の要素をこのモデルに結び付けます。盤上で指された手は棋譜に加えます。
        /// </summary>
        public void BindShogi(GLShogiElement element, BindingsCollection bindings)
        {
            // Every binding runs one way from this view model to the element, and several names
            // differ: the element's Board follows ViewBoard, EditMode follows the converted
            // ShogiEditMode, BlackTime and WhiteTime follow the think times (total times stay
            // unbound), and arrows follow the filtered VisibleMoveArrowList.
            bindings.Add(element, "Board", this, "ViewBoard", BindingMode.OneWay);
            bindings.Add(element, "ViewSide", this, "ViewSide", BindingMode.OneWay);
            bindings.Add(element, "EditMode", this, "ShogiEditMode", BindingMode.OneWay);
            bindings.Add(element, "BlackPlayerName", this, "BlackPlayerName", BindingMode.OneWay);
            bindings.Add(element, "WhitePlayerName", this, "WhitePlayerName", BindingMode.OneWay);
            bindings.Add(element, "BlackTime", this, "BlackThinkTime", BindingMode.OneWay);
            bindings.Add(element, "WhiteTime", this, "WhiteThinkTime", BindingMode.OneWay);
            bindings.Add(element, "PieceBitmap", this, "PieceImage", BindingMode.OneWay);
            bindings.Add(element, "BoardBitmap", this, "BoardImage", BindingMode.OneWay);
            bindings.Add(element, "PieceBoxBitmap", this, "PieceBoxImage", BindingMode.OneWay);
            bindings.Add(element, "BoardOpacity", this, "BoardOpacity", BindingMode.OneWay);
            bindings.Add(element, "MoveArrowList", this, "VisibleMoveArrowList", BindingMode.OneWay);

            // Restoring the view from NodeTree.Board puts back the position the tree holds,
            // discarding what the element drew for the move.
            element.MoveDone += (_, e) =>
            {
                // A move the tree does not take is undone on screen.
                if (NodeTree.DoMove(e.Move) == null)
                    NodeTree.SetViewBoard(NodeTree.Board);
            };
            // After a free edit on the element the tree's position is replaced through ResetBoard,
            // which receives the result of Clone rather than the element's board instance.
            element.BoardEdited += (_, __) => NodeTree.ResetBoard(element.Board.Clone());
        }

        /// <summary>
        /// 評価値の要素をこのモデルに結び付けます。indexは1か2です。
        /// </summary>
        public void BindEvaluation(GLEvaluationElement element, int index, BindingsCollection bindings, List<ImageSetInfo> imageSetList)
        {
            // FirstOrDefault throws ArgumentNullException on a null imageSetList, and an empty
            // list leaves SelectedImageSet null.
            element.ImageSetList = imageSetList;
            element.SelectedImageSet = imageSetList.FirstOrDefault();

            // Index 1 binds DisplayScore and any other index DisplayScore2, while the visibility
            // name is built from the index, e.g. 2 gives IsVisibleEvaluationElement2; only 1 and 2
            // name existing properties.
            bindings.Add(element, "Score", this, index == 1 ? "DisplayScore" : "DisplayScore2", BindingMode.OneWay);
            bindings.Add(element, "IsVisible", this, "IsVisibleEvaluationElement" + index, BindingMode.OneWay);
        }
        #endregion
    }
}
