/*
 * A resource info that turns the bytes its task fetched into its data (a text, texture, bundle or
 * version file), called by the order controllers when the task is done.
 */
namespace ObdaZa
{
	public interface IHandleInfoData
	{
		void handleData(byte[] data);
	}
}
