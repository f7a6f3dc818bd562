using System.IO;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.AppModes;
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
            Assert.Equal(PieceType.Hu, board[7, 6].PieceType);
            Assert.Equal(BWType.White, board[3, 4].BWType);
        }
    }
}
