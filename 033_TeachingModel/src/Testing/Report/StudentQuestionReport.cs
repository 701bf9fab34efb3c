/*
 * Serializes a question's id, number and answer list under camelCase JSON names; Answers starts as
 * an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Teaching.Model.Testing.Report
{
	public class StudentQuestionReport
	{
		[JsonProperty("questionId")]
		public string QuestionId { get; set; }

		[JsonProperty("questionNo")]
		public int QuestionNo { get; set; }

		[JsonProperty("answers")]
		public List<StandardAnswer> Answers { get; set; } = new List<StandardAnswer>();
	}
}
