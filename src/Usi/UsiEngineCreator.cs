/*
 * Picks the concrete engine for stored engine data: None gives UsiNullEngine, Player gives the
 * human-player engine, and every other type falls through to the computer engine, so a new engine
 * type needs its own case to avoid being started as a computer engine.
 */
using System;
using WhaleWatcher.Usi.Engine;

namespace WhaleWatcher.Usi
{
    public static class UsiEngineCreator
    {
        public static UsiEngine Create(UsiEngineData engineData)
        {
            if (engineData == null)
                throw new ArgumentNullException(@"engineData");

            switch (engineData.EngineType)
            {
                case UsiEngineType.Null:
                    return new UsiNullEngine();

                case UsiEngineType.Player:
                    return new UsiPlayerEngine(engineData);

                default:
                    return new UsiComputerEngine(engineData);
            }
        }
    }
}
