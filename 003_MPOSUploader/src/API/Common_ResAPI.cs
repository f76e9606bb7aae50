/*
 * Holds a server response's result code and message, the field name and value it refers to, and a
 * nested cause code and message.
 */
namespace MPOSUploader.API
{
	public class Common_Res
	{
		public string resultCode { get; set; }

		public string resultMsg { get; set; }

		public string fieldName { get; set; }

		public string fieldValue { get; set; }

		public Cause cause { get; set; }
	}

	public class Cause
	{
		public string code { get; set; }

		public string message { get; set; }
	}
}
