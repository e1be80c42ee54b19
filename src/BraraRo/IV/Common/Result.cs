/*
 * The outcome a resource's load, save, delete or prepare hands to its callbacks.
 */
namespace BraraRo.IV.Common
{
    public class Result
    {
        public readonly bool success;

        public Result(bool success)
        {
            this.success = success;
        }

        public static Result Success()
        {
            return new Result(true);
        }

        public static Result Fail()
        {
            return new Result(false);
        }
    }
}
