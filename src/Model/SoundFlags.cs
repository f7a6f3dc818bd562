/*
 * Bit flags selecting which sounds play.
 */
namespace WhaleWatcher.Model
{
	using System;

	[Flags]
	public enum SoundFlags
	{
		None = 0,
		Countdown = 1,
		ComputerCountdown = 4,
		Move = 2,
		Effect = 256,
		/// <summary>
		/// Value 261, so Move stays off.
		/// </summary>
		Default = Countdown | ComputerCountdown | Effect,
	}
}
