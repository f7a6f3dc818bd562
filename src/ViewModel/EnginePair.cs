/*
 * Pairs a stored engine record with an optional live engine, copying the live engine's name into
 * the record whenever that name changes or the engine is replaced.
 */
using WhaleWatcher.Usi;

namespace WhaleWatcher.ViewModel
{
    public sealed class EnginePair
    {
        public EnginePair(UsiEngineData engineData, UsiEngine engine = null)
        {
            EngineData = engineData;
            Engine = engine;
        }

        public UsiEngineData EngineData { get; private set; }
        public UsiEngine Engine
        {
            get { return engine; }
            set
            {
                // Unhooks the previous engine so a replaced engine stops writing its name into
                // this record.
                if (engine != null)
                {
                    engine.RemovePropertyChangedHandler(nameof(UsiEngine.Name), OnEngineNameChanged);
                }
                engine = value;
                if (engine != null)
                {
                    engine.AddPropertyChangedHandler(nameof(UsiEngine.Name), OnEngineNameChanged);
                }
                // Syncs the name immediately; with a null engine the record keeps its current
                // name.
                OnEngineNameChanged(this, null);
            }
        }

        UsiEngine engine;

        void OnEngineNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Engine != null)
            {
                EngineData.Name = Engine.Name;
            }
        }
    }
}
