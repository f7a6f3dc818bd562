using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ragnarok.Forms;
using WhaleLibrary;
using WhaleWatcher.AppModes;
using WhaleWatcher.Usi;
using WhaleWatcher.View;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WhaleWatcher.Tests
{
    /// <summary>
    /// Runs the program as Program.Main does, on its own UI thread, once for all tests. Message
    /// boxes are answered (OK/Yes) and their texts kept, so that tests can read them.
    /// </summary>
    public static class ProgramFixture
    {
        public const string EnginePath = "/usr/games/fairy-stockfish";

        private static readonly object SyncRoot = new object();
        private static MainForm mainForm;
        private static readonly List<string> messages = new List<string>();

        /// <summary>
        /// The test folder stands in for the installed program's folder, not the test host's
        /// (Mono keeps the base folder in the domain's setup); the program's files go there.
        /// </summary>
        static ProgramFixture()
        {
            var setup = (AppDomainSetup)typeof(AppDomain)
                .GetProperty("SetupInformationNoCopy", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = Path.GetDirectoryName(typeof(ProgramFixture).Assembly.Location);
        }

        public static MainForm MainForm
        {
            get { Start(); return mainForm; }
        }

        public static UsiEngineData EngineData
        {
            get { return UsiEngineData.CreateEngine(UsiConnectData.CreateExe(EnginePath)); }
        }

        public static void Start()
        {
            lock (SyncRoot)
            {
                if (mainForm != null) return;

                // Settings start fresh and the image folders that the build makes beside the
                // program exist.
                File.Delete(Settings.FilePath);
                foreach (var kind in new[] { "Piece", "Board", "PieceBox" })
                    Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image", kind));
                var ready = new ManualResetEventSlim();
                Exception error = null;
                var thread = new Thread(() =>
                {
                  try
                  {
                    FormsUtil.Initialize();
                    Global.Initialize();
                    Global.Settings.SD_IsAutoShowGameInfo = false;
                    Global.Settings.SD_IsAutoShowKifuInfo = false;
                    Global.Settings.SD_IsAutoShowScoreGraph = false;
                    // Auto-play (analyze, watch) waits tenths of seconds instead of seconds and replays short lines.
                    Global.Settings.SD_AutoPlayInterval = Global.Settings.SD_AutoPlayMoveInterval = TimeSpan.FromSeconds(0.2);
                    Global.Settings.SD_AutoPlayBeginningInterval = Global.Settings.SD_AutoPlayEndingInterval = TimeSpan.FromSeconds(0.2);
                    Global.Settings.SD_AutoPlayMinimumMoveCount = 2;
                    mainForm = new MainForm(Global.MainViewModel) { AutoSize = false };
                    AppMode.NextMode(null);
                    LibGlobal.FrameTimer.Start();
                    var answerTimer = new System.Windows.Forms.Timer { Interval = 100 };
                    answerTimer.Tick += (_, __) => AnswerMessageBoxes();
                    answerTimer.Start();
                    mainForm.Shown += (_, __) => ready.Set();
                    Application.Run(mainForm);
                  }
                  catch (Exception ex)
                  {
                    error = ex;
                    ready.Set();
                  }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                ready.Wait(TimeSpan.FromSeconds(30));
                if (error != null) throw new InvalidOperationException("the program did not start", error);
            }
        }

        /// <summary>
        /// Closes every open message box with OK (Yes) and keeps its text.
        /// </summary>
        private static void AnswerMessageBoxes()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.GetType().Name.Contains("MessageBox")) continue;

                var texts = form.GetType()
                    .GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(f => f.FieldType == typeof(string))
                    .Select(f => (string)f.GetValue(form))
                    .Where(s => !string.IsNullOrEmpty(s) && s != form.Text);
                lock (messages) messages.Add(string.Join("\n", texts));
                form.DialogResult = DialogResult.Yes;
                form.Close();
            }
        }

        /// <summary>
        /// Runs the action on the UI thread and returns its result.
        /// </summary>
        public static T OnUi<T>(Func<T> func)
        {
            Start();
            T result = default(T);
            Exception error = null;
            mainForm.Invoke((Action)(() =>
            {
                try { result = func(); }
                catch (Exception ex) { error = ex; }
            }));
            if (error != null) throw new AggregateException(error);
            return result;
        }

        public static void OnUi(Action action)
        {
            OnUi<object>(() => { action(); return null; });
        }

        /// <summary>
        /// Waits until the condition (checked on the UI thread) holds.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (OnUi(condition)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Opens a modal dialog by the action, run later on the UI thread, and waits until it shows.
        /// </summary>
        public static T ShowModal<T>(Action open) where T : Form
        {
            MainForm.BeginInvoke(open);
            T form = null;
            Assert.True(WaitFor(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)) != null),
                typeof(T).Name + " did not open");
            return form;
        }

        /// <summary>
        /// A form's own (designer) field, e.g. one of its controls.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Waits until a message box whose text contains the part was answered; returns all texts seen.
        /// </summary>
        public static string WaitForMessage(string part, int seconds = 30)
        {
            var seen = new List<string>();
            WaitFor(() => { seen.AddRange(TakeMessages()); return seen.Any(m => m.Contains(part)); }, seconds);
            return string.Join("\n--\n", seen);
        }

        /// <summary>
        /// Takes the texts of the message boxes answered so far.
        /// </summary>
        public static List<string> TakeMessages()
        {
            lock (messages)
            {
                var result = messages.ToList();
                messages.Clear();
                return result;
            }
        }

        /// <summary>
        /// Runs the command on the UI thread as its menu item does; it must be enabled.
        /// </summary>
        public static void Execute(Ragnarok.Forms.Input.ICommand command, object parameter = null)
        {
            OnUi(() =>
            {
                Assert.True(command.CanExecute(parameter), "the command is disabled");
                command.Execute(parameter);
            });
        }

        /// <summary>
        /// Presses a key (with modifiers) in the form, as its key handling and menu shortcuts see it.
        /// </summary>
        public static bool PressKey(Form form, Keys keys)
        {
            return OnUi(() =>
            {
                var msg = Message.Create(form.Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero);
                return (bool)form.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { msg, keys });
            });
        }

        /// <summary>
        /// Waits for an open form of the type that matches (a window a command opened).
        /// </summary>
        public static T WaitForForm<T>(Func<T, bool> match = null) where T : Form
        {
            T form = null;
            Assert.True(WaitFor(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => match == null || match(f))) != null, 10),
                typeof(T).Name + " did not open");
            return form;
        }

        /// <summary>
        /// Brings the program back to normal mode with the initial position.
        /// </summary>
        public static void Reset()
        {
            OnUi(() =>
            {
                AppMode.NextMode(null);
                LibGlobal.NodeTree.ResetBoard(new Ragnarok.Shogi.Board());
            });
            TakeMessages();
        }
    }
}
