/*
 * Backs a second board window with its own empty Board while reading settings from the global
 * instance; AddDependModel registers those settings with this view model so their notifications
 * reach the view.
 */
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;

namespace WhaleWatcher.ViewModel
{
    public sealed class AnotherBoardFormViewModel : NotifyObject
    {
        public AnotherBoardFormViewModel()
        {
            Board = new Board();

            this.AddDependModel(Settings);
        }

        public Settings Settings
        {
            get { return Global.Settings; }
        }

        public Board Board
        {
            get { return GetValue<Board>(); }
            set { SetValue(value); }
        }

    }
}
