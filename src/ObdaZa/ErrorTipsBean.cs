/*
 * The tip a sub-app in error carries (SubAppBean.errorbean), sent with the panel's error state.
 */
namespace ObdaZa
{
	public class ErrorTipsBean : TipsBean
	{
	}
}
