/*
 * A resource-modify order that is flagged to start its task as soon as it is created.
 */
namespace ObdaZa
{
	public class DecompressOrder:ResModifyOrder
	{



		public DecompressOrder ():base(){
			type = OrderType.ResModifyOrder;

			autoStartTask = true;
		}
	}
}
