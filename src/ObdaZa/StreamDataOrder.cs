/*
 * Resource order for stream data that starts its task on creation and clears its resource list
 * when deleted.
 */
namespace ObdaZa
{
	public class StreamDataOrder:ResOrderBase
	{
		public StreamDataOrder():base(){
			type = OrderType.StreamDataOrder;
			autoStartTask = true;
		}

		public override void deleteself ()
		{
			needhandleRes.Clear ();
		}

	}
}
