/*
 * Resource order that marks its type as ResModifyOrder; DecompressOrder builds on it.
 */
namespace ObdaZa
{
	public class ResModifyOrder:ResOrderBase
	{
		public ResModifyOrder():base(){
			type = OrderType.ResModifyOrder;
		}
	}
}
