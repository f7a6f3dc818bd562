/*
 * Keeps the debug log of engine traffic as a list of prefixed lines and tells the view about each
 * change. AddLine splits a message into lines, tags each with the engine name and direction, drops
 * the oldest lines when the log is too long, then raises DebugTextChanged with only the new lines.
 * Clear swaps in a new list and raises the event with null, which receivers read through
 * IsCleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ragnarok;
using Ragnarok.ObjectModel;

namespace WhaleWatcher.ViewModel
{
    public sealed class DebugTextEventArgs : EventArgs
    {
        public DebugTextEventArgs(List<string> addedLines)
        {
            AddedLines = addedLines;
        }

        public List<string> AddedLines { get; private set; }

        public bool IsCleared { get { return (AddedLines == null); } }
    }

    public sealed class DebugFormViewModel : NotifyObject
    {
        public event EventHandler<DebugTextEventArgs> DebugTextChanged;

        private readonly Regex NewlineRegex = new Regex(@"\r\n|\r|\n");

        public DebugFormViewModel()
        {
            Lines = new List<string>();
            MaximumLineCount = 5120;
            ShrinkLineCount = 512;
        }

        /// <summary>
        /// この値を超える行数が存在する場合は、
        /// ShrinkLineCountの値の行数を追加前に先頭からRemoveする。
        /// </summary>
        public int MaximumLineCount { get; set; }

        /// <summary>
        /// MaximumLineCountの値を超える行数になった場合にRemoveする行数。
        /// </summary>
        public int ShrinkLineCount { get; set; }

        /// <summary>
        /// 行のリストを取得します。
        /// 取得した値に対して操作をしてもイベントは発火しません。
        /// </summary>
        public List<string> Lines
        {
            get { return GetValue<List<string>>(); }
            private set { SetValue(value); }
        }

        public void Clear()
        {
            Lines = new List<string>();
            DebugTextChanged.SafeRaiseEvent(this, new DebugTextEventArgs(null));
        }

        public void AddLine(string line, string name, bool isInput)
        {
            if (string.IsNullOrEmpty(line))
            {
                // An empty message adds a bare newline entry with no prefix, and the view gets it
                // too.
                Lines.Add(Environment.NewLine);
                DebugTextChanged.SafeRaiseEvent(this, new DebugTextEventArgs(new List<string> { Environment.NewLine }));
                return;
            }

            string trimLine = line.TrimEnd('\r', '\n', ' ');
            var lines = NewlineRegex.Split(trimLine);
            // Example: name "eng" with isInput true gives the prefix "eng> ", so "go" is logged as
            // "eng> go"; output lines use '<' instead.
            string prefix = string.Format(@"{0}{1} ", name, isInput ? '>' : '<');
            var newLines = lines.Select(c => (c == null) ? string.Empty : c)
                .Select(c => prefix + c).ToList();

            // The length check runs before adding, so the list can briefly exceed the maximum:
            // with the defaults, 5121 lines drop to 4609 and then the new lines are appended.
            if (Lines.Count() > MaximumLineCount)
                Lines.RemoveRange(0, ShrinkLineCount);

            Lines.AddRange(newLines);

            DebugTextChanged.SafeRaiseEvent(this, new DebugTextEventArgs(newLines));
        }
    }
}
