/*
 * Extends the login verification result with fields returned for a captcha challenge.
 */
namespace PowerPointAddIn.Model.Result
{
	public class CaptchaVerifyResult : LoginVerifyResult
	{
		public string Ticket { get; set; }

		public string Type { get; set; }

		public string Picture { get; set; }

		public int Len { get; set; }
	}
}
