/*
 * Bit flags that can be combined to select board effects.
 */
namespace WhaleWatcher.Effects
{
	using System;

	[Flags]
	public enum EffectFlag
	{
		None = 0,
		PrevSquare = 1,
		MovableSquare = 2,
		Teban = 4,
		Move = 512,
		Castle = 1024,
		AutoPlay = 2048,
		Eye_Catch = 4096,
		/// <summary>
		/// Sums to 3591, leaving Eye_Catch off.
		/// </summary>
		Default = PrevSquare | MovableSquare | Teban | Move | Castle | AutoPlay,
	}
}
