/*
 * Pairs a value of type T with error text, so a call can hand back a result together with a
 * message.
 */
namespace BrilaRix.Model
{
    public class ResultWrapper<T>
	{
		#region Index

		public string ErrorText { get; set; }

        public T Value { get; set; }

		#endregion
    }
}
