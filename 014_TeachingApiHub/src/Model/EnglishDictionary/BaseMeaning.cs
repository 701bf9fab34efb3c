/*
 * A word class paired with its list of meanings for that class.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Teaching.ApiHub.Model.EnglishDictionary
{
    public class BaseMeaning
    {
        public List<string> Means { get; set; }
        public string WordClass { get; set; }
    }
}
