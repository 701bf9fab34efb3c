/*
 * Holds a request's URL, parameter string, client info and method, all as strings.
 */
namespace Lecture.Model.Update
{
    public class RequestInfoDto
    {
        public string Url { get; set; }

        public string Parmas { get; set; }

        public string ClientInfo { get; set; }

        public string Method { get; set; }
    }
}
