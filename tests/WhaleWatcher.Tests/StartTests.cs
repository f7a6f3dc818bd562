/*
 * Checks the running program. After Reset, the main form is visible in normal mode, and a two-move
 * CSA kifu loaded and stepped to its end moves the board the form shows. A new MainViewModel's
 * board image list leaves out a file that is not a readable image, and keeps the default entry and
 * a real 4×4 PNG.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.AppModes;
using WhaleWatcher.Model;
using WhaleWatcher.ViewModel;
using Xunit;

namespace WhaleWatcher.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsMainFormInNormalModeAndPastedKifuMovesTheBoard()
        {
            ProgramFixture.Reset();
            Assert.True(ProgramFixture.OnUi(() => ProgramFixture.MainForm.Visible));
            Assert.Equal(AppModeType.None, ProgramFixture.OnUi(() => AppMode.CurrentType));
            Assert.True(ProgramFixture.OnUi(() => LibCommands.PasteKifu.CanExecute()));

            ProgramFixture.OnUi(() => LibCommands.LoadKifu(new StringReader("+7776FU\n-3334FU\n")));
            ProgramFixture.OnUi(() => LibCommands.GotoLastState.Execute());

            var board = ProgramFixture.OnUi(() => ProgramFixture.MainForm.ShogiElement.Board);
            Assert.Equal(2, board.MoveCount);
            // The assertions read the board as [file, rank]: 7g7f put the pawn on [7,6], and
            // White's pawn from 3334 sits on [3,4].
            Assert.Equal(PieceType.Hu, board[7, 6].PieceType);
            Assert.Equal(BWType.White, board[3, 4].BWType);
        }

        [Fact]
        public void AFileThatIsNoImageIsLeftOutOfTheImageList()
        {
            // The folder is Image/Board under Global.BaseDir, a Uri.
            var dir = new System.Uri(Global.BaseDir, "Image/Board").LocalPath;
            var broken = Path.Combine(dir, "broken.png");
            var good = Path.Combine(dir, "good.png");
            File.WriteAllText(broken, "no image");
            using (var bitmap = new Bitmap(4, 4))
                bitmap.Save(good);
            try
            {
                var titles = ProgramFixture.OnUi(() => new MainViewModel(Global.Settings, new MoveNodeTree()).BoardImageDataList.Select(d => d.Title).ToList());
                // Titles come from file names without the extension; broken.png is the one left
                // out.
                Assert.Equal(new[] { MainViewModel.DefaultImageTitle, "good" }, titles);
            }
            finally
            {
                File.Delete(broken);
                File.Delete(good);
            }
        }
    }
}
