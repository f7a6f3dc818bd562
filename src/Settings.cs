/*
 * Keeps each user setting as a change-notifying property and saves or loads them by reflection.
 * The Properties list picks public read-write, non-indexed properties whose name contains an
 * underscore, and skips the floodgate string views. Read and Save both walk that list, one XML
 * element per property, each holding the value written by a DataContractSerializer. Load builds
 * the defaults through Reset, then overlays what the file holds. Reload does the same on a new
 * object and copies everything except the AS_ settings back into this one. Read and Save log
 * failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using Ragnarok;
using Ragnarok.ObjectModel;
using WhaleLibrary.Model;
using WhaleWatcher.Effects;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;

namespace WhaleWatcher
{
    /// <summary>
    /// 全般設定です。
    /// </summary>
    /// <remarks>
    /// Every public read-write property is one setting. They are saved as XML in settings.xml
    /// beside the program; a missing or unreadable file leaves the defaults.
    /// </remarks>
    public sealed class Settings : NotifyObject
    {
        /// <summary>
        /// The path is rebuilt on each call from the application's base directory.
        /// </summary>
        public static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml"); }
        }

        public Settings()
        {
            // Defaults are set first, so any property the file lacks still has a value.
            Reset();
        }

        public static Settings Load()
        {
            // If the file is missing, every property keeps its default. If a read fails partway,
            // only the properties read before the failure take file values.
            var settings = new Settings();
            settings.Read();
            return settings;
        }

        private IEnumerable<PropertyInfo> Properties
        {
            get
            {
                // Only public instance properties are looked at, so the private and static members
                // here are never saved.
                foreach (var prop in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // The floodgate strings are views of CD_FloodgateConnectData, which is saved.
                    var isView = prop.PropertyType == typeof(string) && prop.Name.StartsWith("CD_Floodgate");
                    // Besides a getter, a setter and no index, the name must contain an
                    // underscore, which every prefixed setting has; other public properties are
                    // left out.
                    if (prop.CanRead && prop.CanWrite && prop.GetIndexParameters().Length == 0 && prop.Name.Contains("_") && !isView)
                        yield return prop;
                }
            }
        }

        /// <summary>
        /// 設定をファイルから読み直します。
        /// </summary>
        /// <remarks>
        /// The AS settings stay: they belong to the open windows, whose places are bound to them.
        /// </remarks>
        public void Reload()
        {
            // The new object holds only defaults when the file is missing, so a reload then resets
            // every setting except the AS_ ones.
            var saved = Load();
            // The loaded values are assigned by reference, so this object takes the loaded
            // object's lists and data instances.
            foreach (var prop in Properties.Where(p => !p.Name.StartsWith("AS_")))
                prop.SetValue(this, prop.GetValue(saved));
        }

        private void Read()
        {
            // A missing file is not an error: nothing is logged and the defaults stay.
            if (!File.Exists(FilePath)) return;

            try
            {
                var root = XElement.Load(FilePath);
                foreach (var prop in Properties)
                {
                    var elem = root.Element(prop.Name);
                    // A missing or empty element leaves that property at its default.
                    if (elem == null || !elem.HasElements) continue;
                    // The first child is the serializer's root element, which Save writes inside
                    // the element named for the property.
                    using (var reader = elem.Elements().First().CreateReader())
                    {
                        // Deserialized by the property's declared type. A failure throws out of
                        // the loop, so later properties keep their defaults while earlier ones
                        // keep the values read from the file.
                        prop.SetValue(this, new DataContractSerializer(prop.PropertyType).ReadObject(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                // ThrowIfFatal runs first; whatever it lets through is logged and swallowed,
                // leaving this object usable.
                Util.ThrowIfFatal(ex);
                Log.ErrorException(ex, "設定ファイルの読み込みに失敗しました。");
            }
        }

        /// <summary>
        /// 設定をファイルに保存します。
        /// </summary>
        public void Save()
        {
            try
            {
                // The whole document is built in memory from scratch, so the file only ever holds
                // the current properties.
                var root = new XElement("Settings");
                foreach (var prop in Properties)
                {
                    var elem = new XElement(prop.Name);
                    using (var writer = elem.CreateWriter())
                    {
                        // The current value, null included, goes under the property's name. If any
                        // value fails to serialize, the exception skips root.Save and the file on
                        // disk is left as it was.
                        new DataContractSerializer(prop.PropertyType).WriteObject(writer, prop.GetValue(this));
                    }
                    root.Add(elem);
                }
                root.Save(FilePath);
            }
            catch (Exception ex)
            {
                Util.ThrowIfFatal(ex);
                Log.ErrorException(ex, "設定ファイルの保存に失敗しました。");
            }
        }

        private void Reset()
        {
            // Defaults for every saved setting. The constructor runs this before Read, so these
            // values stand wherever the file has no element.
            AS_MainFormOpened = false;
            AS_MainFormLocation = Point.Empty;
            AS_AnalyzeFormOpened = false;
            AS_AnalyzeFormLocation = Point.Empty;
            AS_AnalyzeFormSize = Size.Empty;
            AS_KifuFormOpened = false;
            AS_KifuFormLocation = Point.Empty;
            AS_KifuFormSize = Size.Empty;
            // Analysis shows three candidate lines by default.
            AS_AnalyzeMultiPVCount = 3;
            AS_AnalyzeVisibleColumns = ThinkColumnType.All;
            AS_EngineDataList = new List<UsiEngineData>();

            CD_CsaConnectData = new CsaConnectData();
            // The floodgate string views read and write through this object, so it has to be
            // non-null before any of them is used.
            CD_FloodgateConnectData = new CsaConnectData();

            GM_DialogPosition = Point.Empty;
            GM_BlackEngineName = string.Empty;
            GM_WhiteEngineName = string.Empty;
            GM_SelectedBlackEngineId = Guid.Empty;
            GM_SelectedWhiteEngineId = Guid.Empty;
            GM_StartBoard = new UsiStartBoardData();
            // Both time settings start at 10 minutes total plus 10 seconds of byoyomi.
            GM_TimeData = new UsiTimeData { TotalTime = TimeSpan.FromMinutes(10), Byoyomi = TimeSpan.FromSeconds(10) };
            GM_TimeData2 = new UsiTimeData { TotalTime = TimeSpan.FromMinutes(10), Byoyomi = TimeSpan.FromSeconds(10) };
            GM_UseTimeData2 = false;
            GM_IncludeReportAsKifuComment = false;
            GM_IsPlayerTimeoutAsLose = true;
            GM_IsComputerTimeoutAsLose = true;
            GM_IsShowGameOverMessage = true;

            MD_DialogPosition = Point.Empty;
            MD_SelectedEngineId1 = Guid.Empty;
            MD_SelectedEngineId2 = Guid.Empty;
            MD_SelectedEngineId3 = Guid.Empty;
            MD_SelectedEngineId4 = Guid.Empty;

            SD_PieceImageFileName = "default";
            SD_BoardImageFileName = "default";
            SD_PieceBoxImageFileName = "default";
            SD_BoardOpacity = 0.6;
            // AnotherBoardCommands uses SD_AutoPlayMoveInterval below as the step time for
            // continuous undo and redo.
            SD_AutoPlayInterval = TimeSpan.FromSeconds(5);
            SD_AutoPlayMoveInterval = TimeSpan.FromSeconds(1);
            SD_AutoPlayBeginningInterval = TimeSpan.FromSeconds(1);
            SD_AutoPlayEndingInterval = TimeSpan.FromSeconds(1);
            SD_AutoPlayMinimumMoveCount = 3;
            SD_AutoPlayMaximumMoveCount = 10;
            SD_IsAutoShowGameInfo = true;
            SD_IsAutoShowKifuInfo = true;
            SD_IsAutoShowScoreGraph = true;
            SD_IsUseEffect = true;
            SD_EffectFlag = EffectFlag.Default;
            SD_SoundFlag = SoundFlags.Default;
            SD_RenderingQuality = RenderingQuality.Normal;
        }

        #region AS: ウィンドウと検討
        /// <summary>
        /// The AS_ settings are skipped by Reload, so their values stay with the open windows.
        /// </summary>
        public bool AS_MainFormOpened { get { return GetValue<bool>(); } set { SetValue(value); } }
        public Point AS_MainFormLocation { get { return GetValue<Point>(); } set { SetValue(value); } }
        public bool AS_AnalyzeFormOpened { get { return GetValue<bool>(); } set { SetValue(value); } }
        public Point AS_AnalyzeFormLocation { get { return GetValue<Point>(); } set { SetValue(value); } }
        public Size AS_AnalyzeFormSize { get { return GetValue<Size>(); } set { SetValue(value); } }
        public bool AS_KifuFormOpened { get { return GetValue<bool>(); } set { SetValue(value); } }
        public Point AS_KifuFormLocation { get { return GetValue<Point>(); } set { SetValue(value); } }
        public Size AS_KifuFormSize { get { return GetValue<Size>(); } set { SetValue(value); } }
        public int AS_AnalyzeMultiPVCount { get { return GetValue<int>(); } set { SetValue(value); } }
        public ThinkColumnType AS_AnalyzeVisibleColumns { get { return GetValue<ThinkColumnType>(); } set { SetValue(value); } }
        /// <summary>
        /// 登録されたエンジンの一覧です。
        /// </summary>
        public List<UsiEngineData> AS_EngineDataList { get { return GetValue<List<UsiEngineData>>(); } set { SetValue(value); } }
        #endregion

        #region CD: 通信対局の接続先
        /// <summary>
        /// Each connection object is serialized whole as one element.
        /// </summary>
        public CsaConnectData CD_CsaConnectData { get { return GetValue<CsaConnectData>(); } set { SetValue(value); } }
        public CsaConnectData CD_FloodgateConnectData { get { return GetValue<CsaConnectData>(); } set { SetValue(value); } }

        // The four floodgate strings are views of CD_FloodgateConnectData.
        public string CD_FloodgateServerAddress
        {
            get { return CD_FloodgateConnectData.Host; }
            // Each view writes into CD_FloodgateConnectData and raises a change notice under its
            // own name only, not under CD_FloodgateConnectData.
            set { CD_FloodgateConnectData.Host = value; RaisePropertyChanged("CD_FloodgateServerAddress"); }
        }
        public string CD_FloodgateServerPortString
        {
            get { return CD_FloodgateConnectData.Port; }
            set { CD_FloodgateConnectData.Port = value; RaisePropertyChanged("CD_FloodgateServerPortString"); }
        }
        public string CD_FloodgateLoginName
        {
            get { return CD_FloodgateConnectData.LoginName; }
            set { CD_FloodgateConnectData.LoginName = value; RaisePropertyChanged("CD_FloodgateLoginName"); }
        }
        public string CD_FloodgatePassword
        {
            get { return CD_FloodgateConnectData.Password; }
            set { CD_FloodgateConnectData.Password = value; RaisePropertyChanged("CD_FloodgatePassword"); }
        }
        #endregion

        #region GM: 対局
        public Point GM_DialogPosition { get { return GetValue<Point>(); } set { SetValue(value); } }
        public string GM_BlackEngineName { get { return GetValue<string>(); } set { SetValue(value); } }
        public string GM_WhiteEngineName { get { return GetValue<string>(); } set { SetValue(value); } }
        public Guid GM_SelectedBlackEngineId { get { return GetValue<Guid>(); } set { SetValue(value); } }
        public Guid GM_SelectedWhiteEngineId { get { return GetValue<Guid>(); } set { SetValue(value); } }
        public UsiStartBoardData GM_StartBoard { get { return GetValue<UsiStartBoardData>(); } set { SetValue(value); } }
        public UsiTimeData GM_TimeData { get { return GetValue<UsiTimeData>(); } set { SetValue(value); } }
        public UsiTimeData GM_TimeData2 { get { return GetValue<UsiTimeData>(); } set { SetValue(value); } }
        public bool GM_UseTimeData2 { get { return GetValue<bool>(); } set { SetValue(value); } }
        public bool GM_IncludeReportAsKifuComment { get { return GetValue<bool>(); } set { SetValue(value); } }
        public bool GM_IsPlayerTimeoutAsLose { get { return GetValue<bool>(); } set { SetValue(value); } }
        public bool GM_IsComputerTimeoutAsLose { get { return GetValue<bool>(); } set { SetValue(value); } }
        public bool GM_IsShowGameOverMessage { get { return GetValue<bool>(); } set { SetValue(value); } }
        #endregion

        #region MD: 検討
        public Point MD_DialogPosition { get { return GetValue<Point>(); } set { SetValue(value); } }
        public Guid MD_SelectedEngineId1 { get { return GetValue<Guid>(); } set { SetValue(value); } }
        public Guid MD_SelectedEngineId2 { get { return GetValue<Guid>(); } set { SetValue(value); } }
        public Guid MD_SelectedEngineId3 { get { return GetValue<Guid>(); } set { SetValue(value); } }
        public Guid MD_SelectedEngineId4 { get { return GetValue<Guid>(); } set { SetValue(value); } }
        #endregion

        #region SD: 設定ダイアログ
        public string SD_PieceImageFileName { get { return GetValue<string>(); } set { SetValue(value); } }
        public string SD_BoardImageFileName { get { return GetValue<string>(); } set { SetValue(value); } }
        public string SD_PieceBoxImageFileName { get { return GetValue<string>(); } set { SetValue(value); } }
        public double SD_BoardOpacity { get { return GetValue<double>(); } set { SetValue(value); } }
        public TimeSpan SD_AutoPlayInterval { get { return GetValue<TimeSpan>(); } set { SetValue(value); } }
        public TimeSpan SD_AutoPlayMoveInterval { get { return GetValue<TimeSpan>(); } set { SetValue(value); } }
        public TimeSpan SD_AutoPlayBeginningInterval { get { return GetValue<TimeSpan>(); } set { SetValue(value); } }
        public TimeSpan SD_AutoPlayEndingInterval { get { return GetValue<TimeSpan>(); } set { SetValue(value); } }
        public int SD_AutoPlayMinimumMoveCount { get { return GetValue<int>(); } set { SetValue(value); } }
        public int SD_AutoPlayMaximumMoveCount { get { return GetValue<int>(); } set { SetValue(value); } }
        public bool SD_IsAutoShowGameInfo { get { return GetValue<bool>(); } set { SetValue(value); } }
        public bool SD_IsAutoShowKifuInfo { get { return GetValue<bool>(); } set { SetValue(value); } }
        public bool SD_IsAutoShowScoreGraph { get { return GetValue<bool>(); } set { SetValue(value); } }
        /// <summary>
        /// Read by the EffectManager constructor together with SD_EffectFlag.
        /// </summary>
        public bool SD_IsUseEffect { get { return GetValue<bool>(); } set { SetValue(value); } }
        public EffectFlag SD_EffectFlag { get { return GetValue<EffectFlag>(); } set { SetValue(value); } }
        public SoundFlags SD_SoundFlag { get { return GetValue<SoundFlags>(); } set { SetValue(value); } }
        /// <summary>
        /// Global.Initialize reads this once to set the frame timer's rate, so a later change does
        /// not reach the timer that is already running.
        /// </summary>
        public RenderingQuality SD_RenderingQuality { get { return GetValue<RenderingQuality>(); } set { SetValue(value); } }
        #endregion
    }
}
