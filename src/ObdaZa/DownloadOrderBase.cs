/*
 * Download order that adds up fractional progress from cumulative byte counts measured against
 * TotalSize.
 */
namespace ObdaZa
{
	public class DownloadOrderBase:ResOrderBase
	{
		public int maxDownCount = 1;
		// 防止重复计算
		private float lastsize = 0f;

		public DownloadOrderBase():base(){
			type = OrderType.downloadResOrder;
		}

		public float CalcProgress(float cursize){
			// Only growth since the last reported size counts. With TotalSize 1000, reports of 250
			// and then 250 add 0.25 once. A smaller report is ignored.
			var radio = (cursize - lastsize) / (float)TotalSize;
			if (radio > 0) {
				progress += radio;
				lastsize = cursize;
			}
			return progress;
		}
			
		
		
	}
}
