// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;

namespace Ragnarok.Shogi
{
    public sealed partial class Board
    {
        public Board() { throw new NotImplementedException(); }
        public Board(bool isInitPosition) { throw new NotImplementedException(); }
        public BoardPiece this[int file, int rank] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public BoardPiece this[Square square] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int GetHand(PieceType pieceType, BWType bwType) { throw new NotImplementedException(); }
        public void SetHand(PieceType pieceType, BWType bwType, int count) { throw new NotImplementedException(); }
        public int GetPieceBoxCount(PieceType pieceType) { throw new NotImplementedException(); }
        public BWType Turn { get; set; }
        public int MoveCount { get; set; }
        public Move LastMove { get { throw new NotImplementedException(); } }
        public List<Move> MoveList { get { throw new NotImplementedException(); } }
        public bool CanUndo { get { throw new NotImplementedException(); } }
        public bool CanRedo { get { throw new NotImplementedException(); } }
        public bool CanMove(Move move, MoveFlags flags = MoveFlags.CanMoveDefault) { throw new NotImplementedException(); }
        public bool DoMove(Move move, MoveFlags flags = MoveFlags.DoMoveDefault) { throw new NotImplementedException(); }
        public Move Undo() { throw new NotImplementedException(); }
        public Move Redo() { throw new NotImplementedException(); }
        public void UndoAll() { throw new NotImplementedException(); }
        public void RedoAll() { throw new NotImplementedException(); }
        public void ClearUndoList() { throw new NotImplementedException(); }
        public void ClearRedoList() { throw new NotImplementedException(); }
        public IEnumerable<Move> ListupMoves() { throw new NotImplementedException(); }
        public bool IsChecked() { throw new NotImplementedException(); }
        public bool IsChecked(BWType bwType) { throw new NotImplementedException(); }
        public bool IsCheckMated() { throw new NotImplementedException(); }
        public bool Validate() { throw new NotImplementedException(); }
        public int GetPawnCount(BWType bwType, int file) { throw new NotImplementedException(); }
        public Board Clone() { throw new NotImplementedException(); }
        public Board Clone(bool withHistory) { throw new NotImplementedException(); }
        public static bool BoardEquals(Board x, Board y) { throw new NotImplementedException(); }
        public bool BoardEquals(Board other) { throw new NotImplementedException(); }
        public string ToSfen() { throw new NotImplementedException(); }
        public static Board ParseSfen(string sfen) { throw new NotImplementedException(); }
        public Move SfenToMove(string sfen) { throw new NotImplementedException(); }
        public Move CsaToMove(string csa) { throw new NotImplementedException(); }
        public string MoveToKif(Move move) { throw new NotImplementedException(); }
        public Move KifToMove(string text) { throw new NotImplementedException(); }
        public string MoveToKi2(Move move) { throw new NotImplementedException(); }
        public Move Ki2ToMove(string text) { throw new NotImplementedException(); }
    }

    internal static class Notation
    {
        public static string PieceName(Piece piece, bool kif) { throw new NotImplementedException(); }
        public static string SfenLetter(PieceType type) { throw new NotImplementedException(); }
        public static string SfenSquare(Square sq) { throw new NotImplementedException(); }
        public static string CsaSpecial(SpecialMoveType type) { throw new NotImplementedException(); }
        public static string CsaCode(Piece piece) { throw new NotImplementedException(); }
        public static string KifBody(Move move, Board board) { throw new NotImplementedException(); }
    }
}
