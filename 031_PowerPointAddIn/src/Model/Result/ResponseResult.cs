/*
 * Serializable response envelope with a status code, message and success flag, plus a generic
 * subclass that adds a typed body.
 */
using System;

namespace PowerPointAddIn.Model.Result
{
	[Serializable]
	public class ResponseResult<T> : ResponseResult
	{
		public T Body { get; set; }
	}

	[Serializable]
	public class ResponseResult
	{
		public int Code
		{
			get;
			set;
		}

		public string Message
		{
			get;
			set;
		}

		public bool Success
		{
			get;
			set;
		}
	}
}
