/*
 * Plain data holder for a signed upload-policy response; every field, expiry included, is kept
 * unparsed as a string.
 */
namespace PowerPointAddIn.Model.Result
{
	public class OSSTokenResult
	{
		public string Accessid { get; set; }

		public string Policy { get; set; }

		public string Signature { get; set; }

		public string Dir { get; set; }

		public string Host { get; set; }

		public string Expire { get; set; }

		public string Callback { get; set; }
	}
}
