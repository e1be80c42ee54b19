/*
 * Hands out unique, increasing 64-bit ids: milliseconds since 2016 in the high bits and a
 * per-millisecond sequence in the low twelve.
 */
using System;

namespace ObdaZa
{
	public class IdWorker
	{
		private static readonly object padlock = new object ();
		private static readonly DateTime epoch = new DateTime (2016, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static long lastTimestamp = -1;
		private static long sequence;

		public long nextId ()
		{
			lock (padlock) {
				long timestamp = (long)(DateTime.UtcNow - epoch).TotalMilliseconds;
				if (timestamp <= lastTimestamp) {
					sequence = (sequence + 1) & 0xFFF;
					if (sequence == 0) {
						lastTimestamp++;
					}
					timestamp = lastTimestamp;
				} else {
					sequence = 0;
				}
				lastTimestamp = timestamp;
				return (timestamp << 22) | sequence;
			}
		}
	}
}
