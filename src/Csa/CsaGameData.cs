/*
 * Collects game summary lines one at a time into read-only properties. Header lines are split by
 * CsaUtil.ParseHeaderItem and recognized by their key prefix. Lines between BEGIN Position and END
 * Position go to a CsaBoardParser, whose board becomes StartBoard when the block ends. Time values
 * are multiplied by the TimeUnit current at the moment they are parsed, so they depend on
 * Time_Unit arriving first.
 */
namespace WhaleWatcher.Csa
{
    using System;
    using System.Text.RegularExpressions;
    using Ragnarok.Shogi;
    using Ragnarok.Shogi.Csa;
    using Ragnarok.Shogi.File;

    // 対局情報
    public sealed class CsaGameData
    {
        public CsaGameData()
        {
            // Defaults to one second, so time lines that arrive without a Time_Unit are read as
            // seconds.
            TimeUnit = TimeSpan.FromSeconds(1);
        }

        #region 各種プロパティ
        public string ProtocolVersion { get; private set; } // プロトコルバージョン
        public string ProtocolMode { get; private set; } // プロトコルモード
        public string Format { get; private set; } // 棋譜フォーマット名
        // 対戦条件
        public string Declaration { get; private set; }
        // 対局ID (1対局に対しユニーク)
        public string GameId { get; private set; }
        // 先手プレイヤー名
        public string BlackName { get; private set; }
        // 後手プレイヤー名
        public string WhiteName { get; private set; }
        // 対局者が指す手番の色
        public BWType MyTurn { get; private set; }
        // 引き分け時の再戦フラグ
        public bool RematchOnDraw { get; private set; }
        // 時間の単位
        public TimeSpan TimeUnit { get; private set; }
        // 最小消費単位
        public TimeSpan LeastTimePerMove { get; private set; }
        // 時間切れの時の端数繰り上げ
        public bool TimeRoundup { get; private set; }
        // 持ち時間
        public TimeSpan TotalTime { get; private set; }
        // 秒読み
        public TimeSpan Byoyomi { get; private set; }
        // 開始局面
        public Board StartBoard { get; private set; }
        #endregion

        // CSAプロトコルの数値をパースする
        static int ParseNumber(string value)
        {
            // Non-numeric text makes int.Parse throw, and the exception propagates out of
            // TryParseCommand.
            return int.Parse(value);
        }

        static bool ParseBool(string value)
        {
            // Only the exact strings YES and NO are accepted; anything else throws.
            switch (value)
            {
            case "YES": return true;
            case "NO": return false;
            default: throw new WhaleWatcherException(value + ": 値が正しくありません。");
            }
        }

        static BWType ParseTurn(string value)
        {
            switch (value)
            {
            case "+": return BWType.Black;
            case "-": return BWType.White;
            // Unlike ParseBool, an unknown value yields None instead of throwing.
            default: return BWType.None;
            }
        }

        static TimeSpan ParseTimeUnit(string value)
        {
            var match = TimeUnitRegex.Match(value);
            if (!match.Success)
                throw new WhaleWatcherException(value + ": Time_Unitの値が正しくありません。");

            // For example, "1min" captures 1 and min and gives 60 seconds, while "5sec" gives 5
            // seconds.
            var number = int.Parse(match.Groups[1].Value);
            var timeUnit = match.Groups[2].Value == "sec" ? 1 :
                           match.Groups[2].Value == "min" ? 60 : 1;
            return TimeSpan.FromSeconds(number * timeUnit);
        }

        private static readonly Regex TimeUnitRegex = new Regex(@"\s*([\d]+)(sec|min)\s*$");

        // CSAサーバーからのコマンドを解析し、適切な値をセットする
        public bool TryParseCommand(string command)
        {
            // Empty lines are accepted as successfully parsed.
            if (string.IsNullOrEmpty(command))
                return true;

            // A non-null parser marks that the lines are inside a Position block, so they go to
            // the board parser instead of the header parser.
            if (command.StartsWith("BEGIN Position"))
            {
                parser = new CsaBoardParser();
            }
            else if (command.StartsWith("END Position"))
            {
                // Returns false if the block ends without a complete board; StartBoard keeps its
                // earlier value.
                if (parser == null || !parser.HasBoard)
                    return false;
                StartBoard = parser.Board;
                parser = null;
            }
            else if (command.StartsWith("BEGIN Time") || command.StartsWith("END Time"))
            {
                // Timeの文字列は無視する
            }
            else if (parser != null)
            {
                if (!parser.TryParse(command))
                    return false;
            }
            else
            {
                // The result of ParseHeaderOption is ignored, so unknown keys still count as
                // successfully parsed. Lines between BEGIN Time and END Time arrive here.
                ParseHeaderOption(command);
            }
            return true;
        }

        /// <summary>
        /// Non-null only between BEGIN Position and END Position.
        /// </summary>
        CsaBoardParser parser;

        bool ParseHeaderOption(string command)
        {
            // The line is split before the key is known; the prefix tests below then decide which
            // property receives the value.
            var item = CsaUtil.ParseHeaderItem(command, false);
            if (command.StartsWith("Protocol_Version"))
            {
                ProtocolVersion = item.Value;
            }
            else if (command.StartsWith("Protocol_Mode"))
            {
                ProtocolMode = item.Value;
            }
            else if (command.StartsWith("Format"))
            {
                Format = item.Value;
            }
            else if (command.StartsWith("Declaration"))
            {
                Declaration = item.Value;
            }
            else if (command.StartsWith("Game_ID"))
            {
                GameId = item.Value;
            }
            else if (command.StartsWith("Name+"))
            {
                BlackName = item.Value;
            }
            else if (command.StartsWith("Name-"))
            {
                WhiteName = item.Value;
            }
            else if (command.StartsWith("Your_Turn"))
            {
                MyTurn = ParseTurn(item.Value);
            }
            else if (command.StartsWith("Rematch_On_Draw"))
            {
                RematchOnDraw = ParseBool(item.Value);
            }
            else if (command.StartsWith("To_Move"))
            {
                // 特に何もしない
            }
            else if (command.StartsWith("Time_Unit"))
            {
                TimeUnit = ParseTimeUnit(item.Value);
            }
            else if (command.StartsWith("Least_Time_Per_Move"))
            {
                // For example, with Time_Unit:1min, a value of 15 gives 60 times 15 seconds, which
                // is 15 minutes.
                LeastTimePerMove = TimeSpan.FromSeconds(TimeUnit.TotalSeconds * ParseNumber(item.Value));
            }
            else if (command.StartsWith("Time_Roundup"))
            {
                TimeRoundup = ParseBool(item.Value);
            }
            else if (command.StartsWith("Total_Time"))
            {
                TotalTime = TimeSpan.FromSeconds(TimeUnit.TotalSeconds * ParseNumber(item.Value));
            }
            else if (command.StartsWith("Byoyomi"))
            {
                Byoyomi = TimeSpan.FromSeconds(TimeUnit.TotalSeconds * ParseNumber(item.Value));
            }
            else
            {
                // Unrecognized keys report false and leave every property unchanged.
                return false;
            }
            return true;
        }
    }
}
