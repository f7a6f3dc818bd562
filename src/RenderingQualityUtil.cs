using System;

namespace WhaleWatcher
{
	/// <summary>
	/// <see cref="RenderingQuality"/> をいろんな物に変換するクラスです。
	/// </summary>
	public static class RenderingQualityUtil
	{
		/// <summary>
		/// <see cref="RenderingQuality"/> を <see cref="Double"/> のFPSに変換します。
		/// </summary>
		/// <param name="q"><see cref="RenderingQuality"/>。</param>
		/// <returns>秒ごとのフレーム。</returns>
		public static double GetFPS(RenderingQuality q)
		{
			switch (q)
			{
				case RenderingQuality.Best:
					return 60.0;
				case RenderingQuality.Normal:
					return 30.0;
				case RenderingQuality.Poor:
					return 20.0;
				default:
					return 30.0;
			}
		}
	}
}
