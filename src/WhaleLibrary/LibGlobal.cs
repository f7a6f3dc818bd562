/*
 * Gives all code static access to the running program's shared objects: the move tree, view
 * models, managers, forms and the OpenGL board element. Each settable property starts null and
 * holds whatever was last assigned to it. The class also provides the program and data folders,
 * error dialogs that pass through to DialogUtil, and a writer for renderer details.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.Forms.Utility;
using WhaleWatcher.Effects;
using WhaleWatcher.Model;
using WhaleWatcher.View;
using WhaleWatcher.ViewModel;

namespace WhaleLibrary
{
    /// <summary>
    /// 実行中のプログラムのオブジェクトを保持します。
    /// </summary>
    /// <remarks>
    /// WhaleWatcher.Global forwards the members both classes name, so there is one object of
    /// each kind; Global.Initialize and Global.SetMainForm fill them in.
    /// </remarks>
    public static class LibGlobal
    {
        /// <summary>
        /// プログラムのあるフォルダです。
        /// </summary>
        public static Uri AsmDir
        {
            // BaseDirectory may or may not end in a separator, so both kinds are trimmed and a
            // single '/' is added. A directory Uri then ends in exactly one slash, and relative
            // Uris resolve inside the folder instead of replacing its last segment.
            get { return new Uri(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "/"); }
        }

        /// <summary>
        /// 画像などのデータを置くフォルダです。
        /// </summary>
        public static Uri DataDir
        {
            // Data files are kept next to the program, so this is the same Uri as AsmDir.
            get { return AsmDir; }
        }

        public static MoveNodeTree NodeTree { get; set; }
        public static MainViewModel MainBoardModel { get; set; }
        /// <summary>
        /// Another name for MainBoardModel, with no setter of its own.
        /// </summary>
        public static MainViewModel BoardModel { get { return MainBoardModel; } }
        public static GameModel GameModel { get; set; }
        public static AutoPlayManager AutoPlayManager { get; set; }
        public static ThinkTimeManager ThinkTimeManager { get; set; }
        public static DebugFormViewModel DebugFormViewModel { get; set; }
        public static FrameTimer FrameTimer { get; set; }
        public static EffectManager EffectManager { get; set; }
        public static GLShogiElement ShogiElement { get; set; }
        public static Form MainWindow { get; set; }
        public static Form InfoForm { get; set; }
        public static AnotherBoardForm AnotherBoardForm { get; set; }
        public static AnotherBoardFormViewModel AnotherBoardFormViewModel { get; set; }

        public static void ShowError(string message)
        {
            DialogUtil.ShowError(message);
        }

        public static void ShowError(Exception ex, string message)
        {
            DialogUtil.ShowError(ex, message);
        }

        /// <summary>
        /// 描画の情報をファイルに書き出します。
        /// </summary>
        public static void OutOpenGLInfo(string path)
        {
            try
            {
                // A bare file name gives an empty directory name, which makes CreateDirectory
                // throw. Like any other failure in this block, that ends in the catch below.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, string.Format(
                    "Renderer: {0}\nOS: {1}\nRuntime: {2}\n",
                    GLContainer.RendererName, Environment.OSVersion, Environment.Version));
            }
            catch (Exception ex)
            {
                // Util.ThrowIfFatal sees the exception first; anything that returns from it is
                // only logged and not rethrown.
                Util.ThrowIfFatal(ex);
                Log.ErrorException(ex, "描画情報の出力に失敗しました。");
            }
        }
    }
}
