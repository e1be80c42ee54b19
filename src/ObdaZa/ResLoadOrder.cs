/*
 * Resource order whose only addition is marking its type as ResLoadOrder.
 */
namespace ObdaZa
{
	public class ResLoadOrder:ResOrderBase
	{

		public ResLoadOrder():base(){
			type = OrderType.ResLoadOrder;
		}



	}
}
