// The library's move type is spelled both Move and BoardMove in the program's files.
global using BoardMove = Ragnarok.Shogi.Move;
